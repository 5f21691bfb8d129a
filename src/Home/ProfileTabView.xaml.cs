/*
 * Code-behind for a MAUI content view whose constructor just loads its XAML-declared layout.
 */
using Anikin.ViewModels;
using CommunityToolkit.Maui.Extensions;
using CommunityToolkit.Maui.Views;
using Jita.AniList.Enums;
using Jita.AniList.Models;

namespace Anikin.Views.Home;

public partial class ProfileTabView : ContentView
{
    public ProfileTabView()
    {
        // Named XAML elements stay null until this call creates them.
        InitializeComponent();
    }
}
