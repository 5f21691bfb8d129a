/*
 * Exercises the home screen on the catalog TestApp writes: the anime and manga tabs, format
 * ranges, refresh, search, the card menu and the unreachable-catalog path. Expected lists follow
 * the catalog's popularity and update days. Entries from outside Japan are expected to be dropped
 * unless a setting widens the list. Several tests change process-wide state such as environment
 * variables and console output.
 */
using Anikin.Views;
using Berry.Maui.Controls;
using static Anikin.Tests.TestApp;

namespace Anikin.Tests;

public class HomeTests
{
    [Fact]
    public async Task StartShowsTheAnimeTabAndTheTabsSwitchBothWays()
    {
        using var app = await StartAsync();
        var anime = app.Home.AnimeHomeViewModel;
        // Popularity 900, 500 and 100 give the first order, and Dragon Chronicles (700, CN) is
        // left out. Update days 10, 2 and 1 give the second order, newest first.
        Assert.Equal(["Steel Journey", "Wind Movie", "Unknown Tale"], anime.PopularMedias.Select(m => m.Title.PreferredTitle));
        Assert.Equal(["Wind Movie", "Unknown Tale", "Steel Journey"], anime.LastUpdatedMedias.Select(m => m.Title.PreferredTitle));
        Assert.Contains("Label \"Top Airing \"", app.Screen);

        var tabs = Find<TabHostView>(app.Page);
        var switcher = Find<ViewSwitcher>(app.Page);
        // Setting the tab view's index starts no awaited work, so the manga tab's load is awaited
        // before the switcher and screen are checked. Going back to tab 0 is expected to update
        // SelectedTabIndex at once.
        tabs.SelectedIndex = 2;
        await app.Home.LoadTabAsync(2);
        Assert.Equal(2, switcher.SelectedIndex);
        Assert.Contains("Label \"Blue Pages\"", app.Screen);
        Assert.DoesNotContain("Label \"Steel Journey\"", app.Screen);
        tabs.SelectedIndex = 0;
        Assert.Equal(0, app.Home.SelectedTabIndex);
        Assert.Contains("Label \"Steel Journey\"", app.Screen);
    }

    [Fact]
    public async Task ARangeLoadsItsFormatAndRefreshReadsTheCatalogAgain()
    {
        using var app = await StartAsync();
        var anime = app.Home.AnimeHomeViewModel;
        // The first range holds the Japanese Tv titles, Steel Journey and Unknown Tale.
        Assert.Equal(["Steel Journey", "Unknown Tale"], anime.SelectedRange.Medias.Select(m => m.Title.PreferredTitle));

        await Tap(Text(app.Page, "Movie"));
        Assert.Equal("Movie", anime.SelectedRange.Name);
        Assert.False(anime.SelectedRange.IsLoading);
        Assert.Equal(["Wind Movie"], anime.SelectedRange.Medias.Select(m => m.Title.PreferredTitle));

        // Rewriting the catalog file the app reads makes the refresh see Storm Movie, both in the
        // popular list and in the selected Movie range.
        File.WriteAllText(Environment.GetEnvironmentVariable("ANILIST_CATALOG"), Catalog.Replace("Wind Movie", "Storm Movie"));
        await Run(Find<RefreshView>(app.Page).Command);
        Assert.False(anime.IsRefreshing);
        Assert.Contains("Storm Movie", anime.PopularMedias.Select(m => m.Title.PreferredTitle));
        Assert.Equal(["Storm Movie"], anime.SelectedRange.Medias.Select(m => m.Title.PreferredTitle));
    }

    [Fact]
    public async Task TheNonJapaneseSettingWidensTheLists()
    {
        using var app = await StartAsync();
        var anime = app.Home.AnimeHomeViewModel;
        app.Home.ProfileViewModel.Settings.ShowNonJapaneseAnime = true;
        // Changing the setting is expected to start the refresh, whose ExecutionTask is awaited.
        // The manga list still keeps Tower Climb out, since only the anime setting changed.
        await anime.RefreshCommand.ExecutionTask;
        Assert.Contains("Dragon Chronicles", anime.PopularMedias.Select(m => m.Title.PreferredTitle));
        Assert.DoesNotContain("Tower Climb", app.Home.MangaHomeViewModel.PopularMedias.Select(m => m.Title.PreferredTitle));
    }

    [Fact]
    public async Task SearchFindsTitlesOfTheTabAndOpensAResult()
    {
        using var app = await StartAsync();
        await Tap(Find<Label>(app.Page, l => l.Text == "\uE8B6"));
        var search = Assert.IsType<SearchView>(app.Page);
        var viewModel = (ViewModels.SearchViewModel)search.BindingContext;

        viewModel.Query = "no such title";
        await viewModel.SearchCommand.ExecuteAsync(null);
        Assert.Contains("Nothing found :(", app.Screen);

        // A lower-case part of the title is enough to find Steel Journey, whose catalog id is 1.
        viewModel.Query = "steel";
        await viewModel.SearchCommand.ExecuteAsync(null);
        await Tap(Text(search, "Steel Journey"));
        var episodes = Assert.IsType<EpisodePage>(app.Page);
        Assert.Equal(1, ((ViewModels.EpisodeViewModel)episodes.BindingContext).Entity.Id);
    }

    [Fact]
    public async Task TheCardMenuOpensCopiesAndDownloadsTheAnime()
    {
        using var app = await StartAsync();
        // The catalog's cover URL points at the local server's download path. The file written
        // here is what the Download item is expected to save as 1.png in the data folder.
        app.Write(Path.Combine(app.GitHubRoot, "covers", "all", "v1", "1.png"), "cover-bytes");
        // The card is the parent of the Steel Journey label in the popular list, and its menu
        // items are run through their commands with their own parameters.
        var card = Text(Find<CollectionView>(app.Page, c => c is not InvisibleCollectionView && c.ItemsSource == app.Home.AnimeHomeViewModel.PopularMedias), "Steel Journey").Parent;
        var menu = Find<Plugin.ContextMenuContainer.ContextMenuContainer>(card).MenuItems;

        await Run(menu.Single(i => i.Text == "Open").Command, menu[0].CommandParameter);
        Assert.Equal(["https://anilist.co/Anime/1"], Opened);
        await Run(menu.Single(i => i.Text == "Copy url").Command, menu[1].CommandParameter);
        Assert.Equal("https://anilist.co/Anime/1", await Clipboard.GetTextAsync());
        await Run(menu.Single(i => i.Text == "Download").Command, menu[2].CommandParameter);
        Assert.Equal("cover-bytes", File.ReadAllText(Path.Combine(app.DataDirectory, "1.png")));
    }

    [Fact]
    public async Task AnUnreachableCatalogIsSaidInFullInDeveloperMode()
    {
        using var app = await StartAsync();
        var output = new StringWriter();
        Console.SetOut(output);
        app.Home.ProfileViewModel.Settings.EnableDeveloperMode = true;
        // With the catalog variable removed, the refresh is expected to fail with the
        // HttpRequestException below. Developer mode prints it in full, and IsBusy must still end
        // false.
        Environment.SetEnvironmentVariable("ANILIST_CATALOG", null);
        await app.Home.AnimeHomeViewModel.RefreshCommand.ExecuteAsync(null);
        Assert.Contains("HttpRequestException: AniList is unreachable", output.ToString());
        Assert.False(app.Home.AnimeHomeViewModel.IsBusy);
    }
}
