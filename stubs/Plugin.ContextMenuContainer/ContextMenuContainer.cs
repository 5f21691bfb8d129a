// Stand-in for Plugin.ContextMenuContainer (not served): a view holding a long-press menu.
// The host has no native menu, so choosing an item is running its command.
using System.Collections.ObjectModel;
using System.Windows.Input;

[assembly: XmlnsDefinition("https://github.com/zendenia/Plugin.ContextMenuContainer", "Plugin.ContextMenuContainer", AssemblyName = "Plugin.ContextMenuContainer")]

namespace Plugin.ContextMenuContainer;

public class ContextMenuItem : BindableObject
{
    public static readonly BindableProperty CommandProperty =
        BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(ContextMenuItem));
    public static readonly BindableProperty CommandParameterProperty =
        BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(ContextMenuItem));

    public string Text { get; set; }

    public ICommand Command
    {
        get => (ICommand)GetValue(CommandProperty);
        set => SetValue(CommandProperty, value);
    }

    public object CommandParameter
    {
        get => GetValue(CommandParameterProperty);
        set => SetValue(CommandParameterProperty, value);
    }
}

public class ContextMenuContainer : ContentView
{
    public ContextMenuContainer()
    {
        MenuItems.CollectionChanged += (_, _) => OnBindingContextChanged();
    }

    public ObservableCollection<ContextMenuItem> MenuItems { get; } = new();

    protected override void OnBindingContextChanged()
    {
        base.OnBindingContextChanged();
        foreach (var item in MenuItems)
            SetInheritedBindingContext(item, BindingContext);
    }
}
