/*
 * Builds the home tab's layout in code: a pull-to-refresh scroll view wrapping a grid with a
 * carousel slot, a navigation bar and stacked horizontal lists. Each list binds to the view's
 * BindingContext. The list of ranges drives a lower list that shows the selected range's medias,
 * with a spinner over it while that range loads. Templates and converters are stored in Resources,
 * so CreateCarouselCollectionView works only once InitializeComponent has run.
 */
using Berry.Maui.Controls;
using CommunityToolkit.Maui.Behaviors;
using CommunityToolkit.Maui.Converters;
using CommunityToolkit.Maui.Extensions;
using CommunityToolkit.Maui.Markup;
using CommunityToolkit.Maui.Views;

namespace Anikin.Views.Home;

public partial class AnimeTabView : DelayedView
{
    /// <summary>
    /// Row 0 holds both CarouselContent and NavGrid, so the nav bar is drawn over the carousel; row
    /// 1 holds the sections.
    /// </summary>
    private Grid MainGrid;
    /// <summary>
    /// Starts empty; the shown code never sets its content.
    /// </summary>
    private ContentView CarouselContent;
    /// <summary>
    /// Holds the logo and the search icon, whose touch behavior runs GoToSearchCommand through this
    /// view's BindingContext.
    /// </summary>
    private Grid NavGrid;

