/*
 * Binds the home page to its view model and keeps its content above the system navigation bar,
 * recomputing the bottom margin whenever the page resizes.
 */
using Anikin.ViewModels.Home;

namespace Anikin.Views;

public partial class HomeView : ContentPage
{
	public HomeView(HomeViewModel viewModel)
	{
		InitializeComponent();
		BindingContext = viewModel;

		SetMargins();
		SizeChanged += (_, _) => SetMargins();
	}

	void SetMargins()
	{
		// Dividing pixels by density gives device-independent units: 96 px at density 3 becomes
		// 32, so the bottom margin is 42.
		int nav = (int)(Berry.Maui.ApplicationEx.GetNavigationBarHeight() / DeviceDisplay.MainDisplayInfo.Density);
		if (nav == 0)
			nav = 10;

		if (nav > 0)
			ViewContent.Margin = new Thickness(0, 0, 0, nav + 10);
	}
}
