namespace Anikin.Views.BottomSheets;

/// <summary>Base of the app's bottom sheets.</summary>
public class BaseBottomSheetView : Berry.Maui.Controls.BottomSheet { }