    /// <summary>
    /// Assigns Resources first, then builds the tree, then registers names once MainGrid exists.
    /// </summary>
    private void InitializeComponent()
    {
        var invertedBoolConverter = new InvertedBoolConverter();
        var isListNotNullOrEmptyConverter = new IsListNotNullOrEmptyConverter();
        var animeInfoDataTemplate = new DataTemplate(CreateAnimeInfoDataTemplate);
        var animeCarouselDataTemplate = new DataTemplate(CreateAnimeCarouselDataTemplate);
        var rangeTemplate = new DataTemplate(CreateRangeTemplate);
        var mainDataTemplateSelector = new MainDataTemplateSelector { DataTemplate = animeInfoDataTemplate };
        var animeCarouselDataTemplateSelector = new MainDataTemplateSelector { DataTemplate = animeCarouselDataTemplate };
        var rangeTemplateSelector = new MainDataTemplateSelector { DataTemplate = rangeTemplate };

        Resources = new ResourceDictionary
        {
            { "InvertedBoolConverter", invertedBoolConverter },
            { "IsListNotNullOrEmptyConverter", isListNotNullOrEmptyConverter },
            { "AnimeInfoDataTemplate", animeInfoDataTemplate },
            { "AnimeCarouselDataTemplate", animeCarouselDataTemplate },
            { "RangeTemplate", rangeTemplate },
            { "MainDataTemplateSelector", mainDataTemplateSelector },
            { "AnimeCarouselDataTemplateSelector", animeCarouselDataTemplateSelector },
            { "RangeTemplateSelector", rangeTemplateSelector },
        };

        Grid CreateEmptyView(string loadingPath) => new Grid
        {
            HorizontalOptions = LayoutOptions.FillAndExpand,
            IsVisible = false,
            VerticalOptions = LayoutOptions.FillAndExpand,
            Children =
            {
                new Label
                {
                    FontSize = 16,
                    HorizontalOptions = LayoutOptions.Center,
                    Text = "Empty",
                    VerticalOptions = LayoutOptions.Center
                }
            },
            Triggers = {
                new DataTrigger(typeof(Grid))
                {
                    Binding = new Binding(loadingPath),
                    Value = "False",
                    Setters =
                    {
                        new Setter { Property = VisualElement.IsVisibleProperty, Value = true }
                    }
                }
            },
        };

        Grid CreateSectionHeader(string firstWord, string secondWord, Thickness margin) => new Grid
        {
            Margin = margin,
            ColumnDefinitions =
            {
                new ColumnDefinition(GridLength.Auto),
                new ColumnDefinition(GridLength.Star)
            },
            Children =
            {
                new Label
                {
                    FormattedText = new FormattedString
                    {
                        Spans =
                        {
                            new Span
                            {
                                FontAttributes = FontAttributes.Bold,
                                FontSize = Device.GetNamedSize(NamedSize.Body, typeof(Span)),
                                Text = firstWord
                            },
                            new Span
                            {
                                FontSize = Device.GetNamedSize(NamedSize.Body, typeof(Span)),
                                Text = secondWord
                            }
                        }
                    }
                }.Column(0),
                new Label
                {
                    FontAttributes = FontAttributes.Bold,
                    FontSize = 11,
                    HorizontalOptions = LayoutOptions.End,
                    Text = "See all >"
                }.Column(1)
            }
        }.Row(0);

        var searchLabel = new Label
        {
            FontFamily = "Material",
            FontSize = 28,
            HorizontalOptions = LayoutOptions.End,
            Opacity = 0.9,
            Text = "\uE8B6",
            VerticalOptions = LayoutOptions.Start
        }
        .Invoke(label => label.SetAppThemeColor(
            Label.TextColorProperty,
            (Color)Application.Current!.Resources["Gray400"],
            (Color)Application.Current!.Resources["White"]
        ));

        CarouselContent = new ContentView { StyleId = "CarouselContent" };

        NavGrid = new Grid
        {
            StyleId = "NavGrid",
            Children =
            {
                new ImageButton
                {
                    HeightRequest = 35,
                    HorizontalOptions = LayoutOptions.Start,
                    Source = ImageSource.FromFile("logo.svg"),
                    VerticalOptions = LayoutOptions.Start,
                    WidthRequest = 35,
                    Behaviors =
                    {
                        new IconTintColorBehavior { TintColor = new Color(1f, 1f, 1f, 0.6627451f) }
                    }
                },
                new Grid
                {
                    HorizontalOptions = LayoutOptions.End,
                    VerticalOptions = LayoutOptions.Start,
                    Behaviors =
                    {
                        new Berry.Maui.Behaviors.TouchBehavior()
                            .Invoke(touch => touch.SetBinding(
                                Berry.Maui.Behaviors.TouchBehavior.CommandProperty,
                                new Binding("BindingContext.GoToSearchCommand", source: this)))
                            .Invoke(touch => touch.SetValue(
                                Berry.Maui.Behaviors.TouchBehavior.NativeAnimationProperty,
                                true))
                    },
                    Children = { searchLabel }
                }
            }
        }.Row(0);

        var popularCollectionView = new CollectionView
        {
            HorizontalOptions = LayoutOptions.Center,
            ItemTemplate = mainDataTemplateSelector,
            RemainingItemsThreshold = 1,
            ItemsLayout = new LinearItemsLayout(ItemsLayoutOrientation.Horizontal),
            EmptyView = CreateEmptyView("IsBusy")
        }
        .Invoke(cv => cv.SetBinding(IsVisibleProperty, new Binding("IsBusy", converter: invertedBoolConverter)))
        .Invoke(cv => cv.SetBinding(ItemsView.ItemsSourceProperty, new Binding("PopularMedias")));

        var lastUpdatedCollectionView = new CollectionView
        {
            HorizontalOptions = LayoutOptions.Center,
            ItemTemplate = mainDataTemplateSelector,
            RemainingItemsThreshold = 1,
            ItemsLayout = new LinearItemsLayout(ItemsLayoutOrientation.Horizontal),
            EmptyView = CreateEmptyView("IsBusy")
        }
        .Invoke(cv => cv.SetBinding(IsVisibleProperty, new Binding("IsBusy", converter: invertedBoolConverter)))
        .Invoke(cv => cv.SetBinding(ItemsView.ItemsSourceProperty, new Binding("LastUpdatedMedias")));

        var rangesCollectionView = new CollectionView
        {
            Margin = new Thickness(0, 15, 0, 8),
            HorizontalOptions = LayoutOptions.Center,
            ItemTemplate = rangeTemplateSelector,
            RemainingItemsThreshold = 1,
            ItemsLayout = new LinearItemsLayout(ItemsLayoutOrientation.Horizontal),
            EmptyView = CreateEmptyView("IsBusy")
        }
        .Invoke(cv => cv.SetBinding(IsVisibleProperty, new Binding("Ranges", converter: isListNotNullOrEmptyConverter)))
        .Invoke(cv => cv.SetBinding(ItemsView.ItemsSourceProperty, new Binding("Ranges")));

        var rangeLoadingGrid = new Grid
        {
            HorizontalOptions = LayoutOptions.CenterAndExpand,
            VerticalOptions = LayoutOptions.CenterAndExpand,
            ZIndex = 1000,
            Children =
            {
                new ActivityIndicator
                {
                    HeightRequest = 50,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    IsRunning = true,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    WidthRequest = 50
                }
            }
        }
        .Invoke(grid => grid.SetBinding(IsVisibleProperty, new Binding("SelectedRange.IsLoading")));

        var rangeMediasCollectionView = new CollectionView
        {
            HorizontalOptions = LayoutOptions.Center,
            ItemTemplate = mainDataTemplateSelector,
            RemainingItemsThreshold = 1,
            ItemsLayout = new LinearItemsLayout(ItemsLayoutOrientation.Horizontal),
            EmptyView = CreateEmptyView("SelectedRange.IsLoading")
        }
        .Invoke(cv => cv.SetBinding(IsVisibleProperty, new Binding("SelectedRange.IsLoading", converter: invertedBoolConverter)))
        .Invoke(cv => cv.SetBinding(ItemsView.ItemsSourceProperty, new Binding("SelectedRange.Medias")));

        MainGrid = new Grid
        {
            StyleId = "MainGrid",
            Padding = new Thickness(0, -2, 0, 0),
            RowDefinitions =
            {
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Star)
            },
            Children =
            {
                CarouselContent,
                NavGrid,
                new VerticalStackLayout
                {
                    Children =
                    {
                        CreateSectionHeader("Top ", "Airing ", new Thickness(10, 15, 10, 0)),
                        popularCollectionView,
                        CreateSectionHeader("Recently ", "Updated ", new Thickness(10, 5, 10, 0)),
                        lastUpdatedCollectionView,
                        rangesCollectionView,
                        new Grid
                        {
                            MinimumHeightRequest = 200,
                            Children =
                            {
                                rangeLoadingGrid,
                                rangeMediasCollectionView
                            }
                        }
                    }
                }.Row(1)
            }
        };

