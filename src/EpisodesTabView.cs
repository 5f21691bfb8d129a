/*
 * Builds the episodes tab's view tree in code. It registers converters, templates and selectors as
 * resources, then stacks a title label, sub/dub switch, layout buttons, busy indicator, range list
 * and two episode lists. DataTriggers on GridLayoutMode pick the list: Full shows the
 * CollectionView, while Semi and Compact swap the FlexLayout's template selector.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Anikin.Converters;
using Anikin.ViewModels.Components;
using Berry.Maui.Behaviors;
using CommunityToolkit.Maui.Converters;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Controls.Xaml.Internals;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Layouts;

namespace Anikin.Views {
    public partial class EpisodesTabView : ContentView {

        [MemberNotNull(nameof(@this))]
        private void InitializeComponent() {
            var nameScope = NameScope.GetNameScope(this) ?? new NameScope();
            NameScope.SetNameScope(this, nameScope);
            nameScope.RegisterName("this", this);
            if (StyleId is null) StyleId = "this";
            @this = this;

            var resources = new ResourceDictionary();
            Resources = resources;
            var invertedBoolConverter = new InvertedBoolConverter();
            resources.Add("InvertedBoolConverter", invertedBoolConverter);
            var isListNotNullOrEmptyConverter = new IsListNotNullOrEmptyConverter();
            resources.Add("IsListNotNullOrEmptyConverter", isListNotNullOrEmptyConverter);
            resources.Add("RatingConverter", new RatingConverter());

            var animeInfoDataTemplate = new DataTemplate();
            var animeInfoFactory = new AnimeInfoTemplateFactory();
            animeInfoFactory.parentValues = new object[] { animeInfoDataTemplate, resources, this };
            animeInfoFactory.root = this;
            animeInfoDataTemplate.LoadTemplate = animeInfoFactory.LoadDataTemplate;
            resources.Add("AnimeInfoDataTemplate", animeInfoDataTemplate);

            var episodeTemplate = new DataTemplate();
            var episodeFactory = new EpisodeTemplateFactory();
            episodeFactory.parentValues = new object[] { episodeTemplate, resources, this };
            episodeFactory.root = this;
            episodeTemplate.LoadTemplate = episodeFactory.LoadDataTemplate;
            resources.Add("EpisodeTemplate", episodeTemplate);

            var fullEpisodeTemplate = new DataTemplate();
            var fullEpisodeFactory = new FullEpisodeTemplateFactory();
            fullEpisodeFactory.parentValues = new object[] { fullEpisodeTemplate, resources, this };
            fullEpisodeFactory.root = this;
            fullEpisodeTemplate.LoadTemplate = fullEpisodeFactory.LoadDataTemplate;
            resources.Add("FullEpisodeTemplate", fullEpisodeTemplate);

            var semiEpisodeTemplate = new DataTemplate();
            var semiEpisodeFactory = new SemiEpisodeTemplateFactory();
            semiEpisodeFactory.parentValues = new object[] { semiEpisodeTemplate, resources, this };
            semiEpisodeFactory.root = this;
            semiEpisodeTemplate.LoadTemplate = semiEpisodeFactory.LoadDataTemplate;
            resources.Add("SemiEpisodeTemplate", semiEpisodeTemplate);

            var episodeRangeTemplate = new DataTemplate();
            var episodeRangeFactory = new EpisodeRangeTemplateFactory();
            episodeRangeFactory.parentValues = new object[] { episodeRangeTemplate, resources, this };
            episodeRangeFactory.root = this;
            episodeRangeTemplate.LoadTemplate = episodeRangeFactory.LoadDataTemplate;
            resources.Add("EpisodeRangeTemplate", episodeRangeTemplate);

            var mainDataTemplateSelector = new MainDataTemplateSelector { DataTemplate = animeInfoDataTemplate };
            resources.Add("MainDataTemplateSelector", mainDataTemplateSelector);
            var fullEpisodeTemplateSelector = new MainDataTemplateSelector { DataTemplate = fullEpisodeTemplate };
            resources.Add("FullEpisodeTemplateSelector", fullEpisodeTemplateSelector);
            var semiEpisodeTemplateSelector = new MainDataTemplateSelector { DataTemplate = semiEpisodeTemplate };
            resources.Add("SemiEpisodeTemplateSelector", semiEpisodeTemplateSelector);
            var episodeTemplateSelector = new MainDataTemplateSelector { DataTemplate = episodeTemplate };
            resources.Add("EpisodeTemplateSelector", episodeTemplateSelector);
            var episodeRangeTemplateSelector = new MainDataTemplateSelector { DataTemplate = episodeRangeTemplate };
            resources.Add("EpisodeRangeTemplateSelector", episodeRangeTemplateSelector);

            var stack = new VerticalStackLayout();

            // Title being searched for
            var searchingGrid = new Grid {
                Margin = new Thickness(20, 0, 10, 0),
                ColumnDefinitions = new ColumnDefinitionCollection(new ColumnDefinition(GridLength.Star), new ColumnDefinition(GridLength.Auto))
            };
            var searchingLabel = new Label {
                Padding = new Thickness(0, 5),
                FontAttributes = FontAttributes.Bold,
                FontFamily = "SoraBold",
                FontSize = 16,
                HorizontalTextAlignment = TextAlignment.Center
            };
            Grid.SetColumn(searchingLabel, 0);
            searchingLabel.SetBinding(Label.TextProperty, new Binding("SearchingText"));
            searchingGrid.Children.Add(searchingLabel);
            stack.Children.Add(searchingGrid);

            // Sub/dub switch and wrong title link
            var optionsGrid = new Grid {
                Margin = new Thickness(20, 0, 10, 0),
                ColumnDefinitions = new ColumnDefinitionCollection(new ColumnDefinition(GridLength.Auto), new ColumnDefinition(GridLength.Star))
            };
            var dubStack = new HorizontalStackLayout { Spacing = 10 };
            Grid.SetColumn(dubStack, 0);
            var dubSwitch = new Switch { VerticalOptions = LayoutOptions.Center };
            dubSwitch.SetBinding(Switch.IsToggledProperty, new Binding("IsDubSelected"));
            dubStack.Children.Add(dubSwitch);
            var dubLabel = new Label {
                FontAttributes = FontAttributes.Bold,
                FontFamily = "SoraBold",
                FontSize = 16,
                Text = "Subbed",
                VerticalOptions = LayoutOptions.Center
            };
            var dubTrigger = new DataTrigger(typeof(Label)) { Binding = new Binding("IsDubSelected"), Value = "True" };
            dubTrigger.Setters.Add(new Setter { Property = Label.TextProperty, Value = "Dubbed" });
            dubLabel.Triggers.Add(dubTrigger);
            dubStack.Children.Add(dubLabel);
            optionsGrid.Children.Add(dubStack);

            var wrongTitleBorder = new Border {
                HorizontalOptions = LayoutOptions.End,
                StrokeThickness = 0,
                VerticalOptions = LayoutOptions.Center,
                StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(10) }
            };
            Grid.SetColumn(wrongTitleBorder, 1);
            var wrongTitleGrid = new Grid { Padding = new Thickness(12, 7) };
            var touchBehavior = new TouchBehavior();
            touchBehavior.SetBinding(TouchBehavior.CommandProperty, new Binding("BindingContext.ShowProviderSearchCommand", source: this));
            touchBehavior.NativeAnimation = true;
            wrongTitleGrid.Behaviors.Add(touchBehavior);
            var wrongTitleLabel = new Label {
                FontAttributes = FontAttributes.Bold,
                FontFamily = "SoraBold",
                FontSize = 16,
                Text = "Wrong Title?",
                TextColor = Color.FromRgb(149, 117, 255),
                TextDecorations = TextDecorations.Underline
            };
            wrongTitleGrid.Children.Add(wrongTitleLabel);
            wrongTitleBorder.Content = wrongTitleGrid;
            optionsGrid.Children.Add(wrongTitleBorder);
            stack.Children.Add(optionsGrid);

            // Episodes header with layout mode buttons
            var headerGrid = new Grid {
                Margin = new Thickness(10, 2),
                ColumnDefinitions = new ColumnDefinitionCollection(
                    new ColumnDefinition(GridLength.Star),
                    new ColumnDefinition(GridLength.Auto),
                    new ColumnDefinition(GridLength.Auto),
                    new ColumnDefinition(GridLength.Auto))
            };
            var episodesLabel = new Label {
                Margin = new Thickness(10, 0),
                FontAttributes = FontAttributes.Bold,
                FontSize = 18,
                HorizontalTextAlignment = TextAlignment.Start,
                Text = "Episodes",
                VerticalOptions = LayoutOptions.Center
            };
            headerGrid.Children.Add(episodesLabel);

            Button CreateLayoutButton(int column, GridLayoutMode mode, string glyph) {
                var button = new Button {
                    Margin = new Thickness(0),
                    Padding = new Thickness(0),
                    BackgroundColor = Colors.Transparent
                };
                Grid.SetColumn(button, column);
                button.SetBinding(Button.CommandProperty, new Binding("ChangeGridModeCommand"));
                button.CommandParameter = mode;
                button.FontFamily = "Material";
                button.FontSize = 25;
                button.Text = glyph;
                button.SetBinding(Button.TextColorProperty, ThemeBinding(button, Button.TextColorProperty, "Gray500", "Gray800"));
                var selectedTrigger = new DataTrigger(typeof(Button)) { Binding = new Binding("GridLayoutMode"), Value = mode };
                var selectedSetter = new Setter { Property = Button.TextColorProperty };
                selectedSetter.Value = ThemeBinding(selectedSetter, null, "Primary", "White");
                selectedTrigger.Setters.Add(selectedSetter);
                button.Triggers.Add(selectedTrigger);
                return button;
            }

            headerGrid.Children.Add(CreateLayoutButton(1, GridLayoutMode.Full, "\uE8EF"));
            headerGrid.Children.Add(CreateLayoutButton(2, GridLayoutMode.Semi, "\uE9B0"));
            headerGrid.Children.Add(CreateLayoutButton(3, GridLayoutMode.Compact, "\uE3EC"));
            stack.Children.Add(headerGrid);

            // Loading indicator
            var busyGrid = new Grid { HorizontalOptions = LayoutOptions.CenterAndExpand };
            busyGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsBusy"));
            busyGrid.VerticalOptions = LayoutOptions.CenterAndExpand;
            var activityIndicator = new ActivityIndicator {
                Margin = new Thickness(0, 30, 0, 60),
                HeightRequest = 52,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                IsRunning = true,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                WidthRequest = 52
            };
            busyGrid.Children.Add(activityIndicator);
            stack.Children.Add(busyGrid);

            // Episode ranges
            var rangesView = new CollectionView { HorizontalOptions = LayoutOptions.Center };
            rangesView.SetBinding(VisualElement.IsVisibleProperty, new Binding("Ranges", converter: isListNotNullOrEmptyConverter));
            rangesView.ItemTemplate = episodeRangeTemplateSelector;
            rangesView.SetBinding(ItemsView.ItemsSourceProperty, new Binding("Ranges"));
            rangesView.RemainingItemsThreshold = 1;
            rangesView.ItemsLayout = new LinearItemsLayout(ItemsLayoutOrientation.Horizontal);
            var emptyGrid = new Grid {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                IsVisible = false,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            var emptyTrigger = new DataTrigger(typeof(Grid)) { Binding = new Binding("IsBusy"), Value = "False" };
            emptyTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = true });
            emptyGrid.Triggers.Add(emptyTrigger);
            var emptyLabel = new Label {
                FontSize = 16,
                HorizontalOptions = LayoutOptions.Center,
                Text = "Empty",
                VerticalOptions = LayoutOptions.Center
            };
            emptyGrid.Children.Add(emptyLabel);
            rangesView.EmptyView = emptyGrid;
            stack.Children.Add(rangesView);

            // Semi and compact episode layouts
            var episodesFlex = new FlexLayout { Margin = new Thickness(0, 10) };
            episodesFlex.SetBinding(BindableLayout.ItemsSourceProperty, new Binding("Entities"));
            episodesFlex.HorizontalOptions = LayoutOptions.Center;
            episodesFlex.JustifyContent = FlexJustify.Center;
            episodesFlex.Wrap = FlexWrap.Wrap;
            var fullHiddenTrigger = new DataTrigger(typeof(FlexLayout)) { Binding = new Binding("GridLayoutMode"), Value = GridLayoutMode.Full };
            fullHiddenTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = false });
            episodesFlex.Triggers.Add(fullHiddenTrigger);
            var semiTrigger = new DataTrigger(typeof(FlexLayout)) { Binding = new Binding("GridLayoutMode"), Value = GridLayoutMode.Semi };
            semiTrigger.Setters.Add(new Setter { Property = BindableLayout.ItemTemplateSelectorProperty, Value = semiEpisodeTemplateSelector });
            episodesFlex.Triggers.Add(semiTrigger);
            var compactTrigger = new DataTrigger(typeof(FlexLayout)) { Binding = new Binding("GridLayoutMode"), Value = GridLayoutMode.Compact };
            compactTrigger.Setters.Add(new Setter { Property = BindableLayout.ItemTemplateSelectorProperty, Value = episodeTemplateSelector });
            episodesFlex.Triggers.Add(compactTrigger);
            stack.Children.Add(episodesFlex);

            // Full episode layout
            var fullEpisodesView = new CollectionView {
                HorizontalOptions = LayoutOptions.Center,
                IsVisible = false,
                ItemTemplate = fullEpisodeTemplateSelector
            };
            var fullTrigger = new DataTrigger(typeof(CollectionView)) { Binding = new Binding("GridLayoutMode"), Value = GridLayoutMode.Full };
            fullTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = true });
            fullTrigger.Setters.Add(new Setter { Property = ItemsView.ItemsSourceProperty, Value = new Binding("Entities") });
            fullEpisodesView.Triggers.Add(fullTrigger);
            fullEpisodesView.ItemsLayout = new LinearItemsLayout(ItemsLayoutOrientation.Vertical);
            stack.Children.Add(fullEpisodesView);

            Content = stack;
        }

        private static BindingBase ThemeBinding(object target, object targetProperty, string lightKey, string darkKey) {
            var serviceProvider = new XamlServiceProvider();
            // AppThemeBindingExtension reads the target object and property from this provider
            // during ProvideValue.
            serviceProvider.Add(typeof(IProvideValueTarget), new SimpleValueTargetProvider(new[] { target }, targetProperty, Array.Empty<INameScope>(), false));
            var extension = new AppThemeBindingExtension { Light = FindAppResource(lightKey), Dark = FindAppResource(darkKey) };
            return ((IMarkupExtension<BindingBase>)extension).ProvideValue(serviceProvider);
        }

        /// <summary>
        /// Yields null when there is no current Application or the key is absent, leaving that
        /// theme's color unset.
        /// </summary>
        private static object FindAppResource(string key) =>
            Application.Current != null && Application.Current.Resources.TryGetValue(key, out var value) ? value : null;
    }
}
