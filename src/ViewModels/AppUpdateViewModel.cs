using Anikin.Models;
using Anikin.Services;
using Anikin.Views.BottomSheets;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Octokit;

namespace Anikin.ViewModels;

/// <summary>Offers the app's latest release when it is newer than the installed version.</summary>
public partial class AppUpdateViewModel(IGitHubClient gitHubClient, Settings settings) : ObservableObject
{
    public const string RepositoryOwner = "anikin";
    public const string RepositoryName = "anikin";

    Release _release;

    [ObservableProperty]
    public partial string HtmlContent { get; set; }

    /// <summary>Opens AppUpdateSheet when the latest release is newer; true when it did.</summary>
    public async Task<bool> CheckAsync()
    {
        try
        {
            _release = await gitHubClient.Repository.Release.GetLatest(RepositoryOwner, RepositoryName);
        }
        catch (Exception)
        {
            // No update check without a reachable server; the app goes on.
            return false;
        }

        if (!Version.TryParse(_release.TagName.TrimStart('v'), out var latest) || latest <= AppInfo.Current.Version)
            return false;

        HtmlContent = _release.Body;
        await new AppUpdateSheet { BindingContext = this }.ShowAsync();
        return true;
    }

    [RelayCommand]
    async Task Download()
    {
        try
        {
            var asset = _release.Assets[0];
            var path = Path.Combine(FileSystem.AppDataDirectory, asset.Name);
            await Downloads.SaveAsync(asset.BrowserDownloadUrl, path);
            await Launcher.OpenAsync(new OpenFileRequest(asset.Name, new ReadOnlyFile(path)));
        }
        catch (Exception e)
        {
            await settings.ShowErrorAsync(e);
        }
    }
}
