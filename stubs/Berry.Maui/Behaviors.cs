// Stand-in for Berry.Maui's behaviours (not served). A touch here is a call of the bound
// command with its parameter: what a tap (Command) or a long press (LongPressCommand) does.
namespace Berry.Maui.Behaviors;

/// <summary>Follows the BindingContext of the view it is attached to, so its bindings resolve.</summary>
public abstract class AttachedBehavior : Behavior<VisualElement>
{
    protected override void OnAttachedTo(VisualElement bindable)
    {
        base.OnAttachedTo(bindable);
        BindingContext = bindable.BindingContext;
        bindable.BindingContextChanged += OnBindingContextChanged;
    }

    protected override void OnDetachingFrom(VisualElement bindable)
    {
        bindable.BindingContextChanged -= OnBindingContextChanged;
        base.OnDetachingFrom(bindable);
    }

    void OnBindingContextChanged(object sender, EventArgs e) => BindingContext = ((BindableObject)sender).BindingContext;
}

public class TouchBehavior : AttachedBehavior
{
    public static readonly BindableProperty CommandProperty =
        BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(TouchBehavior));
    public static readonly BindableProperty CommandParameterProperty =
        BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(TouchBehavior));
    public static readonly BindableProperty LongPressCommandProperty =
        BindableProperty.Create(nameof(LongPressCommand), typeof(ICommand), typeof(TouchBehavior));
    public static readonly BindableProperty LongPressCommandParameterProperty =
        BindableProperty.Create(nameof(LongPressCommandParameter), typeof(object), typeof(TouchBehavior));
    public static readonly BindableProperty NativeAnimationProperty =
        BindableProperty.Create(nameof(NativeAnimation), typeof(bool), typeof(TouchBehavior), false);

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

    public ICommand LongPressCommand
    {
        get => (ICommand)GetValue(LongPressCommandProperty);
        set => SetValue(LongPressCommandProperty, value);
    }

    public object LongPressCommandParameter
    {
        get => GetValue(LongPressCommandParameterProperty);
        set => SetValue(LongPressCommandParameterProperty, value);
    }

    public bool NativeAnimation
    {
        get => (bool)GetValue(NativeAnimationProperty);
        set => SetValue(NativeAnimationProperty, value);
    }

    public bool ShouldMakeChildrenInputTransparent { get; set; } = true;
}

/// <summary>Blurs an image on the phone; the host draws nothing, so only the radius is kept.</summary>
public class BlurBehavior : Behavior<VisualElement>
{
    public float Radius { get; set; }
}

/// <summary>Closes the keyboard on a tap outside the entry; the host has no keyboard.</summary>
public class TapToCloseBehavior : Behavior<VisualElement> { }
