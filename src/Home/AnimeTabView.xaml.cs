using Woka.VectorIcons;

namespace Anikin.Views.Home;

public partial class AnimeTabView : DelayedView
{
    public AnimeTabView()
    {
        // The factory runs for each materialized item, giving every item its own card.
        MainTemplate = new DataTemplate(() =>
        {
            var card = new AnimeItemView();
            return card;
        });
    }
}
