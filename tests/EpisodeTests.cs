/*
 * Drives the episode page end to end: each test starts the app, taps a title on the home list and
 * awaits the page's load, then acts through taps, commands and sheets. It checks both the view
 * model and the printed screen. The anime extension gives Steel Journey 120 episodes and its dub
 * 12, and every episode lists a failing server before a working one; the range, search and source
 * tests rely on these counts.
 */
using Anikin.ViewModels;
using Anikin.ViewModels.Components;
using Anikin.Views.BottomSheets;
using Anikin.Views.Templates;
using static Anikin.Tests.TestApp;

namespace Anikin.Tests;

public class EpisodeTests
{
    /// <summary>
    /// Picks the first CollectionView that is not an InvisibleCollectionView and taps the title's
    /// label in it. LoadAsync is awaited so the search has ended before any assert.
    /// </summary>
    static async Task<(TestApp App, EpisodeViewModel Episodes)> OpenAsync(string title = "Steel Journey")
    {
        var app = await StartAsync();
        await Tap(Text(Find<CollectionView>(app.Page, c => c is not Berry.Maui.Controls.InvisibleCollectionView), title));
        var viewModel = (EpisodeViewModel)app.Page.BindingContext;
        await viewModel.LoadAsync();
        return (app, viewModel);
    }

    [Fact]
    public async Task TheBestMatchGivesEpisodesInRangesAndDubSearchesAgain()
    {
        var (app, episodes) = await OpenAsync();
        using var _ = app;
        Assert.Equal("Found : Steel Journey", episodes.SearchingText);
        // 120 episodes cut in ranges of 50 give 1 - 50, 51 - 100 and 101 - 120, and only the first
        // range's 50 entities are listed at first.
        Assert.Equal(["1 - 50", "51 - 100", "101 - 120"], episodes.Ranges.Select(r => r.Name));
        Assert.Equal(50, episodes.Entities.Count);
        Assert.Contains("Label \"Found : Steel Journey\"", app.Screen);
        Assert.Contains("Label \"1 - 50\"", app.Screen);

        await Tap(Text(app.Page, "101 - 120"));
        // The last range holds episodes 101 to 120, so there are 20 entities starting at 101.
        Assert.Equal(101, episodes.Entities[0].Number);
        Assert.Equal(20, episodes.Entities.Count);

        // Toggling the dub switch starts no awaited work, so LoadAsync is awaited to finish the
        // search for the dub title. Its 12 episodes fit in one range.
        Find<Switch>(app.Page).IsToggled = true;
        await episodes.LoadAsync();
        Assert.Equal("Found : Steel Journey (Dub)", episodes.SearchingText);
        Assert.Equal(["1 - 12"], episodes.Ranges.Select(r => r.Name));
        Assert.Contains("Label \"Dubbed\"", app.Screen);
        Assert.Contains("Label \"1 - 12\"", app.Screen);
    }

    [Fact]
    public async Task ATitleWithNoMatchSaysSo()
    {
        var (app, episodes) = await OpenAsync("Unknown Tale");
        using var _ = app;
        Assert.Equal("Nothing found for Unknown Tale", episodes.SearchingText);
        Assert.Empty(episodes.Ranges);
    }

    [Fact]
    public async Task EachLayoutShowsItsTemplateAndIsKept()
    {
        var (app, episodes) = await OpenAsync();
        using var _ = app;
        foreach (var (mode, glyph, template) in new[] { (GridLayoutMode.Semi, "\uE9B0", typeof(SemiEpisodeTemplateView)), (GridLayoutMode.Compact, "\uE3EC", typeof(EpisodeTemplateView)), (GridLayoutMode.Full, "\uE8EF", typeof(FullEpisodeTemplateView)) })
        {
            // Each glyph button is run with its mode as parameter. Then 50 views of that mode's
            // template, one per entity of the first range, must each sit in a visible parent.
            await Run(Find<Button>(app.Page, b => b.Text == glyph).Command, mode);
            Assert.Equal(mode, episodes.GridLayoutMode);
            Assert.Equal(50, TestApp.All(app.Page).Count(e => e.GetType() == template && ((VisualElement)e.Parent).IsVisible));
        }
        // Switching to Compact after the loop ended on Full makes the restart check a value that
        // was saved.
        await Run(Find<Button>(app.Page, b => b.Text == "\uE3EC").Command, GridLayoutMode.Compact);
        using var again = await StartAsync(app.DataDirectory);
        Assert.Equal(GridLayoutMode.Compact, again.Home.ProfileViewModel.Settings.EpisodesGridLayoutMode);
    }

