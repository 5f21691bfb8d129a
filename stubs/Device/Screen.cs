// Stand-in for the phone's screen: materializes the cells of lists as a renderer would (the
// views of their item templates, bound to their items) and prints the visual tree as text.
using System.Collections;
using System.Runtime.CompilerServices;
using System.Text;
using CommunityToolkit.Maui.Views;
using Berry.Maui.Controls;

namespace Device;

public static class Screen
{
    static readonly ConditionalWeakTable<ItemsView, List<(object Item, View Cell)>> Cells = new();

    /// <summary>The page on top, the bottom sheets and the popups, as indented text.</summary>
    public static string Print(Page page)
    {
        var text = new StringBuilder();
        Print(page is NavigationPage navigation ? navigation.CurrentPage : page, 0, text);
        foreach (var sheet in BottomSheet.Showing.ToList())
        {
            text.AppendLine($"[bottom sheet {sheet.GetType().Name}]");
            Print(sheet, 1, text);
        }
        foreach (var popup in Popup.Showing.ToList())
        {
            text.AppendLine($"[popup {popup.GetType().Name}]");
            Print(popup, 1, text);
        }
        return text.ToString();
    }

    static void Print(Element element, int depth, StringBuilder text)
    {
        if (element is VisualElement { IsVisible: false })
            return;
        var line = element switch
        {
            Page page => $"Page \"{page.Title}\"",
            Label label => $"Label \"{label.Text ?? string.Concat(label.FormattedText?.Spans.Select(s => s.Text) ?? [])}\"",
            Button button => $"Button \"{button.Text}\"",
            Entry entry => $"Entry \"{entry.Text}\" ({entry.Placeholder})",
            Image image => $"Image {Describe(image.Source)}",
            Switch toggle => $"Switch {(toggle.IsToggled ? "on" : "off")}",
            Picker picker => $"Picker {picker.SelectedItem}",
            RadioButton radio => $"RadioButton \"{radio.Content}\"{(radio.IsChecked ? " (checked)" : "")}",
            ActivityIndicator => "(loading)",
            MaterialUnderlinedTabItem tab => tab.IsSelected ? "Tab (selected)" : "Tab",
            ItemsView list => $"List ({Realize(list).Count} shown)",
            _ => null,
        };
        if (line is not null)
            text.Append(' ', depth * 2).AppendLine(string.Concat(line.Select(c => c is >= '\uE000' and <= '\uF8FF' ? $"\\u{(int)c:X4}" : $"{c}")));
        var children = element is ItemsView itemsView
            ? Realize(itemsView)
            : ((IVisualTreeElement)element).GetVisualChildren().OfType<Element>();
        foreach (var child in children)
            Print(child, line is null ? depth : depth + 1, text);
    }

    static string Describe(ImageSource source) => source switch
    {
        UriImageSource uri => uri.Uri?.ToString(),
        FileImageSource file => file.File,
        FontImageSource font => $"glyph {font.Glyph}",
        null => "(none)",
        _ => source.GetType().Name,
    };

    /// <summary>The views a renderer shows for a list: group headers, cells, or its empty view.</summary>
    public static List<View> Realize(ItemsView list)
    {
        var cells = Cells.GetOrCreateValue(list);
        var views = new List<View>();
        var grouped = list is GroupableItemsView { IsGrouped: true } groupable;
        // Every item is realized at once, with no virtualization, and the list's header, footer
        // and group footers are left out, unlike a CollectionView.
        foreach (var item in list.ItemsSource?.Cast<object>() ?? [])
        {
            if (!grouped)
            {
                views.Add(Cell(list, item, list.ItemTemplate, cells));
                continue;
            }
            views.Add(Cell(list, item, ((GroupableItemsView)list).GroupHeaderTemplate, cells));
            views.AddRange(((IEnumerable)item).Cast<object>().Select(child => Cell(list, child, list.ItemTemplate, cells)));
        }
        // Only an EmptyView that is a View is shown; a string EmptyView or an EmptyViewTemplate
        // shows nothing here, where a CollectionView shows the text or the template.
        if (views.Count == 0 && list.EmptyView is View empty)
        {
            empty.BindingContext = list.BindingContext;
            views.Add(empty);
        }
        return views;
    }

    static View Cell(ItemsView list, object item, DataTemplate template, List<(object Item, View Cell)> cells)
    {
        foreach (var (known, cell) in cells)
            if (ReferenceEquals(known, item))
                return cell;
        if (template is DataTemplateSelector selector)
            template = selector.SelectTemplate(item, list);
        var view = template?.CreateContent() as View ?? new Label { Text = item?.ToString() };
        view.Parent = list;
        view.BindingContext = item;
        cells.Add((item, view));
        return view;
    }
}