        var nameScope = Microsoft.Maui.Controls.Internals.NameScope.GetNameScope(this)
            ?? new Microsoft.Maui.Controls.Internals.NameScope();
        Microsoft.Maui.Controls.Internals.NameScope.SetNameScope(this, nameScope);
        nameScope.RegisterName("this", this);
        StyleId ??= "this";
        nameScope.RegisterName("MainGrid", MainGrid);
        nameScope.RegisterName("CarouselContent", CarouselContent);
        nameScope.RegisterName("NavGrid", NavGrid);

        Content = new RefreshView
        {
            Margin = new Thickness(0),
            ZIndex = -1,
            Content = new ScrollView { Content = MainGrid }
        }
        .Invoke(refreshView => refreshView.SetBinding(RefreshView.CommandProperty, new Binding("RefreshCommand")))
        .Invoke(refreshView => refreshView.SetBinding(RefreshView.IsRefreshingProperty, new Binding("IsRefreshing")));
    }

    /// <summary>
    /// Call only after InitializeComponent, which puts the carousel's template selector in
    /// Resources.
    /// </summary>
    private InvisibleCollectionView CreateCarouselCollectionView(string bindingPath)
    {
        // Visible once IsBusy is false and Ranges holds items.
        return new InvisibleCollectionView
        {
            ItemsLayout = new LinearItemsLayout(ItemsLayoutOrientation.Horizontal),
            RemainingItemsThreshold = 1,
            HorizontalOptions = LayoutOptions.Fill,
            EmptyView = new Grid
            {
                IsVisible = false,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                Children =
                {
                    new Label
                    {
                        // This empty view starts hidden.
                        FontSize = 16,
                        HorizontalOptions = LayoutOptions.Center,
                        VerticalOptions = LayoutOptions.Center,
                        Text = "Empty"
                    }
                },
                Triggers = {
                    new DataTrigger(typeof(Grid))
                    {
                        // While IsBusy is true the empty view stays hidden, so "Empty" is not
                        // shown during loading.
                        Binding = new Binding("IsBusy"),
                        Value = false,
                        Setters =
                        {
                            new Setter { Property = VisualElement.IsVisibleProperty, Value = "True" },
                            new Setter { Property = VisualElement.IsVisibleProperty, Value = new VisualElement.VisibilityConverter().ConvertFromInvariantString("True") }
                        }
                    }
                },
            },
            ItemTemplate = Resources["AnimeCarouselDataTemplateSelector"] as MainDataTemplateSelector,
        }
        .Invoke(cv => cv.SetBinding(ItemsView.ItemsSourceProperty, new Binding(bindingPath)))
        .Invoke(cv => cv.SetBinding(IsVisibleProperty, 
            new MultiBinding
            {
                Bindings =
                {
                    new Binding("IsBusy", converter: Resources["InvertedBoolConverter"] as IValueConverter),
                    new Binding("Ranges", converter: Resources["IsListNotNullOrEmptyConverter"] as IValueConverter)
                },
                Converter = new VariableMultiValueConverter { ConditionType = MultiBindingCondition.All },
                ConverterParameter = true
            }
        ));
    }
}
