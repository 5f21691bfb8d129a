/*
 * Finds an anime at the first installed anime provider by its preferred title, adding " (Dub)"
 * when dub is chosen. It loads that match's episodes and splits them into range chips of 50. A
 * search runs once through LoadAsync, and again on each dub switch. The provider search sheet can
 * replace the match by hand. Picking a range shows its episodes, tapping an episode plays the
 * first video a server yields, and a layout change is written back to settings.
 */
using System.Collections.ObjectModel;
using Anikin.Models;
using Anikin.Services;
using Anikin.ViewModels.Components;
using Anikin.Views.BottomSheets;
using Anikin.Views.Templates;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Jita.AniList.Models;
using Juro.Core.Models.Anime;
using Juro.Core.Providers;

namespace Anikin.ViewModels;

/// <summary>An anime's episodes, from the best match for its title at the installed provider.</summary>
public partial class EpisodeViewModel(Media entity, ProviderService providerService, Settings settings) : ObservableObject
{
    /// <summary>
    /// Episodes per range chip. For example, episodes numbered 1 to 120 give the chips 1 - 50, 51 -
    /// 100 and 101 - 120.
    /// </summary>
    public const int RangeSize = 50;

    /// <summary>
    /// Once found, it is kept for every later search; while it is null, each search asks the
    /// provider service again.
    /// </summary>
    IAnimeProvider _provider;
    /// <summary>
    /// The running or finished search, so that repeated LoadAsync calls do not start a new one.
    /// </summary>
    Task _load;

    public Media Entity { get; } = entity;

    public ObservableCollection<EpisodeRange> Ranges { get; } = new();

    [ObservableProperty]
    public partial List<Episode> Entities { get; set; }

    [ObservableProperty]
    public partial string SearchingText { get; set; }

    [ObservableProperty]
    public partial bool IsBusy { get; set; }

    [ObservableProperty]
    public partial bool IsDubSelected { get; set; }

    [ObservableProperty]
    public partial GridLayoutMode GridLayoutMode { get; set; } = settings.EpisodesGridLayoutMode;

    /// <summary>
    /// For example, the title "Title" with dub chosen gives "Title (Dub)".
    /// </summary>
    string Query => Entity.Title.PreferredTitle + (IsDubSelected ? " (Dub)" : "");

    public Task LoadAsync() => _load ??= SearchAsync();

    async Task SearchAsync()
    {
        IsBusy = true;
        try
        {
            // This may ask for a repository and install from it. When nothing gets installed, the
            // provider stays null and the search ends with a message.
            _provider ??= (await providerService.EnsureProvidersAsync(ProviderKind.Anime)).FirstOrDefault();
            if (_provider is null)
            {
                SearchingText = "No anime provider is installed";
                return;
            }

            // Captured once, so the status text, the search and the title match all use the same
            // query even if dub changes meanwhile.
            var query = Query;
            SearchingText = $"Searching : {query}";
            var results = await _provider.SearchAsync(query);
            // An exact title match, ignoring case, wins; otherwise the first result is used. The
            // match is null only when there are no results.
            var match = ProviderService.BestMatch(results, r => r.Title, query);
            if (match is null)
            {
                SearchingText = $"Nothing found for {query}";
                // Clears the previous match's chips and episodes.
                SetEpisodes([]);
                return;
            }

            await LoadEpisodesAsync(match);
        }
        catch (Exception e)
        {
            await settings.ShowErrorAsync(e);
        }
        finally
        {
            IsBusy = false;
        }
    }

    async Task LoadEpisodesAsync(IAnimeInfo anime)
    {
        SearchingText = $"Found : {anime.Title}";
        SetEpisodes(await _provider.GetEpisodesAsync(anime.Id));
    }

    void SetEpisodes(List<Episode> episodes)
    {
        Ranges.Clear();
        for (var i = 0; i < episodes.Count; i += RangeSize)
        {
            var part = episodes.Skip(i).Take(RangeSize).ToList();
            // Chip names use the episodes' own numbers rather than their positions. A list
            // starting at episode 0, or one with gaps, shows those numbers.
            Ranges.Add(new EpisodeRange { Name = $"{part[0].Number} - {part[^1].Number}", Episodes = part });
        }
        OnPropertyChanged(nameof(Ranges));
        // Stays empty when there are no episodes; otherwise the first chip fills it.
        Entities = [];
        if (Ranges.Count > 0)
            RangeSelected(Ranges[0]);
    }

    /// <summary>
    /// Each switch starts a new search and replaces the cached task, so a later LoadAsync awaits
    /// this search.
    /// </summary>
    partial void OnIsDubSelectedChanged(bool value) => _load = SearchAsync();

    [RelayCommand]
    void RangeSelected(EpisodeRange range)
    {
        // Exactly one chip ends up selected, compared by reference.
        foreach (var r in Ranges)
            r.IsSelected = r == range;
        Entities = range.Episodes;
    }

    [RelayCommand]
    void ChangeGridMode(GridLayoutMode mode) => GridLayoutMode = settings.EpisodesGridLayoutMode = mode;

    [RelayCommand]
    async Task ShowProviderSearch()
    {
        if (_provider is null)
            return;
        // The sheet searches through the same provider. Its pick replaces the automatic match, and
        // IsBusy covers the episode load.
        var viewModel = new ProviderSearchViewModel(
            async query => await _provider.SearchAsync(query),
            async anime =>
            {
                IsBusy = true;
                try
                {
                    await LoadEpisodesAsync((IAnimeInfo)anime);
                }
                finally
                {
                    IsBusy = false;
                }
            })
        { Query = Entity.Title.PreferredTitle };
        await new ProviderSearchSheet(viewModel, new DataTemplate(() => new AnimeInfoTemplateView())).ShowAsync();
        // Runs the search with the preferred title right after the sheet opens, so results show
        // without typing.
        await viewModel.SearchCommand.ExecuteAsync(null);
    }

    /// <summary>Plays the episode's first video source, from the first server that gives one.</summary>
    [RelayCommand]
    async Task ItemClick(Episode episode)
    {
        // Servers are tried in order; the first one with at least one video opens that video and
        // stops the loop.
        foreach (var server in await _provider.GetVideoServersAsync(episode.Id))
        {
            try
            {
                var videos = await _provider.GetVideosAsync(server);
                if (videos.Count > 0)
                {
                    await Launcher.OpenAsync(videos[0].VideoUrl);
                    return;
                }
            }
            catch (Exception e)
            {
                // A failing server is skipped; Developer Mode says why.
                if (settings.EnableDeveloperMode)
                    await settings.ShowErrorAsync(e);
            }
        }
        // Reached only when every server failed or returned no videos.
        await CommunityToolkit.Maui.Alerts.Toast.Make("No video source found").Show();
    }

    [RelayCommand]
    async Task ShowSheet(Episode episode)
    {
        var viewModel = new VideoSourceViewModel(_provider, episode, settings);
        await new VideoSourceSheet { BindingContext = viewModel }.ShowAsync();
        // The sheet opens first, and its sources load without being awaited.
        _ = viewModel.LoadAsync();
    }

    [RelayCommand]
    Task ShowCoverSheet() => new CoverImageSheet { BindingContext = this }.ShowAsync();
}
