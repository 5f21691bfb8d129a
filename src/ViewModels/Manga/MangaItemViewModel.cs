/*
 * Finds a manga's chapters. It picks the remembered manga provider or else the first installed
 * one, searches it for the media's preferred title, takes the best match and lists its chapters in
 * Entities. LoadAsync runs that search once, and choosing another provider in the source sheet
 * runs it again. The provider search sheet lets the user pick a different result, whose chapters
 * then replace the list.
 */
using System.Collections.ObjectModel;
using Anikin.Models;
using Anikin.Services;
using Anikin.Views;
using Anikin.Views.BottomSheets;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Jita.AniList.Models;
using Juro.Core.Models.Manga;
using Juro.Core.Providers;

namespace Anikin.ViewModels.Manga;

/// <summary>A manga's chapters, from the best match for its title at the selected manga provider.</summary>
public partial class MangaItemViewModel(Media media, ProviderService providerService, Settings settings) : ObservableObject
{
    /// <summary>
    /// The provider in use, chosen by each Load; null when none is installed.
    /// </summary>
    IMangaProvider _provider;
    ChangeMangaSourceSheet _sourceSheet;
    /// <summary>
    /// The running or finished load, shared by LoadAsync callers and replaced when the provider
    /// changes.
    /// </summary>
    Task _load;

    public Media Media { get; } = media;

    public ObservableCollection<IMangaChapter> Entities { get; } = new();

    [ObservableProperty]
    public partial List<Group<ProviderModel>> ProviderGroups { get; set; }

    [ObservableProperty]
    public partial string SearchingText { get; set; }

    [ObservableProperty]
    public partial bool IsBusy { get; set; }

    public Task LoadAsync() => _load ??= Load();

    async Task Load()
    {
        IsBusy = true;
        // Cleared before searching, so a new provider never shows the previous provider's
        // chapters, even when it finds nothing.
        Entities.Clear();
        try
        {
            var providers = await providerService.EnsureProvidersAsync(ProviderKind.Manga);
            // Example: with A and B installed and B's key remembered, B is used; with no
            // remembered match, A is used; with none installed, the result is null.
            _provider = providers.FirstOrDefault(p => p.Key == settings.LastMangaProviderKey) ?? providers.FirstOrDefault();
            // Built before the null check, so the source sheet always lists what is installed,
            // with the provider in use marked.
            ProviderGroups = [new("Installed", providers.Select(p => new ProviderModel { Key = p.Key, Name = p.Name, IsSelected = p == _provider }))];
            if (_provider is null)
            {
                SearchingText = "No manga provider is installed";
                return;
            }

            var title = Media.Title.PreferredTitle;
            SearchingText = $"Searching : {title}";
            var results = await _provider.SearchAsync(title);
            var match = ProviderService.BestMatch(results, r => r.Title, title);
            if (match is null)
                SearchingText = $"Nothing found for {title}";
            else
                await LoadChaptersAsync(match);
        }
        catch (Exception e)
        {
            await settings.ShowErrorAsync(e);
        }
        finally
        {
            IsBusy = false;
        }
    }

    async Task LoadChaptersAsync(IMangaResult manga)
    {
        SearchingText = $"Found : {manga.Title}";
        // Cleared here as well because a result picked in the provider search replaces the
        // chapters already shown.
        Entities.Clear();
        foreach (var chapter in await _provider.GetChaptersAsync(manga.Id))
            Entities.Add(chapter);
    }

    [RelayCommand]
    Task ItemClick(IMangaChapter chapter) => Launcher.OpenAsync(chapter.Url);

    /// <summary>Keeps the chosen provider, closes the sheet and loads the chapters from it.</summary>
    [RelayCommand]
    async Task SelectedProviderKeyChanged(string key)
    {
        if (key == _provider?.Key)
            return;
        // Saved before reloading, since Load picks its provider from this setting.
        settings.LastMangaProviderKey = key;
        if (_sourceSheet is not null)
            await _sourceSheet.DismissAsync();
        await (_load = Load());
    }

    [RelayCommand]
    Task ShowSourceSheet() => (_sourceSheet = new ChangeMangaSourceSheet { BindingContext = this }).ShowAsync();

    [RelayCommand]
    Task ShowCoverSheet() => new MangaCoverImageSheet { BindingContext = this }.ShowAsync();

    [RelayCommand]
    async Task ShowProviderSearch()
    {
        if (_provider is null)
            return;
        // Each query goes to the provider that is current when it runs; a picked result is handed
        // to LoadChaptersAsync.
        var viewModel = new ProviderSearchViewModel(
            async query => await _provider.SearchAsync(query),
            manga => LoadChaptersAsync((IMangaResult)manga))
        { Query = Media.Title.PreferredTitle };
        await new ProviderSearchSheet(viewModel, new DataTemplate(() => new ProviderMangaItemView())).ShowAsync();
        await viewModel.SearchCommand.ExecuteAsync(null);
    }
}
