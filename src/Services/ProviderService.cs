using Anikin.ViewModels.Popups;
using Anikin.Views.Popups;
using CommunityToolkit.Maui.Extensions;
using Juro.Core.Providers;
using Octokit;

namespace Anikin.Services;

/// <summary>The providers made from the extension files installed in the app's data folder.</summary>
public class ProviderService(IGitHubClient gitHubClient, Models.Settings settings)
{
    static string Folder => Path.Combine(FileSystem.AppDataDirectory, "Extensions");

    public List<ExtensionProvider> GetProviders(ProviderKind kind) =>
        ExtensionProvider.Load(Folder).Where(p => p.Kind == kind).ToList();

    /// <summary>The installed providers of a kind; with none, asks for a repository to install them from.</summary>
    public async Task<List<ExtensionProvider>> EnsureProvidersAsync(ProviderKind kind)
    {
        var providers = GetProviders(kind);
        if (providers.Count > 0)
            return providers;

        var viewModel = new ExtensionsPopupViewModel();
        if (await App.CurrentPage.ShowPopupAsync(new ExtensionsPopup(viewModel)) is true)
            await InstallAsync(viewModel.RepoUrl);
        return GetProviders(kind);
    }

    /// <summary>The result whose title is the query, case aside, else the first one.</summary>
    public static T BestMatch<T>(IEnumerable<T> results, Func<T, string> title, string query) =>
        results.FirstOrDefault(r => string.Equals(title(r), query, StringComparison.OrdinalIgnoreCase)) ?? results.FirstOrDefault();

    /// <summary>Downloads the extension files of the latest release of a GitHub repository.</summary>
    public async Task InstallAsync(string repoUrl)
    {
        var parts = Uri.TryCreate(repoUrl?.Trim(), UriKind.Absolute, out var uri) && uri.Host is "github.com" or "www.github.com"
            ? uri.AbsolutePath.Trim('/').Split('/')
            : [];
        if (parts.Length != 2)
        {
            await CommunityToolkit.Maui.Alerts.Toast.Make($"Not a GitHub repository url: {repoUrl}").Show();
            return;
        }

        var loading = new LoadingPopup(new LoadingPopupViewModel { LoadingText = $"Installing extensions from {parts[0]}/{parts[1]}..." });
        _ = App.CurrentPage.ShowPopupAsync(loading);
        try
        {
            var release = await gitHubClient.Repository.Release.GetLatest(parts[0], parts[1]);
            Directory.CreateDirectory(Folder);
            foreach (var asset in release.Assets.Where(a => a.Name.EndsWith(".json")))
                await Downloads.SaveAsync(asset.BrowserDownloadUrl, Path.Combine(Folder, asset.Name));
        }
        catch (NotFoundException)
        {
            await CommunityToolkit.Maui.Alerts.Toast.Make($"{parts[0]}/{parts[1]} has no release").Show();
        }
        catch (Exception e)
        {
            await settings.ShowErrorAsync(e);
        }
        finally
        {
            await loading.CloseAsync();
        }
    }
}
