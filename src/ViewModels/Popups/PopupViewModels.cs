/*
 * Bindable state for two popups: the repository address entered in the extensions popup and a
 * loading popup's text.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace Anikin.ViewModels.Popups;

public partial class ExtensionsPopupViewModel : ObservableObject
{
    [ObservableProperty]
    public partial string RepoUrl { get; set; }
}

public partial class LoadingPopupViewModel : ObservableObject
{
    [ObservableProperty]
    public partial string LoadingText { get; set; }
}
