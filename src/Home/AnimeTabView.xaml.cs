/*
 * Sets up the anime home tab: the constructor builds the card template, defers the range content
 * through DelayedContent and fills the carousel, while small factory methods return a new view
 * from each template on every call.
 */
using Anikin.Views.Templates;
using Berry.Maui.Controls;

namespace Anikin.Views.Home;

public partial class AnimeTabView : DelayedView
{
    /// <summary>
    /// Builds the card of each anime in the lists.
    /// </summary>
    DataTemplate MainTemplate { get; }

    public AnimeTabView()
    {
        // This must run first, because it creates the CarouselContent element that the constructor
        // fills at its end.
        InitializeComponent();

        MainTemplate = new DataTemplate(() => new AnimeItemView());

        DelayedContent = new DataTemplate(LoadRangeTemplate);

        CarouselContent.Content = CreateCarouselCollectionView("PopularMedias");
    }

    object CreateAnimeInfoDataTemplate() => MainTemplate.CreateContent();

    object CreateAnimeCarouselDataTemplate() => CarouselItemTemplate.CreateContent();

    object CreateRangeTemplate() => LoadRangeTemplate();
}
