/*
 * Border view that replays a grow-in animation each time its binding context changes.
 */
using Anikin.ViewModels;

using Jita.AniList.Models;


namespace Anikin.Views.Templates;

public partial class FullEpisodeTemplateView : Border
{
    public FullEpisodeTemplateView()
    {
        InitializeComponent();
    }

    protected override void OnBindingContextChanged()
    {
        base.OnBindingContextChanged();

        // Shrink to 40% first so ScaleTo grows it back to full size over 150 ms.
        Scale = .4;
        this.ScaleTo(1, 150);
    }
}
