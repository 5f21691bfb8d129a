/*
 * Supplies the carousel item template for AnimeTabView, whose factory builds an
 * AnimeCarouselTemplateView for each item.
 */
using Anikin.Views.Templates;
using Berry.Maui;
using Berry.Maui.Controls;
using CommunityToolkit.Maui.Markup;
using Microsoft.Maui.Controls;

namespace Anikin.Views.Home
{
    public partial class AnimeTabView : DelayedView
    {
        /// <summary>
        /// Each read of this property returns a new DataTemplate instance, not a cached one.
        /// </summary>
        private DataTemplate CarouselItemTemplate =>
            new DataTemplate(() => new AnimeCarouselTemplateView());
    }
}
