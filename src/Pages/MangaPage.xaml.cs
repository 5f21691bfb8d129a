using Anikin.ViewModels.Manga;

namespace Anikin.Views;

/// <summary>A manga's page: its cover, its source and its chapters.</summary>
public partial class MangaPage : ContentPage
{
    public MangaPage(MangaItemViewModel viewModel)
    {
        InitializeComponent();
        BindingContext = viewModel;
    }
}
