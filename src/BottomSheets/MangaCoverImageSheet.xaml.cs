/*
 * Builds a bottom sheet whose main grid is inset from the screen edges and pushed below the status
 * bar.
 */
using Berry.Maui;

namespace Anikin.Views.BottomSheets;

public partial class MangaCoverImageSheet : BaseBottomSheetView
{
    public MangaCoverImageSheet()
    {
        InitializeComponent();

        // Dividing by display density turns the pixel height into layout units; for example, 72
        // pixels at density 3 gives 24.
        var statusBarHeight = ApplicationEx.GetStatusBarHeight() / DeviceDisplay.MainDisplayInfo.Density;
        var sideMargin = 5.0;
        var marginTop = 10.0;
        // A zero height leaves the top margin at 10, while a height of 24 makes it 34.
        if (statusBarHeight > 0)
        {
            marginTop += statusBarHeight;
        }

        MainGrid.Margin = new Thickness(
            sideMargin, marginTop, sideMargin, 0);
    }
}
