/*
 * Signs the user in to AniList and fills the profile tab. A token comes either from settings,
 * tried by the first LoadAsync, or from the browser login. SignInAsync checks it with the client,
 * keeps an accepted token and loads the user and one banner per list. ThemeSelected stores and
 * applies the chosen app theme.
 */
using Anikin.Models;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Jita.AniList;
using Jita.AniList.Enums;
using Jita.AniList.Models;

namespace Anikin.ViewModels;

public partial class ProfileViewModel(AniClient client, Settings settings) : ObservableObject
{
    /// <summary>
    /// response_type=token asks AniList to send the access token itself in the redirect to
    /// CallbackUrl, where WebAuthenticator reads it.
    /// </summary>
    const string AuthorizeUrl = "https://anilist.co/api/v2/oauth/authorize?client_id=anikin&response_type=token";
    const string CallbackUrl = "anikin://auth";

    Task _load;

    public Settings Settings { get; } = settings;

    [ObservableProperty]
    public partial User User { get; set; }

    [ObservableProperty]
    public partial Uri HomeAnimeListImage { get; set; }

    [ObservableProperty]
    public partial Uri HomeMangaListImage { get; set; }

    /// <summary>The first time the tab is shown, signs in with the kept token.</summary>
    public Task LoadAsync() => _load ??= string.IsNullOrEmpty(Settings.AniListToken) ? Task.CompletedTask : SignInAsync(Settings.AniListToken);

    [RelayCommand]
    async Task LoginWithAnilist()
    {
        try
        {
            // Closing the browser without logging in throws TaskCanceledException, which is
            // ignored rather than shown as an error.
            var result = await WebAuthenticator.AuthenticateAsync(new Uri(AuthorizeUrl), new Uri(CallbackUrl));
            await SignInAsync(result.AccessToken);
        }
        catch (TaskCanceledException) { }
        catch (Exception e)
        {
            await Settings.ShowErrorAsync(e);
        }
    }

    async Task SignInAsync(string token)
    {
        // A refused token clears the profile but is not removed from settings.
        if (!await client.TryAuthenticateAsync(token))
        {
            User = null;
            HomeAnimeListImage = HomeMangaListImage = null;
            await CommunityToolkit.Maui.Alerts.Toast.Make("AniList login failed: the token was refused").Show();
            return;
        }

        Settings.AniListToken = token;
        User = await client.GetAuthenticatedUserAsync();
        // Null when the list is empty or its first entry has no banner.
        HomeAnimeListImage = (await client.GetUserEntriesAsync(MediaType.Anime)).FirstOrDefault()?.BannerImageUrl;
        HomeMangaListImage = (await client.GetUserEntriesAsync(MediaType.Manga)).FirstOrDefault()?.BannerImageUrl;
    }

    /// <summary>Applies the theme picked by index: Default, Light, Dark.</summary>
    [RelayCommand]
    void ThemeSelected(int index)
    {
        Settings.AppTheme = index;
        // 0, 1 and 2 map to AppTheme's Unspecified, Light and Dark.
        Application.Current.UserAppTheme = (AppTheme)index;
    }
}
