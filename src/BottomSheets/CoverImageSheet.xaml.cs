/*
 * Sets up a bottom sheet whose main grid gets a top margin that clears the status bar.
 */
using Berry.Maui;
using Microsoft.Maui.Devices;

namespace Anikin.Views.BottomSheets;
public partial class CoverImageSheet : BaseBottomSheetView
{
    public CoverImageSheet()
	{
		InitializeComponent();

		// Dividing by display density scales the raw height; for example, 72 at density 3 gives
		// 24, so the top margin becomes 34.
		var statusBarHeight = ApplicationEx.GetStatusBarHeight() / DeviceDisplay.MainDisplayInfo.Density;
		var bottomOffset = 0;
		var topOffset = 10d;

		if (statusBarHeight > 0)
			topOffset += statusBarHeight;

		MainGrid.Margin = new(5, topOffset, 5, bottomOffset);
	}
}
