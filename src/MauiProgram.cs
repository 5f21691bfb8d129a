/*
 * Builds the app's service container. It registers the settings, the AniList and GitHub clients,
 * the provider service, the home tab view models and the home view as singletons, so each tab
 * keeps one state for the app's life.
 */
using Anikin.Models;
using Anikin.Services;
using Anikin.ViewModels;
using Anikin.ViewModels.Home;
using Anikin.Views;
using Jita.AniList;
using Octokit;

namespace Anikin;

public static class MauiProgram
{
    /// <summary>GitHub's API, or the server that GITHUB_API_URL names.</summary>
    static IGitHubClient CreateGitHubClient()
    {
        var header = new ProductHeaderValue("Anikin");
        var url = Environment.GetEnvironmentVariable("GITHUB_API_URL");
        // An unset or empty GITHUB_API_URL keeps GitHub's public API; any other value becomes
        // Octokit's base address.
        return string.IsNullOrEmpty(url) ? new GitHubClient(header) : new GitHubClient(header, new Uri(url));
    }

    public static MauiApp CreateMauiApp()
    {
        var builder = MauiApp.CreateBuilder();
        builder.UseMauiApp<App>();

        // Settings are read from disk once, when first resolved, and the same object is then
        // shared by App and every view model.
        builder.Services.AddSingleton(_ => Settings.Load());
        builder.Services.AddSingleton<AniClient>();
        builder.Services.AddSingleton(_ => CreateGitHubClient());
        builder.Services.AddSingleton<ProviderService>();

        builder.Services.AddSingleton<AnimeHomeViewModel>();
        builder.Services.AddSingleton<MangaHomeViewModel>();
        builder.Services.AddSingleton<ProfileViewModel>();
        builder.Services.AddSingleton<AppUpdateViewModel>();
        // HomeViewModel receives the tab view models and the update checker registered above, so
        // it works on the same instances.
        builder.Services.AddSingleton<HomeViewModel>();
        builder.Services.AddSingleton<HomeView>();

        return builder.Build();
    }
}
