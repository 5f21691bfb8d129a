/*
 * A MAUI content view whose XAML layout is built at construction and which exposes one bindable
 * Tag value.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace Anikin.Views.ContextMenus;

public partial class HomePageAnimeContextMenu : ContentView
{
    /// <summary>
    /// Registered with no default value, so Tag stays null until it is set or bound.
    /// </summary>
    public static readonly BindableProperty TagProperty =
        BindableProperty.Create(nameof(Tag), typeof(object), typeof(HomePageAnimeContextMenu));

    /// <summary>Holds OpenUrlCommand, CopyUrlCommand and DownloadCommand for the card's media.</summary>
    public object Tag
    {
        get => GetValue(TagProperty);
        set => SetValue(TagProperty, value);
    }

    public HomePageAnimeContextMenu()
    {
        // Builds the children declared in the paired XAML file.
        InitializeComponent();
    }
}
