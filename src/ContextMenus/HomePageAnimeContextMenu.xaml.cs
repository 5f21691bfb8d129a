using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace Anikin.Views.ContextMenus;

[XamlFilePath("Views\\ContextMenus\\HomePageAnimeContextMenu.xaml")]
public partial class HomePageAnimeContextMenu : ContentPage
{
    public HomePageAnimeContextMenu()
    {
        // Loads the XAML menu; its commands bind to Tag's command properties.
        InitializeComponent();
    }
}
