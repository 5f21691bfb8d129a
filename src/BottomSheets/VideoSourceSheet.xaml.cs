#nullable disable
using Anikin.ViewModels;
using Microsoft.Maui.Devices;
namespace Anikin.Views.BottomSheets;

public partial class VideoSourceSheet : BaseBottomSheetView
{
	public VideoSourceSheet()
	{
		InitializeComponent();

		// The display handler is attached only while the sheet is shown and detached on dismissal,
		// so a closed sheet stays off the shared display event.
		this.Shown += (_, _) => DeviceDisplay.Current.MainDisplayInfoChanged += OnMainDisplayInfoChanged;
		this.Dismissed += (_, _) =>
		{
			DeviceDisplay.Current.MainDisplayInfoChanged -= OnMainDisplayInfoChanged;
			if (this.BindingContext is VideoSourceViewModel viewModel)
				viewModel.Cancel();
		};
	}

	private void OnMainDisplayInfoChanged(object sender, DisplayInfoChangedEventArgs e)
	{
		// Landscape selects the second detent, so Detents needs at least two entries; a portrait
		// change leaves the current detent unchanged.
		if (e.DisplayInfo.Orientation == DisplayOrientation.Landscape)
			SelectedDetent = Detents[1];
	}
}
