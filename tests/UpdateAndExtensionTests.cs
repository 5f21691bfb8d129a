/*
 * Tests the update check and the extension install against release files put under the local
 * GitHub server's folder before the app starts. A newer release shows an update sheet whose
 * download goes to the launcher, while an older one or a stopped server shows nothing. With no
 * provider installed, opening an anime shows a popup asking for a repository URL. Only a saved
 * GitHub URL with a release installs its files.
 */
using Anikin.ViewModels;
using Anikin.Views.BottomSheets;
using Anikin.Views.Popups;
using CommunityToolkit.Maui.Views;
using static Anikin.Tests.TestApp;

namespace Anikin.Tests;

public class UpdateAndExtensionTests
{
    /// <summary>
    /// Puts a file at owner/repo/tag/file under the server folder; two such actions joined with +
    /// run one after the other.
    /// </summary>
    static Action<TestApp> Release(string owner, string repo, string tag, string file, string text) =>
        app => app.Write(Path.Combine(app.GitHubRoot, owner, repo, tag, file), text);

    [Fact]
    public async Task ANewerReleaseOffersItsNotesAndDownloadHandsTheFileToTheLauncher()
    {
        using var app = await StartAsync(before: Release("anikin", "anikin", "v1.2.0", "anikin.apk", "apk-bytes") + Release("anikin", "anikin", "v1.2.0", "notes.md", "<b>Faster episodes</b>"));
        var sheet = Assert.IsType<AppUpdateSheet>(Sheet);
        Assert.Equal("<b>Faster episodes</b>", ((AppUpdateViewModel)sheet.BindingContext).HtmlContent);

        await Run(Find<Button>(sheet, b => b.Text == "Download").Command);
        var file = Path.Combine(app.DataDirectory, "anikin.apk");
        Assert.Equal("apk-bytes", File.ReadAllText(file));
        Assert.Equal([file], Opened);
    }

    [Fact]
    public async Task AnOlderReleaseOrAnUnreachableServerOffersNothingAndStopsNothing()
    {
        using var app = await StartAsync(before: Release("anikin", "anikin", "v0.9.0", "anikin.apk", "old"));
        Assert.Null(Sheet);
        // Stopping the server before the app starts still leaves the home lists loading from the
        // local catalog file.
        using var offline = await StartAsync(before: app => app.GitHub.Dispose());
        Assert.Null(Sheet);
        Assert.NotEmpty(offline.Home.AnimeHomeViewModel.PopularMedias);
    }

    /// <summary>Opens an anime with no provider installed and answers the popup that asks for one.</summary>
    static async Task<(TestApp, EpisodeViewModel, List<Popup>)> AnswerAsync(string url, string button)
    {
        // The release ext/anime v1.0 carries the same anime.json that normal starts install.
        var app = await StartAsync(providers: false, before: Release("ext", "anime", "v1.0", "anime.json", TestApp.Extensions[0].Json));
        var shown = new List<Popup>();
        // Popup.Showing holds only popups still open, so each added popup is recorded here to
        // catch the short-lived loading popup. Removals have null NewItems.
        Popup.Showing.CollectionChanged += (_, e) => shown.AddRange(e.NewItems?.OfType<Popup>() ?? []);
        await Tap(Text(Find<CollectionView>(app.Page, c => c is not Berry.Maui.Controls.InvisibleCollectionView), "Steel Journey"));
        var popup = Assert.IsType<ExtensionsPopup>(Assert.Single(Popup.Showing));
        Find<Entry>(popup).Text = url;
        ((IButtonController)Find<Button>(popup, b => b.Text == button)).SendClicked();
        var episodes = (EpisodeViewModel)app.Page.BindingContext;
        await episodes.LoadAsync();
        return (app, episodes, shown);
    }

    [Fact]
    public async Task SaveInstallsTheRepositorysExtensionsAndTheEpisodesLoad()
    {
        var (app, episodes, shown) = await AnswerAsync("https://github.com/ext/anime", "Save");
        using var _ = app;
        var loading = Assert.IsType<LoadingPopup>(shown[^1]);
        Assert.Contains("ext/anime", ((ViewModels.Popups.LoadingPopupViewModel)loading.BindingContext).LoadingText);
        Assert.Empty(Popup.Showing);
        Assert.True(File.Exists(Path.Combine(app.DataDirectory, "Extensions", "anime.json")));
        Assert.Equal("Found : Steel Journey", episodes.SearchingText);
    }

    [Theory]
    [InlineData("https://github.com/ext/anime", "Cancel")]
    [InlineData("https://example.com/ext/anime", "Save")]
    [InlineData("https://github.com/ext/none", "Save")]
    public async Task CancelABadUrlOrARepositoryWithNoReleaseInstallNothing(string url, string button)
    {
        var (app, episodes, _) = await AnswerAsync(url, button);
        using var __ = app;
        Assert.False(Directory.Exists(Path.Combine(app.DataDirectory, "Extensions")) && Directory.GetFiles(Path.Combine(app.DataDirectory, "Extensions")).Length > 0);
        Assert.Equal("No anime provider is installed", episodes.SearchingText);
    }
}
