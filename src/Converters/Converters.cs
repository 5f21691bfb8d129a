using System.Globalization;

namespace Anikin.Converters;

/// <summary>A mean score out of 100 as a rating out of 10, e.g. 85 gives "8.5".</summary>
public class RatingConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
        value is int score ? (score / 10.0).ToString("0.0", culture) : "?";

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
        throw new NotSupportedException();
}

/// <summary>Watched percent (0 to 100) as a progress bar value (0 to 1).</summary>
public class WatchedEpisodeProgressConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
        System.Convert.ToDouble(value, culture) / 100;

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
        throw new NotSupportedException();
}

/// <summary>The progress bar shows once some of the episode was watched.</summary>
public class IsWatchedEpisodeProgressVisibleConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
        System.Convert.ToDouble(value, culture) > 0;

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
        throw new NotSupportedException();
}
