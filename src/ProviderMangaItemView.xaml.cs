/*
 * Bordered item view that animates growing into place whenever its binding context changes.
 */
using Juro.Core.Models.Manga;
using MaterialDesign;

namespace Anikin.Views;

public partial class ProviderMangaItemView : Border
{
    public ProviderMangaItemView()
    {
        InitializeComponent();
    }

    protected override void OnBindingContextChanged()
    {
        base.OnBindingContextChanged();
        // Resetting to 40% size first makes each rebind replay the 150 ms grow to full size.
        Scale = .4;
        this.ScaleTo(1, 150);
    }
}
