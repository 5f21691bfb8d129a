namespace Anikin.Views.Templates;

/// <summary>An episode in the semi layout: its image, number and name.</summary>
public partial class SemiEpisodeTemplateView : Border
{
    public SemiEpisodeTemplateView()
    {
        InitializeComponent();
    }
}
