/*
 * Builds the manga home tab in code: a pull-to-refresh scroll page with a carousel slot, a logo
 * and search bar, and horizontal lists bound to the view model's popular, recently updated and
 * range media. InitializeComponent builds the tree, registers templates in Resources and stores
 * the carousel slot, and the constructor then fills that slot.
 */
using Anikin.ViewModels.Home;
using Anikin.Views.Templates;
using Jita.AniList.Models;
using Berry.Maui.Behaviors;
using Berry.Maui.Controls;
using CommunityToolkit.Maui.Behaviors;
using CommunityToolkit.Maui.Converters;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace Anikin.Views.Home;

public partial class MangaTabView : DelayedView
{
	MangaTabView @this;
	Grid MainGrid;
	ContentView CarouselContent;
	Grid NavGrid;

	public MangaTabView()
	{
		// This must run before the carousel is built, because it creates the Resources entry and
		// the CarouselContent field that the next lines read.
		InitializeComponent();

		var carousel = new InvisibleCollectionView
		{
			ItemsLayout = new LinearItemsLayout(ItemsLayoutOrientation.Horizontal),
			ItemTemplate = (DataTemplateSelector)Resources["MangaCarouselDataTemplateSelector"],
		};
		// The carousel shows the same PopularMedias source as the "Top Airing" list.
		carousel.SetBinding(ItemsView.ItemsSourceProperty, nameof(MangaHomeViewModel.PopularMedias));
		CarouselContent.Content = carousel;
	}

	object LoadMangaInfoDataTemplate() => new MangaItemView();

	object LoadMangaCarouselDataTemplate() => new MangaCarouselTemplateView();

	object LoadRangeTemplate() => new AnimeTypeRangeTemplateView();

