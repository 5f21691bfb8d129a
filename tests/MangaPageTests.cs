/*
 * Tests the manga page opened from the manga tab, on two manga extensions. Alpha gives Blue Pages
 * 3 chapters and offers a side story, and Beta gives it 5. Chapter titles are read off the visible
 * labels by their " chapter " text, so they reflect what is shown. The chosen source is checked
 * again after a restart on the same data folder.
 */
using Anikin.ViewModels.Manga;
using Anikin.Views.BottomSheets;
using static Anikin.Tests.TestApp;

namespace Anikin.Tests;

public class MangaPageTests
{
    /// <summary>
    /// Starts on tab 2 so the manga tab is shown; dataDirectory reuses an earlier install.
    /// </summary>
    static async Task<(TestApp App, MangaItemViewModel Manga)> OpenAsync(string dataDirectory = null, string title = "Blue Pages")
    {
        var app = await StartAsync(dataDirectory, tab: 2);
        await Tap(Text(Find<CollectionView>(Find<Views.Home.MangaTabView>(app.Page), c => c is not Berry.Maui.Controls.InvisibleCollectionView), title));
        var viewModel = (MangaItemViewModel)app.Page.BindingContext;
        await viewModel.LoadAsync();
        return (app, viewModel);
    }

    /// <summary>
    /// Keeps the texts of visible labels that contain " chapter ", the form TestApp gives chapter
    /// titles, in tree order.
    /// </summary>
    static string[] Chapters(TestApp app) => TestApp.All(app.Page).OfType<Label>().Select(l => l.Text).Where(t => t?.Contains(" chapter ") == true).ToArray();

    [Fact]
    public async Task TheBestMatchListsItsChaptersAndAChapterOpens()
    {
        var (app, manga) = await OpenAsync();
        using var _ = app;
        Assert.Equal("Found : Blue Pages", manga.SearchingText);
        Assert.Equal(["alpha chapter 1", "alpha chapter 2", "alpha chapter 3"], Chapters(app));
        await Tap(Text(app.Page, "alpha chapter 2"));
        Assert.Equal(["https://read.test/alpha/2"], Opened);

        await Tap(Find<Image>(app.Page), longPress: true);
        Assert.Equal("Blue Pages", Find<Label>(Assert.IsType<MangaCoverImageSheet>(Sheet)).Text);
    }

    [Fact]
    public async Task ATitleWithNoMatchSaysSo()
    {
        var (app, manga) = await OpenAsync(title: "Quiet Novel");
        using var _ = app;
        Assert.Equal("Nothing found for Quiet Novel", manga.SearchingText);
        Assert.Empty(Chapters(app));
    }

    [Fact]
    public async Task ChangingTheSourceReloadsTheChaptersAndIsKept()
    {
        var (app, manga) = await OpenAsync();
        using var _ = app;
        await Run(Find<Button>(app.Page, b => b.Text == "Change source").Command);
        var sheet = Assert.IsType<ChangeMangaSourceSheet>(Sheet);
        // The printed screen marks the checked radio button with (checked), so the unchecked one
        // must end its line right after its name; line endings are made the same first.
        Assert.Contains("RadioButton \"Alpha Manga\" (checked)", app.Screen);
        Assert.Contains("RadioButton \"Beta Manga\"\n", app.Screen.ReplaceLineEndings("\n"));

        // Checking Beta is expected to start the reload and close the sheet, and LoadAsync is
        // awaited for it to finish with Beta's 5 chapters.
        Find<RadioButton>(sheet, r => (string)r.Content == "Beta Manga").IsChecked = true;
        await manga.LoadAsync();
        Assert.Null(Sheet);
        Assert.Equal(5, Chapters(app).Length);
        await Run(Find<Button>(app.Page, b => b.Text == "Change source").Command);
        Assert.Contains("RadioButton \"Beta Manga\" (checked)", app.Screen);
        Assert.Contains("RadioButton \"Alpha Manga\"\n", app.Screen.ReplaceLineEndings("\n"));

        var (again, _) = await OpenAsync(app.DataDirectory);
        using var __ = again;
        Assert.Equal("beta chapter 1", Chapters(again)[0]);
    }

    [Fact]
    public async Task WrongTitleSearchLoadsTheChosenResult()
    {
        var (app, manga) = await OpenAsync();
        using var _ = app;
        await Run(Find<Button>(app.Page, b => b.Text == "Wrong Title?").Command);
        var sheet = Assert.IsType<ProviderSearchSheet>(Sheet);
        var image = (Controls.BerryUriImageSource)Find<Image>(Find<Views.ProviderMangaItemView>(sheet, v => v.BindingContext is Juro.Core.Models.Manga.IMangaResult { Id: "m2" })).Source;
        // The side story's image carries the Referer header that the Alpha extension's JSON sets.
        Assert.Equal(("https://img.test/side.png", "https://alpha.test"), (image.Uri.ToString(), image.Headers["Referer"]));
        await Tap(Text(sheet, "Blue Pages Side Story"));
        Assert.Null(Sheet);
        Assert.Equal(["side chapter 1"], Chapters(app));
    }
}
