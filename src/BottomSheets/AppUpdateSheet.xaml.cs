/*
 * Sets up the app-update bottom sheet and pads its main grid so its top clears the status bar.
 */
using Anikin.ViewModels;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Layouts;

namespace Anikin.Views.BottomSheets;

public partial class AppUpdateSheet : BaseBottomSheetView
{
	public AppUpdateSheet()
	{
		InitializeComponent();

        // Dividing by display density rescales the status bar height; for example, 48 at density 2
        // gives 24, making the top margin 34.
        var statusBarHeight = Berry.Maui.ApplicationEx.GetStatusBarHeight() / Microsoft.Maui.Devices.DeviceDisplay.MainDisplayInfo.Density;

        double bottomMargin = 0;
        double topMargin = 10;

        if (statusBarHeight > 0)
            topMargin += statusBarHeight;

        MainGrid.Margin = new Thickness(5, topMargin, 5, bottomMargin);
    }
}
