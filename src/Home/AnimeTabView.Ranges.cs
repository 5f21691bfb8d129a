/*
 * Adds to AnimeTabView a factory method that produces range template views.
 */
using Anikin.Converters;
using Anikin.Views.Templates;
using Berry.Maui.Controls;
using CommunityToolkit.Maui.Markup;
using CommunityToolkit.Maui.Views;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Layouts;

namespace Anikin.Views.Home;

public partial class AnimeTabView : DelayedView
{
    /// <summary>
    /// Builds a new instance on every call, returned as object.
    /// </summary>
    object LoadRangeTemplate() => new AnimeTypeRangeTemplateView();
}
