namespace Anikin.Views.Templates;

/// <summary>A provider's anime, as a search result of the episodes page.</summary>
public partial class AnimeInfoTemplateView : Border
{
    public AnimeInfoTemplateView()
    {
        InitializeComponent();
    }
}
