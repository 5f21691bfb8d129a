using CommunityToolkit.Mvvm.ComponentModel;

namespace Anikin.ViewModels.Home;

public partial class HomeViewModel(
    AnimeHomeViewModel animeHomeViewModel,
    ProfileViewModel profileViewModel,
    MangaHomeViewModel mangaHomeViewModel,
    AppUpdateViewModel appUpdateViewModel) : ObservableObject
{
    Task _start;

    public AnimeHomeViewModel AnimeHomeViewModel { get; } = animeHomeViewModel;
    public ProfileViewModel ProfileViewModel { get; } = profileViewModel;
    public MangaHomeViewModel MangaHomeViewModel { get; } = mangaHomeViewModel;

    [ObservableProperty]
    public partial int SelectedTabIndex { get; set; }

    /// <summary>At start: the shown tab loads and the app looks for an update.</summary>
    public Task StartAsync() => _start ??= Task.WhenAll(LoadTabAsync(SelectedTabIndex), appUpdateViewModel.CheckAsync());

    partial void OnSelectedTabIndexChanged(int value) => _ = LoadTabAsync(value);

    /// <summary>A tab's data loads the first time it is shown.</summary>
    public Task LoadTabAsync(int index) => index switch
    {
        0 => AnimeHomeViewModel.LoadAsync(),
        1 => ProfileViewModel.LoadAsync(),
        _ => MangaHomeViewModel.LoadAsync(),
    };
}
