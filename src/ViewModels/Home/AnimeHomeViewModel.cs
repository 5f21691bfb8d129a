/*
 * Fills the anime home tab using the shared tab logic. It supplies six anime formats as range
 * chips and ties the non-Japanese filter to the anime setting. Picking a title opens its episodes
 * page, and a card's menu can open or copy its url or save its cover.
 */
using Anikin.Models;
using Anikin.Services;
using Anikin.Views;
using CommunityToolkit.Mvvm.Input;
using Jita.AniList;
using Jita.AniList.Enums;
using Jita.AniList.Models;

namespace Anikin.ViewModels.Home;

public partial class AnimeHomeViewModel(AniClient client, Settings settings, ProviderService providerService)
    : HomeTabViewModel(client, settings, MediaType.Anime,
        (MediaFormat.Tv, "TV"), (MediaFormat.TvShort, "TV Short"), (MediaFormat.Movie, "Movie"),
        (MediaFormat.Special, "Special"), (MediaFormat.Ova, "OVA"), (MediaFormat.Ona, "ONA"))
{
    /// <summary>
    /// A change to this setting refreshes the tab, but only after the tab has loaded.
    /// </summary>
    protected override string NonJapaneseSettingName => nameof(Settings.ShowNonJapaneseAnime);
    protected override bool ShowNonJapanese => Settings.ShowNonJapaneseAnime;

    /// <summary>Opens the episodes page of the media and starts looking for its episodes.</summary>
    protected override async Task ItemSelected(Media media)
    {
        var viewModel = new EpisodeViewModel(media, providerService, Settings);
        await App.CurrentPage.Navigation.PushAsync(new EpisodePage(viewModel));
        // The page is pushed before the search starts, so it can show its busy state. The search
        // itself is not awaited.
        _ = viewModel.LoadAsync();
    }

    [RelayCommand]
    Task OpenUrl(Media media) => Launcher.OpenAsync(media.Url);

    [RelayCommand]
    async Task CopyUrl(Media media)
    {
        await Clipboard.SetTextAsync(media.Url.ToString());
        await CommunityToolkit.Maui.Alerts.Toast.Make("Url copied").Show();
    }

    /// <summary>Saves the cover image to the app's data folder.</summary>
    [RelayCommand]
    async Task Download(Media media)
    {
        try
        {
            var url = media.Cover.ExtraLargeImageUrl;
            // The file name is the media id plus the url's extension; for example, id 21 with a
            // .jpg cover gives 21.jpg. A later download overwrites that file.
            var path = Path.Combine(FileSystem.AppDataDirectory, $"{media.Id}{Path.GetExtension(url.AbsolutePath)}");
            await Downloads.SaveAsync(url.AbsoluteUri, path);
            await CommunityToolkit.Maui.Alerts.Toast.Make($"Saved {Path.GetFileName(path)}").Show();
        }
        catch (Exception e)
        {
            await Settings.ShowErrorAsync(e);
        }
    }
}
