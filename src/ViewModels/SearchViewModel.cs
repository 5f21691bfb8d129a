/*
 * Title search for a home tab. It runs the tab's SearchAsync on Query and fills Results, and it
 * reuses the tab's ItemSelectedCommand, so a chosen result opens as it would from the tab.
 * Failures are shown through the tab's settings.
 */
using System.Collections.ObjectModel;
using Anikin.ViewModels.Home;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Jita.AniList.Models;

namespace Anikin.ViewModels;

/// <summary>Searches the titles of a home tab's type; a result opens as from the tab.</summary>
public partial class SearchViewModel(HomeTabViewModel homeTab) : ObservableObject
{
    public HomeTabViewModel HomeTab { get; } = homeTab;

    public ObservableCollection<Media> Results { get; } = new();

    [ObservableProperty]
    public partial string Query { get; set; }

    public IAsyncRelayCommand<Media> ItemSelectedCommand => HomeTab.ItemSelectedCommand;

    [RelayCommand]
    async Task Search()
    {
        // Cleared first, so a failed search leaves an empty list.
        Results.Clear();
        try
        {
            foreach (var media in await HomeTab.SearchAsync(Query))
                Results.Add(media);
        }
        catch (Exception e)
        {
            await HomeTab.Settings.ShowErrorAsync(e);
        }
    }
}