    [Fact]
    public async Task WrongTitleSearchesTheProviderAndLoadsTheChosenResult()
    {
        var (app, episodes) = await OpenAsync();
        using var _ = app;
        await Tap(Text(app.Page, "Wrong Title?"));
        var sheet = Assert.IsType<ProviderSearchSheet>(Sheet);
        Assert.Equal("Steel Journey", Find<Entry>(sheet).Text);
        await Tap(Text(sheet, "Steel Journey (Dub)"));
        Assert.Null(Sheet);
        Assert.Equal("Found : Steel Journey (Dub)", episodes.SearchingText);
        Assert.Equal(12, episodes.Entities.Count);
    }

    [Fact]
    public async Task AnEpisodePlaysAndItsSourcesAreGroupedPerWorkingServer()
    {
        var (app, episodes) = await OpenAsync();
        using var _ = app;
        await Tap(Find<Label>(Find<FullEpisodeTemplateView>(app.Page)));
        // The first episode of the 120-episode title opens the Alpha video, whose URL is built
        // from count and number.
        Assert.Equal(["https://video.test/120/1.m3u8"], Opened);

        await Tap(Find<Label>(Find<FullEpisodeTemplateView>(app.Page)), longPress: true);
        var sheet = Assert.IsType<VideoSourceSheet>(Sheet);
        var sources = (VideoSourceViewModel)sheet.BindingContext;
        await sources.LoadAsync();
        // Each episode lists the Broken server, which carries an error, before Alpha, and only
        // Alpha is expected to remain as a group.
        Assert.Equal(["Alpha"], sources.Entities.Select(g => g.Name));
        Assert.False(sources.IsLoading);

        await Tap(Text(sheet, "1080p"));
        Assert.Equal("https://video.test/120/1.m3u8", Opened[^1]);
        await Tap(Text(sheet, "1080p"), longPress: true);
        Assert.Equal("https://video.test/120/1.m3u8", await Clipboard.GetTextAsync());
    }

    [Fact]
    public async Task DismissingTheSourceSheetCancelsTheLoading()
    {
        var (app, episodes) = await OpenAsync();
        using var _ = app;
        var provider = Juro.Core.Providers.ExtensionProvider.Load(Path.Combine(app.DataDirectory, "Extensions"))[0];
        // The view model is built by hand so the sheet can be dismissed before LoadAsync starts.
        // After that it must end with no groups and not busy.
        var sources = new VideoSourceViewModel(provider, episodes.Entities[0], app.Home.ProfileViewModel.Settings);
        var sheet = new VideoSourceSheet { BindingContext = sources };
        await sheet.ShowAsync();
        await sheet.DismissAsync();
        await sources.LoadAsync();
        Assert.Empty(sources.Entities);
        Assert.False(sources.IsBusy);
    }

    [Fact]
    public async Task ALongPressOnTheCoverShowsTheCoverSheet()
    {
        var (app, episodes) = await OpenAsync();
        using var _ = app;
        await Tap(Find<Image>(app.Page), longPress: true);
        var sheet = Assert.IsType<CoverImageSheet>(Sheet);
        Assert.Equal("Steel Journey", Find<Label>(sheet).Text);
        Assert.Contains("cover", Find<Image>(sheet).Source.ToString() + ((UriImageSource)Find<Image>(sheet).Source).Uri);
    }
}
