/*
 * Shared logic for the anime and manga home tabs. It asks AniList for the popular and recently
 * updated titles of one media type, and for the popular titles of the selected format chip. The
 * first LoadAsync runs Refresh and caches its task. Later refreshes come from the Refresh command
 * or from a change to the subclass's non-Japanese setting, once the tab has loaded. Every query
 * goes through Filter, which keeps only Japanese titles unless that setting is on.
 */
using System.Collections.ObjectModel;
using Anikin.Models;
using Anikin.Views;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Jita.AniList;
using Jita.AniList.Enums;
using Jita.AniList.Models;

namespace Anikin.ViewModels.Home;

/// <summary>What the anime and manga tabs share: the lists of one media type from AniList.</summary>
public abstract partial class HomeTabViewModel : ObservableObject
{
    readonly MediaType _type;
    /// <summary>
    /// Set once the tab has loaded or a refresh has begun. The settings handler checks it so that
    /// tabs not yet shown do not load.
    /// </summary>
    Task _load;

    protected HomeTabViewModel(AniClient client, Settings settings, MediaType type, params (MediaFormat, string)[] ranges)
    {
        Client = client;
        Settings = settings;
        _type = type;
        // Chips keep the order the subclass gives; the first one is used when none is selected.
        Ranges = ranges.Select(r => new TypeRange { Format = r.Item1, Name = r.Item2 }).ToList();
        // This handler is never removed. It lives as long as the settings object does.
        settings.PropertyChanged += (_, e) =>
        {
            if (_load is not null && e.PropertyName == NonJapaneseSettingName)
                RefreshCommand.Execute(null);
        };
    }

    public AniClient Client { get; }
    public Settings Settings { get; }

    protected abstract string NonJapaneseSettingName { get; }
    protected abstract bool ShowNonJapanese { get; }

    public ObservableCollection<Media> PopularMedias { get; } = new();
    public ObservableCollection<Media> LastUpdatedMedias { get; } = new();
    public List<TypeRange> Ranges { get; }

    [ObservableProperty]
    public partial TypeRange SelectedRange { get; set; }

    [ObservableProperty]
    public partial bool IsBusy { get; set; }

    [ObservableProperty]
    public partial bool IsRefreshing { get; set; }

    /// <summary>Loads the lists the first time the tab is shown.</summary>
    public Task LoadAsync() => _load ??= Refresh();

    /// <summary>
    /// CountryOfOrigin "JP" is set only when the subclass's ShowNonJapanese is false.
    /// </summary>
    SearchMediaFilter Filter(MediaSort sort, MediaFormat? format = null, string query = null) => new()
    {
        Type = _type,
        Sort = sort,
        Format = format,
        Query = query,
        CountryOfOrigin = ShowNonJapanese ? null : "JP",
    };

    [RelayCommand]
    async Task Refresh()
    {
        // Marks the tab as loaded even when the command runs before LoadAsync. Setting changes
        // then refresh it, and a later LoadAsync does nothing.
        _load ??= Task.CompletedTask;
        IsBusy = true;
        try
        {
            // The requests run one after another. If one fails, the rest are skipped and the error
            // is shown.
            Fill(PopularMedias, (await Client.SearchMediaAsync(Filter(MediaSort.Popularity))).Data);
            Fill(LastUpdatedMedias, (await Client.SearchMediaAsync(Filter(MediaSort.UpdatedAt))).Data);
            // Reloads the chip picked last, or the first chip on the first load.
            await RangeSelected(SelectedRange ?? Ranges[0]);
        }
        catch (Exception e)
        {
            await Settings.ShowErrorAsync(e);
        }
        finally
        {
            IsBusy = false;
            // Both flags clear on success and on failure.
            IsRefreshing = false;
        }
    }

    [RelayCommand]
    async Task RangeSelected(TypeRange range)
    {
        SelectedRange = range;
        // Exactly one chip ends up selected, compared by reference.
        Ranges.ForEach(r => r.IsSelected = r == range);
        // Each chip has its own loading flag, so only this chip shows as loading.
        range.IsLoading = true;
        try
        {
            // The chip's list is replaced by the popular titles of its format.
            Fill(range.Medias, (await Client.SearchMediaAsync(Filter(MediaSort.Popularity, range.Format))).Data);
        }
        catch (Exception e)
        {
            await Settings.ShowErrorAsync(e);
        }
        finally
        {
            range.IsLoading = false;
        }
    }

    /// <summary>Titles of this tab's type that match the query.</summary>
    public async Task<Media[]> SearchAsync(string query) =>
        (await Client.SearchMediaAsync(Filter(MediaSort.Popularity, query: query))).Data;

    [RelayCommand]
    Task GoToSearch() => App.CurrentPage.Navigation.PushAsync(new SearchView(new SearchViewModel(this)));

    [RelayCommand]
    protected abstract Task ItemSelected(Media media);

    static void Fill<T>(ObservableCollection<T> list, IEnumerable<T> items)
    {
        // Clears the list and adds the items one by one, raising a change notice for each.
        list.Clear();
        foreach (var item in items)
            list.Add(item);
    }
}
