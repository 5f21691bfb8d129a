namespace Anikin.Views.Templates;

/// <summary>An anime card of the home lists; its menu opens, copies or downloads the anime.</summary>
public partial class AnimeItemView : Border
{
    public AnimeItemView()
    {
        InitializeComponent();
    }
}
