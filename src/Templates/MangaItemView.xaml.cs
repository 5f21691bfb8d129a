namespace Anikin.Views.Templates;

/// <summary>A manga card of the home lists.</summary>
public partial class MangaItemView : Border
{
    public MangaItemView()
    {
        InitializeComponent();
    }
}
