using Anikin.Common;
using Anikin.Converters;
using Anikin.Core;
using Anikin.Resources.Icons;
using Anikin.Styles;
using Anikin.Views.Templates;
using Berry.Maui.Controls;
using Berry.Maui.Converters;
using Berry.Maui.Views;
using CommunityToolkit.Maui.Markup;
using CommunityToolkit.Maui.Views;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Layouts;
using Octokit;
using static Anikin.Converters.AnimeConverters;

namespace Anikin.Views.Home;

public partial class AnimeTabView : DelayedView
{
    public AnimeTabView()
    {
        // A DataTemplate keeps the anime list from being built at construction; it is created only
        // when the tab is shown.
        DelayedContent = new DataTemplate(LoadDataTemplate);
    }
    
    /// <summary>
    /// Each call returns a new view, so nothing is reused between loads.
    /// </summary>
    object LoadDataTemplate() => new AnimeTypeRangeTemplateView();
}
