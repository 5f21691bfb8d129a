using Anikin.ViewModels;

namespace Anikin.Views.BottomSheets;

/// <summary>Searches a provider for another title; <paramref name="itemTemplate"/> shows a result.</summary>
public partial class ProviderSearchSheet : BaseBottomSheetView
{
    public ProviderSearchSheet(ProviderSearchViewModel viewModel, DataTemplate itemTemplate)
    {
        InitializeComponent();
        ResultsView.ItemTemplate = itemTemplate;
        BindingContext = viewModel;
        viewModel.Sheet = this;
    }
}
