namespace Anikin.Views.Templates;

/// <summary>A range chip: a media format on the home tabs, a run of episodes on the episodes page.</summary>
public partial class AnimeTypeRangeTemplateView : Border
{
    public AnimeTypeRangeTemplateView()
    {
        InitializeComponent();
    }
}
