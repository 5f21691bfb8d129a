/*
 * Builds a popup from its XAML layout and binds it to the loading view model it receives.
 */
using CommunityToolkit.Maui.Views;
using Anikin.ViewModels.Popups;

namespace Anikin.Views.Popups;

public partial class LoadingPopup : Popup
{
    public LoadingPopup(LoadingPopupViewModel viewModel)
    {
        InitializeComponent();
        // Bindings declared in the XAML resolve against this view model.
        BindingContext = viewModel;
    }
}
