// Stand-in for the Berry.Maui control library (not served): the views, layouts and attached
// properties that the app's XAML and code name, working headless with no native renderer.
using System.Collections.ObjectModel;

[assembly: XmlnsDefinition("https://schemas.jerry08/dotnet/2023/maui", "Berry.Maui.Controls", AssemblyName = "Berry.Maui")]
[assembly: XmlnsDefinition("https://schemas.jerry08/dotnet/2023/maui", "Berry.Maui.Behaviors", AssemblyName = "Berry.Maui")]
[assembly: XmlnsDefinition("https://schemas.zendenia/dotnet/2023/maui", "Berry.Maui.Behaviors", AssemblyName = "Berry.Maui")]

namespace Berry.Maui
{
    /// <summary>The phone's system bars; the host has none, so both heights are 0 pixels.</summary>
    public static class ApplicationEx
    {
        public static int GetStatusBarHeight() => 0;

        public static int GetNavigationBarHeight() => 0;
    }
}

namespace Berry.Maui.Controls
{
    /// <summary>Base of the views that build their content only when first shown.</summary>
    public abstract class ALazyView : ContentView
    {
        public static readonly BindableProperty AccentColorProperty =
            BindableProperty.CreateAttached("AccentColor", typeof(Color), typeof(ALazyView), null);
        public static readonly BindableProperty AnimateProperty =
            BindableProperty.CreateAttached("Animate", typeof(bool), typeof(ALazyView), false);
        /// <summary>
        /// Here AccentColor, Animate and UseActivityIndicator are only stored, and LoadView builds
        /// the view at once with no indicator or fade. The library's lazy views use these values to
        /// show loading and animate in.
        /// </summary>
        public static readonly BindableProperty UseActivityIndicatorProperty =
            BindableProperty.CreateAttached("UseActivityIndicator", typeof(bool), typeof(ALazyView), false);

        public static Color GetAccentColor(BindableObject view) => (Color)view.GetValue(AccentColorProperty);
        public static void SetAccentColor(BindableObject view, Color value) => view.SetValue(AccentColorProperty, value);
        public static bool GetAnimate(BindableObject view) => (bool)view.GetValue(AnimateProperty);
        public static void SetAnimate(BindableObject view, bool value) => view.SetValue(AnimateProperty, value);
        public static bool GetUseActivityIndicator(BindableObject view) => (bool)view.GetValue(UseActivityIndicatorProperty);
        public static void SetUseActivityIndicator(BindableObject view, bool value) => view.SetValue(UseActivityIndicatorProperty, value);

        bool _isViewLoaded;

        /// <summary>Called by the ViewSwitcher each time the view is shown; builds it the first time.</summary>
        public void LoadView()
        {
            if (_isViewLoaded)
                return;
            _isViewLoaded = true;
            if (Content is null)
                Content = CreateView();
        }

        protected abstract View CreateView();
    }

    /// <summary>Builds a <typeparamref name="TView"/> when first shown.</summary>
    public class LazyView<TView> : ALazyView where TView : View, new()
    {
        protected override View CreateView() => new TView();
    }

    /// <summary>A view whose content, unless set already, comes from DelayedContent when first shown.</summary>
    public class DelayedView : ALazyView
    {
        public DataTemplate DelayedContent { get; set; }

        protected override View CreateView() => DelayedContent?.CreateContent() as View;
    }

    /// <summary>Shows the child at SelectedIndex and hides the others.</summary>
    public class ViewSwitcher : Grid
    {
        public static readonly BindableProperty SelectedIndexProperty = BindableProperty.Create(
            nameof(SelectedIndex), typeof(int), typeof(ViewSwitcher), 0, BindingMode.TwoWay,
            propertyChanged: (b, _, _) => ((ViewSwitcher)b).Switch());

        public int SelectedIndex
        {
            get => (int)GetValue(SelectedIndexProperty);
            set => SetValue(SelectedIndexProperty, value);
        }

        /// <summary>
        /// Only stored here: switching just toggles IsVisible, with no animation as the library's
        /// switcher can do.
        /// </summary>
        public bool Animate { get; set; }

        protected override void OnChildAdded(Element child)
        {
            base.OnChildAdded(child);
            Switch();
        }

        void Switch()
        {
            for (var i = 0; i < Children.Count; i++)
            {
                var view = (View)Children[i];
                view.IsVisible = i == SelectedIndex;
                if (view.IsVisible)
                    (view as ALazyView)?.LoadView();
            }
        }
    }

    public enum TabType { Fixed, Scrollable }

    public enum IconOptions { IconOnly, ImageOnly, ImageAndText, TextOnly }

    public class MaterialUnderlinedTabItem : ContentView
    {
        public static readonly BindableProperty IsSelectedProperty =
            BindableProperty.Create(nameof(IsSelected), typeof(bool), typeof(MaterialUnderlinedTabItem), false);

        public bool IsSelected
        {
            get => (bool)GetValue(IsSelectedProperty);
            set => SetValue(IsSelectedProperty, value);
        }

        public IconOptions IconOptions { get; set; }
        public double IconSize { get; set; }
        public double UnderlineHeight { get; set; }
        public Color SelectedTabColor { get; set; }
        public static readonly BindableProperty UnselectedLabelColorProperty =
            BindableProperty.Create(nameof(UnselectedLabelColor), typeof(Color), typeof(MaterialUnderlinedTabItem));

        public Color UnselectedLabelColor
        {
            get => (Color)GetValue(UnselectedLabelColorProperty);
            set => SetValue(UnselectedLabelColorProperty, value);
        }
    }

    /// <summary>A row of tabs; a tap on a tab selects its index.</summary>
    public class TabHostView : Grid
    {
        public static readonly BindableProperty SelectedIndexProperty = BindableProperty.Create(
            nameof(SelectedIndex), typeof(int), typeof(TabHostView), 0, BindingMode.TwoWay,
            propertyChanged: (b, _, _) => ((TabHostView)b).Select());

        public TabHostView()
        {
            Tabs.CollectionChanged += (_, _) =>
            {
                Children.Clear();
                ColumnDefinitions.Clear();
                foreach (var tab in Tabs)
                {
                    var index = ColumnDefinitions.Count;
                    ColumnDefinitions.Add(new ColumnDefinition(GridLength.Star));
                    SetColumn((BindableObject)tab, index);
                    tab.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => SelectedIndex = index) });
                    Children.Add(tab);
                }
                Select();
            };
        }

        public int SelectedIndex
        {
            get => (int)GetValue(SelectedIndexProperty);
            set => SetValue(SelectedIndexProperty, value);
        }

        public ObservableCollection<MaterialUnderlinedTabItem> Tabs { get; } = new();
        public bool IsSegmented { get; set; }
        public Color SegmentedOutlineColor { get; set; }
        public double CornerRadius { get; set; }
        /// <summary>
        /// TabType, Orientation, IsSegmented, CornerRadius and SegmentedOutlineColor are only
        /// stored here. Tabs always share one horizontal row of equal star columns, with no
        /// scrolling for Scrollable and no segmented outline as in the library.
        /// </summary>
        public TabType TabType { get; set; }
        public StackOrientation Orientation { get; set; }

        void Select()
        {
            for (var i = 0; i < Tabs.Count; i++)
                Tabs[i].IsSelected = i == SelectedIndex;
        }
    }

    /// <summary>A CollectionView kept out of sight until it has something to show.</summary>
    public class InvisibleCollectionView : CollectionView { }
}