	private void InitializeComponent()
	{
		var invertedBoolConverter = new InvertedBoolConverter();
		var isListNotNullOrEmptyConverter = new IsListNotNullOrEmptyConverter();

		var mangaInfoDataTemplate = new DataTemplate(LoadMangaInfoDataTemplate);
		var mangaCarouselDataTemplate = new DataTemplate(LoadMangaCarouselDataTemplate);
		var rangeTemplate = new DataTemplate(LoadRangeTemplate);

		var mainDataTemplateSelector = new MainDataTemplateSelector { DataTemplate = mangaInfoDataTemplate };
		var mangaCarouselDataTemplateSelector = new MainDataTemplateSelector { DataTemplate = mangaCarouselDataTemplate };
		var rangeTemplateSelector = new MainDataTemplateSelector { DataTemplate = rangeTemplate };

		Resources = new ResourceDictionary
		{
			{ "InvertedBoolConverter", invertedBoolConverter },
			{ "IsListNotNullOrEmptyConverter", isListNotNullOrEmptyConverter },
			{ "MangaInfoDataTemplate", mangaInfoDataTemplate },
			{ "MangaCarouselDataTemplate", mangaCarouselDataTemplate },
			{ "RangeTemplate", rangeTemplate },
			{ "MainDataTemplateSelector", mainDataTemplateSelector },
			{ "MangaCarouselDataTemplateSelector", mangaCarouselDataTemplateSelector },
			{ "RangeTemplateSelector", rangeTemplateSelector },
		};

		Grid CreateEmptyView(string busyPath)
		{
			var emptyView = new Grid
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				IsVisible = false,
				VerticalOptions = LayoutOptions.FillAndExpand,
			};

			var trigger = new DataTrigger(typeof(Grid))
			{
				Binding = new Binding(busyPath),
				Value = "False",
			};
			trigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = true });
			emptyView.Triggers.Add(trigger);

			emptyView.Children.Add(
				new Label
				{
					FontSize = 16,
					HorizontalOptions = LayoutOptions.Center,
					Text = "Empty",
					VerticalOptions = LayoutOptions.Center,
				}
			);

			return emptyView;
		}

		Grid CreateSectionHeader(string boldText, string text, Thickness margin)
		{
			var header = new Grid
			{
				Margin = margin,
				ColumnDefinitions =
				{
					new ColumnDefinition(GridLength.Auto),
					new ColumnDefinition(GridLength.Star),
				},
			};
			Grid.SetRow(header, 0);

			var formattedText = new FormattedString();
			formattedText.Spans.Add(
				new Span
				{
					FontAttributes = FontAttributes.Bold,
					FontSize = Device.GetNamedSize(NamedSize.Body, typeof(Span)),
					Text = boldText,
				}
			);
			formattedText.Spans.Add(
				new Span
				{
					FontSize = Device.GetNamedSize(NamedSize.Body, typeof(Span)),
					Text = text,
				}
			);

			var titleLabel = new Label { FormattedText = formattedText };
			Grid.SetColumn(titleLabel, 0);
			header.Children.Add(titleLabel);

			var seeAllLabel = new Label
			{
				FontAttributes = FontAttributes.Bold,
				FontSize = 11,
				HorizontalOptions = LayoutOptions.End,
				Text = "See all >",
			};
			Grid.SetColumn(seeAllLabel, 1);
			header.Children.Add(seeAllLabel);

			return header;
		}

		var refreshView = new RefreshView
		{
			Margin = new Thickness(0, 0, 0, 0),
			ZIndex = -1,
		};
		refreshView.SetBinding(RefreshView.CommandProperty, nameof(MangaHomeViewModel.RefreshCommand));
		refreshView.SetBinding(RefreshView.IsRefreshingProperty, nameof(MangaHomeViewModel.IsRefreshing));

		var scrollView = new ScrollView();

		var mainGrid = new Grid
		{
			Padding = new Thickness(0, -2, 0, 0),
			RowDefinitions =
			{
				new RowDefinition(GridLength.Auto),
				new RowDefinition(GridLength.Star),
			},
		};

		var carouselContent = new ContentView();
		mainGrid.Children.Add(carouselContent);

		var navGrid = new Grid();
		Grid.SetRow(navGrid, 0);

		var logoButton = new ImageButton
		{
			HeightRequest = 35,
			HorizontalOptions = LayoutOptions.Start,
			Source = ImageSource.FromFile("logo.svg"),
			VerticalOptions = LayoutOptions.Start,
			WidthRequest = 35,
		};
		logoButton.Behaviors.Add(new IconTintColorBehavior { TintColor = new Color(1f, 1f, 1f, 0.6627451f) });
		navGrid.Children.Add(logoButton);

		var searchGrid = new Grid
		{
			HorizontalOptions = LayoutOptions.End,
			VerticalOptions = LayoutOptions.Start,
		};
		var searchTouchBehavior = new TouchBehavior();
		searchTouchBehavior.SetBinding(
			TouchBehavior.CommandProperty,
			new Binding("BindingContext.GoToSearchCommand", source: this)
		);
		searchTouchBehavior.SetValue(TouchBehavior.NativeAnimationProperty, true);
		searchGrid.Behaviors.Add(searchTouchBehavior);

		var searchLabel = new Label
		{
			FontFamily = "Material",
			FontSize = 28,
			HorizontalOptions = LayoutOptions.End,
			Opacity = 0.9,
			Text = "\uE8B6",
			VerticalOptions = LayoutOptions.Start,
		};
		searchLabel.SetAppThemeColor(
			Label.TextColorProperty,
			(Color)Application.Current!.Resources["Gray400"],
			(Color)Application.Current!.Resources["White"]
		);
		searchGrid.Children.Add(searchLabel);
		navGrid.Children.Add(searchGrid);
		mainGrid.Children.Add(navGrid);

		var contentStack = new VerticalStackLayout();
		Grid.SetRow(contentStack, 1);

		contentStack.Children.Add(CreateSectionHeader("Top ", "Airing ", new Thickness(10, 15, 10, 0)));

		var popularCollection = new CollectionView
		{
			HorizontalOptions = LayoutOptions.Center,
			ItemTemplate = mainDataTemplateSelector,
			RemainingItemsThreshold = 1,
			ItemsLayout = new LinearItemsLayout(ItemsLayoutOrientation.Horizontal),
			EmptyView = CreateEmptyView("IsBusy"),
		};
		popularCollection.SetBinding(
			VisualElement.IsVisibleProperty,
			new Binding(nameof(MangaHomeViewModel.IsBusy), converter: invertedBoolConverter)
		);
		popularCollection.SetBinding(ItemsView.ItemsSourceProperty, nameof(MangaHomeViewModel.PopularMedias));
		contentStack.Children.Add(popularCollection);

		contentStack.Children.Add(CreateSectionHeader("Recently ", "Updated ", new Thickness(10, 5, 10, 0)));

		var lastUpdatedCollection = new CollectionView
		{
			HorizontalOptions = LayoutOptions.Center,
			ItemTemplate = mainDataTemplateSelector,
			RemainingItemsThreshold = 1,
			ItemsLayout = new LinearItemsLayout(ItemsLayoutOrientation.Horizontal),
			EmptyView = CreateEmptyView("IsBusy"),
		};
		lastUpdatedCollection.SetBinding(
			VisualElement.IsVisibleProperty,
			new Binding(nameof(MangaHomeViewModel.IsBusy), converter: invertedBoolConverter)
		);
		lastUpdatedCollection.SetBinding(ItemsView.ItemsSourceProperty, nameof(MangaHomeViewModel.LastUpdatedMedias));
		contentStack.Children.Add(lastUpdatedCollection);

		var rangesCollection = new CollectionView
		{
			Margin = new Thickness(0, 15, 0, 8),
			HorizontalOptions = LayoutOptions.Center,
			ItemTemplate = rangeTemplateSelector,
			RemainingItemsThreshold = 1,
			ItemsLayout = new LinearItemsLayout(ItemsLayoutOrientation.Horizontal),
			EmptyView = CreateEmptyView("IsBusy"),
		};
		rangesCollection.SetBinding(
			VisualElement.IsVisibleProperty,
			new Binding(nameof(MangaHomeViewModel.Ranges), converter: isListNotNullOrEmptyConverter)
		);
		rangesCollection.SetBinding(ItemsView.ItemsSourceProperty, nameof(MangaHomeViewModel.Ranges));
		contentStack.Children.Add(rangesCollection);

		var rangeGrid = new Grid { MinimumHeightRequest = 200 };

		var loadingGrid = new Grid
		{
			HorizontalOptions = LayoutOptions.CenterAndExpand,
			VerticalOptions = LayoutOptions.CenterAndExpand,
			ZIndex = 1000,
		};
		loadingGrid.SetBinding(VisualElement.IsVisibleProperty, "SelectedRange.IsLoading");
		loadingGrid.Children.Add(
			new ActivityIndicator
			{
				HeightRequest = 50,
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				IsRunning = true,
				VerticalOptions = LayoutOptions.CenterAndExpand,
				WidthRequest = 50,
			}
		);
		rangeGrid.Children.Add(loadingGrid);

		var rangeMediasCollection = new CollectionView
		{
			HorizontalOptions = LayoutOptions.Center,
			ItemTemplate = mainDataTemplateSelector,
			RemainingItemsThreshold = 1,
			ItemsLayout = new LinearItemsLayout(ItemsLayoutOrientation.Horizontal),
			EmptyView = CreateEmptyView("SelectedRange.IsLoading"),
		};
		rangeMediasCollection.SetBinding(
			VisualElement.IsVisibleProperty,
			new Binding("SelectedRange.IsLoading", converter: invertedBoolConverter)
		);
		rangeMediasCollection.SetBinding(ItemsView.ItemsSourceProperty, "SelectedRange.Medias");
		rangeGrid.Children.Add(rangeMediasCollection);

		contentStack.Children.Add(rangeGrid);
		mainGrid.Children.Add(contentStack);

		scrollView.Content = mainGrid;
		refreshView.Content = scrollView;
		Content = refreshView;

		@this = this;
		MainGrid = mainGrid;
		CarouselContent = carouselContent;
		NavGrid = navGrid;
	}
}
