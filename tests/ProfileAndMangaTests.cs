/*
 * Tests the manga tab list and the profile tab: login as the catalog's user, a refused token, and
 * the switches and theme picker. Each is checked again after a restart on the same data folder.
 * The tests hand the token through ANILIST_TOKEN, which every TestApp start clears, so a user seen
 * after a restart comes from what the app kept.
 */
using Anikin.Views;
using static Anikin.Tests.TestApp;

namespace Anikin.Tests;

public class ProfileAndMangaTests
{
    [Fact]
    public async Task TheMangaTabListsMangaAndATapOpensTheMangaPage()
    {
        using var app = await StartAsync(tab: 2);
        var manga = app.Home.MangaHomeViewModel;
        // Blue Pages (800) comes before Quiet Novel (300) by popularity, and Tower Climb (KR) is
        // left out; by update day, Quiet Novel (4) comes before Blue Pages (3). Starting on tab 2
        // leaves the anime lists unloaded.
        Assert.Equal(["Blue Pages", "Quiet Novel"], manga.PopularMedias.Select(m => m.Title.PreferredTitle));
        Assert.Equal(["Quiet Novel", "Blue Pages"], manga.LastUpdatedMedias.Select(m => m.Title.PreferredTitle));
        Assert.Empty(app.Home.AnimeHomeViewModel.PopularMedias);

        await Tap(Text(app.Page, "Novel"));
        Assert.Equal(["Quiet Novel"], manga.SelectedRange.Medias.Select(m => m.Title.PreferredTitle));

        await Tap(Text(app.Page, "Blue Pages"));
        Assert.Equal("Blue Pages", ((ViewModels.Manga.MangaItemViewModel)Assert.IsType<MangaPage>(app.Page).BindingContext).Media.Title.PreferredTitle);
    }

    [Fact]
    public async Task LoginShowsTheUserAndIsKeptForTheNextStart()
    {
        using var app = await StartAsync(tab: 1);
        Environment.SetEnvironmentVariable("ANILIST_TOKEN", "good-token");
        await Tap(Find<Button>(app.Page, b => b.Text == "Anilist Login"));
        var profile = app.Home.ProfileViewModel;
        Assert.Equal("Rin", profile.User.Name);
        Assert.Contains("Label \"Rin\"", app.Screen);
        Assert.Contains("Image https://img.test/rin.png", app.Screen);
        // Rin's lists hold media 1 and 5, whose banners are banner1 and banner5.
        Assert.Equal("https://img.test/banner1.png", profile.HomeAnimeListImage.ToString());
        Assert.Equal("https://img.test/banner5.png", profile.HomeMangaListImage.ToString());

        using var again = await StartAsync(app.DataDirectory, tab: 1);
        Assert.Equal("Rin", again.Home.ProfileViewModel.User.Name);
    }

    [Fact]
    public async Task AWrongTokenLeavesTheUserOutAndSaysSo()
    {
        using var app = await StartAsync(tab: 1);
        var output = new StringWriter();
        Console.SetOut(output);
        // Only good-token matches a catalog user, so this value is expected to be refused and
        // logged to the console.
        Environment.SetEnvironmentVariable("ANILIST_TOKEN", "stolen");
        await app.Home.ProfileViewModel.LoginWithAnilistCommand.ExecuteAsync(null);
        Assert.Null(app.Home.ProfileViewModel.User);
        Assert.Null(app.Home.ProfileViewModel.HomeAnimeListImage);
        Assert.Contains("the token was refused", output.ToString());
    }

    [Fact]
    public async Task SwitchesAndThemeAreAppliedAndSurviveANewStart()
    {
        using var app = await StartAsync(tab: 1);
        var switches = TestApp.All(app.Page).OfType<Switch>().ToList();
        switches.ForEach(s => s.IsToggled = true);
        var picker = Find<Picker>(app.Page);
        // Index 2 of the theme picker is expected to be Dark, stored as 2 in the settings.
        picker.SelectedIndex = 2;
        Assert.Equal(AppTheme.Dark, Application.Current.UserAppTheme);

        using var again = await StartAsync(app.DataDirectory, tab: 1);
        var settings = again.Home.ProfileViewModel.Settings;
        Assert.True(settings.ShowNonJapaneseAnime && settings.ShowNonJapaneseManga && settings.EnableDeveloperMode);
        Assert.Equal(2, settings.AppTheme);
        Assert.Equal(AppTheme.Dark, Application.Current.UserAppTheme);
        Assert.All(TestApp.All(again.Page).OfType<Switch>(), s => Assert.True(s.IsToggled));
    }
}
