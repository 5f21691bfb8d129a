using Anikin.Views.Templates;

namespace Anikin.Views;

/// <summary>An anime's episodes: the provider match, the dub switch, the layouts and the ranges.</summary>
public partial class EpisodesTabView : ContentView
{
    EpisodesTabView @this;

    public EpisodesTabView()
    {
        InitializeComponent();
    }

    /// <summary>Creates one view of a template each time the template is used.</summary>
    abstract class TemplateFactory
    {
        internal object[] parentValues;
        internal EpisodesTabView root;

        internal abstract object LoadDataTemplate();
    }

    sealed class AnimeInfoTemplateFactory : TemplateFactory
    {
        internal override object LoadDataTemplate() => new AnimeInfoTemplateView();
    }

    sealed class EpisodeTemplateFactory : TemplateFactory
    {
        internal override object LoadDataTemplate() => new EpisodeTemplateView();
    }

    sealed class FullEpisodeTemplateFactory : TemplateFactory
    {
        internal override object LoadDataTemplate() => new FullEpisodeTemplateView();
    }

    sealed class SemiEpisodeTemplateFactory : TemplateFactory
    {
        internal override object LoadDataTemplate() => new SemiEpisodeTemplateView();
    }

    sealed class EpisodeRangeTemplateFactory : TemplateFactory
    {
        internal override object LoadDataTemplate() => new AnimeTypeRangeTemplateView();
    }
}
