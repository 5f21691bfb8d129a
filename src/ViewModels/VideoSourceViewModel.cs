/*
 * Lists an episode's video sources. It asks the provider for the episode's servers, then fetches
 * each server's videos one after another and adds each server as a named group as soon as its
 * videos arrive. Load runs once through LoadAsync, and Cancel stops the remaining requests, ending
 * the load without an error.
 */
using System.Collections.ObjectModel;
using Anikin.Models;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Juro.Core.Models.Anime;
using Juro.Core.Models.Videos;
using Juro.Core.Providers;

namespace Anikin.ViewModels;

/// <summary>An episode's video sources, grouped by server.</summary>
public partial class VideoSourceViewModel(IAnimeProvider provider, Episode episode, Settings settings) : ObservableObject
{
    /// <summary>
    /// One token for the whole load; once cancelled it stays cancelled.
    /// </summary>
    readonly CancellationTokenSource _cancellation = new();
    Task _load;

    public ObservableCollection<Group<VideoSource>> Entities { get; } = new();

    [ObservableProperty]
    public partial bool IsLoading { get; set; }

    [ObservableProperty]
    public partial bool IsBusy { get; set; }

    public Task LoadAsync() => _load ??= Load();

    async Task Load()
    {
        IsBusy = IsLoading = true;
        try
        {
            foreach (var server in await provider.GetVideoServersAsync(episode.Id, _cancellation.Token))
            {
                try
                {
                    // Servers are fetched in order: with three servers, the second group appears
                    // only after the first server's videos return or fail.
                    Entities.Add(new(server.Name, await provider.GetVideosAsync(server, _cancellation.Token)));
                }
                catch (Exception e) when (e is not OperationCanceledException)
                {
                    // A failing server is skipped; Developer Mode says why.
                    if (settings.EnableDeveloperMode)
                        await settings.ShowErrorAsync(e);
                }
            }
        }
        catch (OperationCanceledException) { }
        finally
        {
            IsBusy = IsLoading = false;
        }
    }

    /// <summary>Stops the loading when the sheet is dismissed.</summary>
    public void Cancel() => _cancellation.Cancel();

    [RelayCommand]
    Task ItemClick(VideoSource source) => Launcher.OpenAsync(source.VideoUrl);

    [RelayCommand]
    async Task ItemLongClick(VideoSource source)
    {
        await Clipboard.SetTextAsync(source.VideoUrl);
        await CommunityToolkit.Maui.Alerts.Toast.Make("Video url copied").Show();
    }
}
