/*
 * Border-based view whose constructor builds its content from the paired XAML markup.
 */
using Microsoft.Maui.Controls;

namespace Anikin.Views.Templates
{
    public partial class AnimeCarouselTemplateView : Border
    {
        public AnimeCarouselTemplateView()
        {
            InitializeComponent();
        }
    }
}
