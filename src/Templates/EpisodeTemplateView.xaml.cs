namespace Anikin.Views.Templates;

/// <summary>An episode in the compact layout: its number.</summary>
public partial class EpisodeTemplateView : Border
{
    public EpisodeTemplateView()
    {
        InitializeComponent();
    }
}
