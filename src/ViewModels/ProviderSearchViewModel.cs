using System.Collections.ObjectModel;
using Anikin.Views.BottomSheets;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace Anikin.ViewModels;

/// <summary>The "wrong title" search of a provider; choosing a result hands it on and closes the sheet.</summary>
public partial class ProviderSearchViewModel(Func<string, Task<IEnumerable<object>>> search, Func<object, Task> selected)
    : ObservableObject
{
    public ObservableCollection<object> Results { get; } = new();

    public ProviderSearchSheet Sheet { get; set; }

    [ObservableProperty]
    public partial string Query { get; set; }

    [RelayCommand]
    async Task Search()
    {
        Results.Clear();
        foreach (var result in await search(Query))
            Results.Add(result);
    }

    [RelayCommand]
    async Task ItemSelected(object item)
    {
        await Sheet.DismissAsync();
        await selected(item);
    }
}
