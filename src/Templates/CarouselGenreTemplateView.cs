/*
 * A small rounded, translucent dark chip that shows the item it is bound to as white text.
 */
using Microsoft.Maui.Controls.Shapes;

namespace Anikin.Views.Templates;

/// <summary>A genre chip of the carousel cards.</summary>
public class CarouselGenreTemplateView : Border
{
    public CarouselGenreTemplateView()
    {
        Margin = new Thickness(3);
        Padding = new Thickness(8, 3);
        StrokeThickness = 0;
        StrokeShape = new RoundRectangle { CornerRadius = 10 };
        BackgroundColor = Color.FromArgb("#40000000");
        var label = new Label { FontSize = 11, TextColor = Colors.White };
        // The path "." binds to the binding context itself, such as one genre name from the card's
        // list.
        label.SetBinding(Label.TextProperty, ".");
        Content = label;
    }
}
