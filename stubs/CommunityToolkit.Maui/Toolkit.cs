// Stand-in for CommunityToolkit.Maui (not served on this machine): the popup, converters,
// behaviours, Markup helpers and Toast that the app uses, written from the app's calls.
using System.Collections;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Reflection;
using System.Windows.Input;

[assembly: XmlnsDefinition("http://schemas.microsoft.com/dotnet/2022/maui/toolkit", "CommunityToolkit.Maui.Views", AssemblyName = "CommunityToolkit.Maui")]
[assembly: XmlnsDefinition("http://schemas.microsoft.com/dotnet/2022/maui/toolkit", "CommunityToolkit.Maui.Converters", AssemblyName = "CommunityToolkit.Maui")]
[assembly: XmlnsDefinition("http://schemas.microsoft.com/dotnet/2022/maui/toolkit", "CommunityToolkit.Maui.Behaviors", AssemblyName = "CommunityToolkit.Maui")]

namespace CommunityToolkit.Maui.Views
{
    /// <summary>A popup; shown, it is listed in Popup.Showing (the host prints it) until it closes.</summary>
    public class Popup : ContentView
    {
        readonly TaskCompletionSource<object> _result = new();

        /// <summary>The popups on screen, oldest first.</summary>
        public static ObservableCollection<Popup> Showing { get; } = new();

        public Color Color { get; set; }
        public Size Size { get; set; }
        public bool CanBeDismissedByTappingOutsideOfPopup { get; set; } = true;

        internal Task<object> Result => _result.Task;

        public Task CloseAsync(object result = null)
        {
            Showing.Remove(this);
            _result.TrySetResult(result);
            return Task.CompletedTask;
        }
    }
}

namespace CommunityToolkit.Maui.Extensions
{
    using CommunityToolkit.Maui.Views;

    public static class PopupExtensions
    {
        /// <summary>Shows the popup and gives the value that CloseAsync closes it with.</summary>
        public static Task<object> ShowPopupAsync(this Page page, Popup popup)
        {
            popup.Parent = page;
            Popup.Showing.Add(popup);
            return popup.Result;
        }
    }
}

namespace CommunityToolkit.Maui.Alerts
{
    public class Toast
    {
        string _text;

        public static Toast Make(string text) => new() { _text = text };

        /// <summary>The host has no screen overlay: a toast is printed.</summary>
        public Task Show()
        {
            Console.WriteLine($"[toast] {_text}");
            return Task.CompletedTask;
        }
    }
}

namespace CommunityToolkit.Maui.Converters
{
    public class InvertedBoolConverter : IValueConverter
    {
        /// <summary>
        /// Any value that is not true, including null or a non-bool, gives true here, and
        /// ConvertBack does the same. The toolkit's converter throws by default for a value that is
        /// not a bool.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => value is not true;

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => value is not true;
    }

    /// <summary>True for a list with items.</summary>
    public class IsListNotNullOrEmptyConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            value is IEnumerable list && list.GetEnumerator().MoveNext();

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
            throw new NotSupportedException();
    }

    public enum MultiBindingCondition { All }

    /// <summary>With ConditionType All: true when every value is true.</summary>
    public class VariableMultiValueConverter : IMultiValueConverter
    {
        /// <summary>
        /// Ignored here, and the enum offers only All. The toolkit's converter also supports None,
        /// Any, Exact, GreaterThan and LessThan, using a Count.
        /// </summary>
        public MultiBindingCondition ConditionType { get; set; }

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture) =>
            values.All(v => v is true);

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture) =>
            throw new NotSupportedException();
    }

    public class IsEqualConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => Equals(value, parameter);

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
            throw new NotSupportedException();
    }
}

namespace CommunityToolkit.Maui.Behaviors
{
    /// <summary>Runs Command when the named event of the view fires.</summary>
    public class EventToCommandBehavior : Behavior<VisualElement>
    {
        public static readonly BindableProperty CommandProperty =
            BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(EventToCommandBehavior));
        public static readonly BindableProperty CommandParameterProperty =
            BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(EventToCommandBehavior));

        EventInfo _event;
        Delegate _handler;

        public string EventName { get; set; }

        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        public object CommandParameter
        {
            get => GetValue(CommandParameterProperty);
            set => SetValue(CommandParameterProperty, value);
        }

        protected override void OnAttachedTo(VisualElement bindable)
        {
            base.OnAttachedTo(bindable);
            BindingContext = bindable.BindingContext;
            bindable.BindingContextChanged += OnBindingContextChanged;
            _event = bindable.GetType().GetEvent(EventName)
                ?? throw new ArgumentException($"{bindable.GetType().Name} has no event {EventName}");
            var arguments = _event.EventHandlerType.GetMethod("Invoke").GetParameters()[1].ParameterType;
            var onEvent = typeof(EventToCommandBehavior).GetMethod(nameof(OnEvent), BindingFlags.NonPublic | BindingFlags.Instance);
            _handler = Delegate.CreateDelegate(_event.EventHandlerType, this, onEvent.MakeGenericMethod(arguments));
            _event.AddEventHandler(bindable, _handler);
        }

        protected override void OnDetachingFrom(VisualElement bindable)
        {
            _event.RemoveEventHandler(bindable, _handler);
            bindable.BindingContextChanged -= OnBindingContextChanged;
            base.OnDetachingFrom(bindable);
        }

        void OnBindingContextChanged(object sender, EventArgs e) => BindingContext = ((BindableObject)sender).BindingContext;

        void OnEvent<TEventArgs>(object sender, TEventArgs e)
        {
            // The view may raise the event while it takes a new BindingContext: bind to it first.
            BindingContext = ((BindableObject)sender).BindingContext;
            // There is no EventArgsConverter here as in the toolkit's behaviour: with no
            // CommandParameter, the event args themselves are passed.
            var parameter = CommandParameter ?? e;
            if (Command?.CanExecute(parameter) == true)
                Command.Execute(parameter);
        }
    }

    /// <summary>Tints an icon on the phone; the host draws nothing, so only the colour is kept.</summary>
    public class IconTintColorBehavior : Behavior<VisualElement>
    {
        public Color TintColor { get; set; }
    }
}

namespace CommunityToolkit.Maui.Markup
{
    public static class ElementExtensions
    {
        public static T Row<T>(this T view, int row) where T : BindableObject
        {
            Grid.SetRow(view, row);
            return view;
        }

        public static T Column<T>(this T view, int column) where T : BindableObject
        {
            Grid.SetColumn(view, column);
            return view;
        }

        public static T Invoke<T>(this T target, Action<T> action)
        {
            action(target);
            return target;
        }
    }
}
