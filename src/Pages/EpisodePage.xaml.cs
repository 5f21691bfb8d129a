using Anikin.ViewModels;

namespace Anikin.Views;

/// <summary>An anime's page: its cover and its episodes.</summary>
public partial class EpisodePage : ContentPage
{
    public EpisodePage(EpisodeViewModel viewModel)
    {
        InitializeComponent();
        BindingContext = viewModel;
    }
}
