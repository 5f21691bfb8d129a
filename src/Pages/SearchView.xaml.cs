using Anikin.ViewModels;
using Anikin.ViewModels.Home;
using Anikin.Views.Templates;

namespace Anikin.Views;

/// <summary>Searches the titles of the tab it was opened from; results show as on that tab.</summary>
public partial class SearchView : ContentPage
{
    public SearchView(SearchViewModel viewModel)
    {
        InitializeComponent();
        ResultsView.ItemTemplate = viewModel.HomeTab is AnimeHomeViewModel
            ? new DataTemplate(() => new AnimeItemView())
            : new DataTemplate(() => new MangaItemView());
        BindingContext = viewModel;
    }
}
