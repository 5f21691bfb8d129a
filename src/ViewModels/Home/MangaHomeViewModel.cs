/*
 * Manga tab of the home screen: the shared home-tab logic, set to the manga media type with Manga,
 * Novel and One Shot formats, which opens a chapter page for the chosen title.
 */
using Anikin.Models;
using Anikin.Services;
using Anikin.ViewModels.Manga;
using Anikin.Views;
using Jita.AniList;
using Jita.AniList.Enums;
using Jita.AniList.Models;

namespace Anikin.ViewModels.Home;

public partial class MangaHomeViewModel(AniClient client, Settings settings, ProviderService providerService)
    : HomeTabViewModel(client, settings, MediaType.Manga,
        (MediaFormat.Manga, "Manga"), (MediaFormat.Novel, "Novel"), (MediaFormat.OneShot, "One Shot"))
{
    protected override string NonJapaneseSettingName => nameof(Settings.ShowNonJapaneseManga);
    protected override bool ShowNonJapanese => Settings.ShowNonJapaneseManga;

    /// <summary>Opens the manga page of the media and starts looking for its chapters.</summary>
    protected override async Task ItemSelected(Media media)
    {
        var viewModel = new MangaItemViewModel(media, providerService, Settings);
        await App.CurrentPage.Navigation.PushAsync(new MangaPage(viewModel));
        // Not awaited, so the page shows at once while the provider is searched; Load catches its
        // own errors and shows them.
        _ = viewModel.LoadAsync();
    }
}
