/*
 * A Border built from compiled XAML that replays a short grow animation whenever its bound data
 * changes.
 */
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Controls.Xaml;

namespace Anikin.Views.Templates.Manga;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class FullItemTemplateView : Border
{
    public FullItemTemplateView()
    {
        InitializeComponent();
    }

    protected override void OnBindingContextChanged()
    {
        base.OnBindingContextChanged();

        // Starting at 40% size lets ScaleTo grow it back to full size over 150 ms.
        Scale = .4;
        this.ScaleTo(1, 150);
    }
}
