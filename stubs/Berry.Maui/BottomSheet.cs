// Stand-in for Berry.Maui's bottom sheet (not served): no native sheet here, so a shown sheet
// is listed in BottomSheet.Showing (the host prints it) until it is dismissed.
using System.Collections.ObjectModel;

namespace Berry.Maui.Controls;

public abstract class Detent : BindableObject
{
    public bool IsDefault { get; set; }
}

public class ContentDetent : Detent { }

public class RatioDetent : Detent
{
    public double Ratio { get; set; }
}

public class DetentsCollection : List<Detent> { }

public class BottomSheet : ContentView
{
    public static readonly BindableProperty DetentsProperty = BindableProperty.Create(
        nameof(Detents), typeof(DetentsCollection), typeof(BottomSheet), null,
        defaultValueCreator: _ => new DetentsCollection());
    public static readonly BindableProperty SelectedDetentProperty =
        BindableProperty.Create(nameof(SelectedDetent), typeof(Detent), typeof(BottomSheet));
    public static readonly BindableProperty HasBackdropProperty =
        BindableProperty.Create(nameof(HasBackdrop), typeof(bool), typeof(BottomSheet), false);
    public static readonly BindableProperty HasHandleProperty =
        BindableProperty.Create(nameof(HasHandle), typeof(bool), typeof(BottomSheet), false);
    public static readonly BindableProperty HandleColorProperty =
        BindableProperty.Create(nameof(HandleColor), typeof(Color), typeof(BottomSheet));
    public static readonly BindableProperty UseNavigationBarAreaProperty =
        BindableProperty.Create(nameof(UseNavigationBarArea), typeof(bool), typeof(BottomSheet), true);

    /// <summary>The sheets on screen, oldest first.</summary>
    public static ObservableCollection<BottomSheet> Showing { get; } = new();

    public DetentsCollection Detents
    {
        get => (DetentsCollection)GetValue(DetentsProperty);
        set => SetValue(DetentsProperty, value);
    }

    public Detent SelectedDetent
    {
        get => (Detent)GetValue(SelectedDetentProperty);
        set => SetValue(SelectedDetentProperty, value);
    }

    public bool HasBackdrop
    {
        get => (bool)GetValue(HasBackdropProperty);
        set => SetValue(HasBackdropProperty, value);
    }

    public bool HasHandle
    {
        get => (bool)GetValue(HasHandleProperty);
        set => SetValue(HasHandleProperty, value);
    }

    public Color HandleColor
    {
        get => (Color)GetValue(HandleColorProperty);
        set => SetValue(HandleColorProperty, value);
    }

    public bool UseNavigationBarArea
    {
        get => (bool)GetValue(UseNavigationBarAreaProperty);
        set => SetValue(UseNavigationBarAreaProperty, value);
    }

    public event EventHandler Shown;
    public event EventHandler Dismissed;

    public Task ShowAsync()
    {
        SelectedDetent ??= Detents.FirstOrDefault(d => d.IsDefault) ?? Detents.FirstOrDefault();
        Parent ??= Application.Current?.Windows.LastOrDefault()?.Page;
        Showing.Add(this);
        Shown?.Invoke(this, EventArgs.Empty);
        return Task.CompletedTask;
    }

    public Task DismissAsync()
    {
        if (Showing.Remove(this))
            Dismissed?.Invoke(this, EventArgs.Empty);
        return Task.CompletedTask;
    }
}
