/*
 * Code-behind for a MAUI Border whose content comes from XAML.
 */
using Microsoft.Maui.Controls;

namespace Anikin.Views.Templates;

public partial class MangaCarouselTemplateView : Border
{
    public MangaCarouselTemplateView()
    {
        // Builds the elements declared in the paired XAML markup.
        InitializeComponent();
    }
}
