/*
 * While shown, this sheet watches the main display and moves to its last detent whenever the
 * device turns to landscape.
 */
using System.Diagnostics.CodeAnalysis;
using Microsoft.Maui.Devices;
using Anikin.Models;
using Anikin.ViewModels.Manga;

namespace Anikin.Views.BottomSheets;

public partial class ChangeMangaSourceSheet : BaseBottomSheetView
{
    public ChangeMangaSourceSheet()
    {
        InitializeComponent();

        Shown += delegate
        {
            DeviceDisplay.Current.MainDisplayInfoChanged += OnMainDisplayInfoChanged;
        };

        // Unsubscribing on dismissal stops the app-wide display event from keeping this closed
        // sheet alive.
        Dismissed += delegate
        {
            DeviceDisplay.Current.MainDisplayInfoChanged -= OnMainDisplayInfoChanged;
        };
    }

    private void OnMainDisplayInfoChanged(object? sender, DisplayInfoChangedEventArgs e)
    {
        // Turning back to portrait leaves the current detent unchanged.
        if (e.DisplayInfo.Orientation == DisplayOrientation.Landscape)
            SelectedDetent = Detents[^1];
    }
}
