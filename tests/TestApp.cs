/*
 * Builds a whole app for each test: a data folder, a local GitHub API server over a second folder,
 * a catalog file and extension files, then the MAUI app shown in a window. Tests find elements by
 * walking the visible tree, act through the commands behind taps, long presses and buttons, and
 * read the printed screen. Environment variables, the static sheet, popup and launcher lists and
 * the console are shared by the process, so parallel tests are turned off.
 */
using System.Text.Json;
using Anikin.ViewModels.Home;
using Berry.Maui.Behaviors;
using Berry.Maui.Controls;
using CommunityToolkit.Maui.Views;
using CommunityToolkit.Mvvm.Input;
using Device;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Anikin.Tests;

/// <summary>The app started as host/ starts it, on a catalog, releases and extension files made here.</summary>
sealed class TestApp : IDisposable
{
    public readonly string DataDirectory;
    public readonly string GitHubRoot;
    public readonly GitHubApiServer GitHub;
    public MauiApp Maui;
    public Window Window;
    public HomeViewModel Home;

    /// <summary>
    /// Each instance gets a fresh server root and catalog even when dataDirectory is reused. The
    /// catalog's {server} placeholders become the server URL, and ANILIST_TOKEN is cleared so no
    /// login passes through the environment.
    /// </summary>
    TestApp(string dataDirectory)
    {
        DataDirectory = dataDirectory ?? NewFolder();
        GitHubRoot = NewFolder();
        GitHub = GitHubApiServer.Start(GitHubRoot);
        Environment.SetEnvironmentVariable("GITHUB_API_URL", GitHub.Url);
        var catalog = Path.Combine(GitHubRoot, "catalog.json");
        File.WriteAllText(catalog, Catalog.Replace("{server}", GitHub.Url));
        Environment.SetEnvironmentVariable("ANILIST_CATALOG", catalog);
        Environment.SetEnvironmentVariable("ANILIST_TOKEN", null);
    }

    /// <summary>Starts the app; a data folder from an earlier start gives a new start of the same install.</summary>
    public static async Task<TestApp> StartAsync(string dataDirectory = null, bool providers = true, int tab = 0, Action<TestApp> before = null)
    {
        var app = new TestApp(dataDirectory);
        // Extensions are written only into a new data folder, so a restart keeps whatever the
        // earlier start had installed.
        if (providers && dataDirectory is null)
            foreach (var (name, json) in Extensions)
                app.Write(Path.Combine(app.DataDirectory, "Extensions", name), json);
        // before runs once these files exist but before the app is made, so release files or a
        // stopped server are in place when the app starts.
        before?.Invoke(app);
        // Releases are compared with the installed version 1.0.0: v1.2.0 is newer and v0.9.0
        // older.
        DeviceStandIns.Install(app.DataDirectory, new Version(1, 0, 0));
        // These lists are static, so entries from an earlier test are cleared first.
        BottomSheet.Showing.Clear();
        Popup.Showing.Clear();
        DeviceStandIns.Launcher.Opened.Clear();
        app.Maui = MauiProgram.CreateMauiApp();
        app.Window = (Window)app.Maui.Services.GetRequiredService<IApplication>().CreateWindow(null);
        app.Home = app.Maui.Services.GetRequiredService<HomeViewModel>();
        app.Home.SelectedTabIndex = tab;
        DeviceStandIns.Show(app.Window);
        await app.Home.StartAsync();
        return app;
    }

