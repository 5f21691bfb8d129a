/*
 * Hosts the extensions view model in a popup whose close result tells the caller whether Save
 * (true) or Cancel (false) was chosen.
 */
using Anikin.ViewModels.Popups;
using CommunityToolkit.Maui.Views;

namespace Anikin.Views.Popups;

public partial class ExtensionsPopup : Popup
{
    public ExtensionsPopup(ExtensionsPopupViewModel viewModel)
	{
        InitializeComponent();
        BindingContext = viewModel;
        // Fixed popup size: width 380, height 280.
        Size = new Size(380, 280);
    }

    private void CancelButton_Clicked(object sender, EventArgs e)
    {
        CloseAsync(false);
    }

    private void SaveButton_Clicked(object sender, EventArgs e)
    {
        CloseAsync(true);
    }
}
