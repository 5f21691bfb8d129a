/*
 * Builds the app's single window around the home view inside a navigation stack, and applies the
 * saved theme when the app is constructed.
 */
using Anikin.Models;
using Anikin.ViewModels.Home;
using Anikin.Views;

namespace Anikin;

public partial class App : Application
{
    readonly IServiceProvider _services;

    public App(IServiceProvider services, Settings settings)
    {
        InitializeComponent();
        _services = services;
        // The theme picker's index 0, 1 or 2 is cast straight to AppTheme, which matches
        // Unspecified, Light and Dark.
        UserAppTheme = (AppTheme)settings.AppTheme;
    }

    /// <summary>The page on top of the app's window.</summary>
    public static Page CurrentPage => Current!.Windows[0].Page!;

    protected override Window CreateWindow(IActivationState activationState)
    {
        var home = _services.GetRequiredService<HomeView>();
        var window = new Window(new NavigationPage(home));
        // The start is not awaited; HomeViewModel caches its start task, so a later StartAsync
        // call gets this same task.
        window.Created += (_, _) => _ = ((HomeViewModel)home.BindingContext).StartAsync();
        return window;
    }
}