    public static string NewFolder() => Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "anikin-tests", Guid.NewGuid().ToString("N"))).FullName;

    public void Write(string path, string text)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllText(path, text);
    }

    public Page Page => ((NavigationPage)Window.Page).CurrentPage;
    public static BottomSheet Sheet => BottomSheet.Showing.LastOrDefault();
    public string Screen => Device.Screen.Print(Window.Page);
    public static List<string> Opened => DeviceStandIns.Launcher.Opened;

    /// <summary>Every visible element under the root, with the cells a renderer makes for lists.</summary>
    public static IEnumerable<Element> All(Element root) => root is VisualElement { IsVisible: false } ? [] :
        new[] { root }.Concat((root is ItemsView list ? Device.Screen.Realize(list) : ((IVisualTreeElement)root).GetVisualChildren().OfType<Element>()).SelectMany(All));

    /// <summary>
    /// Searches depth first in tree order and skips anything under an invisible element. With no
    /// match, First throws InvalidOperationException.
    /// </summary>
    public static T Find<T>(Element root, Func<T, bool> match = null) => All(root).OfType<T>().First(e => match?.Invoke(e) ?? true);

    public static Label Text(Element root, string text) => Find<Label>(root, l => l.Text == text);

    /// <summary>A tap (or long press) on the element: the command of the nearest touch behaviour.</summary>
    public static Task Tap(Element element, bool longPress = false)
    {
        var touch = element.Behaviors().OfType<TouchBehavior>().FirstOrDefault();
        var tap = (element as View)?.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault();
        // A short tap uses the element's own TapGestureRecognizer first; otherwise, and for every
        // long press, the search climbs to the first TouchBehavior.
        if (tap is not null && !longPress)
            return Run(tap.Command, tap.CommandParameter);
        // With no TouchBehavior up to the root, the recursion reaches a null Parent and throws
        // NullReferenceException.
        if (touch is null)
            return Tap(element.Parent, longPress);
        return longPress ? Run(touch.LongPressCommand, touch.LongPressCommandParameter) : Run(touch.Command, touch.CommandParameter);
    }

    public static async Task Run(System.Windows.Input.ICommand command, object parameter = null)
    {
        // Async relay commands are awaited so their work has ended before the test asserts; any
        // other command runs through Execute without waiting.
        if (command is IAsyncRelayCommand asyncCommand)
            await asyncCommand.ExecuteAsync(parameter);
        else
            command.Execute(parameter);
    }

    public void Dispose() => GitHub.Dispose();

    /// <summary>
    /// Builds one catalog entry. The day is printed with two digits (4 gives 04), and {server} is
    /// left as text for the constructor to replace.
    /// </summary>
    static string Media(int id, string type, string format, string country, int popularity, int day, string title) =>
        $$"""{"id":{{id}},"type":"{{type}}","format":"{{format}}","countryOfOrigin":"{{country}}","popularity":{{popularity}},"updatedAt":"2026-12-{{day:00}}T00:00:00Z","meanScore":80,"genres":["Action"],"title":{"romajiTitle":"{{title}}"},"cover":{"extraLargeImageUrl":"{server}download/covers/all/v1/{{id}}.png"},"bannerImageUrl":"https://img.test/banner{{id}}.png","url":"https://anilist.co/{{type}}/{{id}}"}""";

    /// <summary>
    /// Popularity and update day set the list orders the home tests expect, and ids 3 and 6 are the
    /// entries from outside Japan. The one user answers to good-token.
    /// </summary>
    public static readonly string Catalog = $$"""
        {"media":[{{string.Join(",",
            Media(1, "Anime", "Tv", "JP", 900, 1, "Steel Journey"),
            Media(2, "Anime", "Movie", "JP", 500, 10, "Wind Movie"),
            Media(3, "Anime", "Tv", "CN", 700, 5, "Dragon Chronicles"),
            Media(4, "Anime", "Tv", "JP", 100, 2, "Unknown Tale"),
            Media(5, "Manga", "Manga", "JP", 800, 3, "Blue Pages"),
            Media(6, "Manga", "Manga", "KR", 600, 9, "Tower Climb"),
            Media(7, "Manga", "Novel", "JP", 300, 4, "Quiet Novel"))}}],
        "users":[{"token":"good-token","id":7,"name":"Rin","avatar":{"largeImageUrl":"https://img.test/rin.png"},"animeList":[1],"mangaList":[5]}]}
        """;

    /// <summary>
    /// Every episode lists a Broken server with an error before Alpha. Ids and video URLs carry the
    /// count, so a URL tells the 120-episode title from the 12-episode one.
    /// </summary>
    static string Episodes(int count) => JsonSerializer.Serialize(Enumerable.Range(1, count).Select(n => new
    {
        id = $"e{count}-{n}",
        number = n,
        name = $"Episode {n}",
        servers = new object[]
        {
            new { name = "Broken", error = "server down" },
            new { name = "Alpha", videos = new[] { new { title = "1080p", videoUrl = $"https://video.test/{count}/{n}.m3u8" } } },
        },
    }));

    static string Chapters(string provider, int count) => JsonSerializer.Serialize(Enumerable.Range(1, count).Select(n => new
    {
        id = $"{provider}{n}",
        title = $"{provider} chapter {n}",
        url = $"https://read.test/{provider}/{n}",
    }));

    /// <summary>
    /// Holds one anime provider with the title and its dub, and two manga providers with different
    /// chapter counts for Blue Pages; only Alpha sends a Referer header.
    /// </summary>
    public static readonly (string Name, string Json)[] Extensions =
    [
        ("anime.json", $$"""
            {"key":"demo","name":"Demo Anime","kind":"Anime","items":[
              {"id":"a1","title":"Steel Journey","episodes":{{Episodes(120)}}},
              {"id":"a2","title":"Steel Journey (Dub)","episodes":{{Episodes(12)}}}]}
            """),
        ("manga-alpha.json", $$"""
            {"key":"alpha","name":"Alpha Manga","kind":"Manga","headers":{"Referer":"https://alpha.test"},"items":[
              {"id":"m1","title":"Blue Pages","chapters":{{Chapters("alpha", 3)}}},
              {"id":"m2","title":"Blue Pages Side Story","image":"https://img.test/side.png","chapters":{{Chapters("side", 1)}}}]}
            """),
        ("manga-beta.json", $$"""
            {"key":"beta","name":"Beta Manga","kind":"Manga","items":[
              {"id":"m1","title":"Blue Pages","chapters":{{Chapters("beta", 5)}}}]}
            """),
    ];
}

static class ElementExtensions
{
    /// <summary>
    /// Non-visual elements have no behaviours, so Tap treats them as having no TouchBehavior and
    /// climbs past them.
    /// </summary>
    public static IEnumerable<Behavior> Behaviors(this Element element) =>
        element is VisualElement visual ? visual.Behaviors : [];
}
