// Stand-in for the phone (no phone platform runs here): the dispatcher, display, app folder,
// clipboard, launcher, app info and sign-in that MAUI's Essentials leave unimplemented on plain
// net10.0. host/ and the tests install it before the app starts.
using System.Reflection;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Animations;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.ApplicationModel.DataTransfer;
using Microsoft.Maui.Authentication;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Storage;

namespace Device;

public static class DeviceStandIns
{
    public static StandInLauncher Launcher { get; } = new();
    public static StandInClipboard Clipboard { get; } = new();

    /// <summary>Installs the stand-ins; the app's data folder is <paramref name="appDataDirectory"/>.</summary>
    public static void Install(string appDataDirectory, Version appVersion)
    {
        Directory.CreateDirectory(appDataDirectory);
        DispatcherProvider.SetCurrent(new StandInDispatcherProvider());
        Set(typeof(DeviceDisplay), "SetCurrent", new StandInDisplay());
        Set(typeof(FileSystem), "SetCurrent", new StandInFileSystem(appDataDirectory));
        Set(typeof(Microsoft.Maui.ApplicationModel.DataTransfer.Clipboard), "SetDefault", Clipboard);
        Set(typeof(Microsoft.Maui.ApplicationModel.Launcher), "SetDefault", Launcher);
        Set(typeof(AppInfo), "SetCurrent", new StandInAppInfo(appVersion));
        Set(typeof(WebAuthenticator), "SetDefault", new StandInWebAuthenticator());
        DependencyService.RegisterSingleton<IFontNamedSizeService>(new StandInFontSizes());
    }

    /// <summary>Shows the app's window, as the phone does once the app has made it.</summary>
    public static void Show(Window window)
    {
        window.Handler = new StandInWindowHandler();
        ((IWindow)window).Created();
    }

    static void Set(Type type, string method, object value) =>
        type.GetMethod(method, BindingFlags.Static | BindingFlags.NonPublic)!.Invoke(null, [value]);
}

/// <summary>The window's renderer; it gives the views the animation manager they animate with.</summary>
class StandInWindowHandler : IElementHandler
{
    public IMauiContext MauiContext { get; } = new MauiContext(new ServiceCollection()
        .AddSingleton<IAnimationManager>(new AnimationManager(new Ticker()))
        .BuildServiceProvider());

    public object PlatformView => null;
    public IElement VirtualView { get; private set; }

    public void SetMauiContext(IMauiContext mauiContext) { }
    public void SetVirtualView(IElement view) => VirtualView = view;
    public void UpdateValue(string property) { }
    public void Invoke(string command, object args = null) { }
    public void DisconnectHandler() { }
}

/// <summary>Runs dispatched work at once, on the calling thread.</summary>
class StandInDispatcher : IDispatcher
{
    /// <summary>
    /// Always false, and Dispatch runs the action at once on the caller's thread, unlike MAUI's
    /// dispatcher, which queues work to its UI thread.
    /// </summary>
    public bool IsDispatchRequired => false;

    public bool Dispatch(Action action)
    {
        action();
        return true;
    }

    public bool DispatchDelayed(TimeSpan delay, Action action)
    {
        // The delayed action runs on a thread-pool thread, not on the dispatcher's thread as in
        // MAUI.
        Task.Delay(delay).ContinueWith(_ => action());
        return true;
    }

    public IDispatcherTimer CreateTimer() => new StandInTimer();
}

class StandInTimer : IDispatcherTimer
{
    Timer _timer;

    public TimeSpan Interval { get; set; }
    public bool IsRepeating { get; set; } = true;
    public bool IsRunning => _timer is not null;
    public event EventHandler Tick;

    /// <summary>
    /// Tick is raised on a thread-pool thread by System.Threading.Timer, where MAUI's timer raises
    /// it on the dispatcher's thread.
    /// </summary>
    public void Start() =>
        _timer ??= new Timer(_ =>
        {
            if (!IsRepeating)
                Stop();
            Tick?.Invoke(this, EventArgs.Empty);
        }, null, Interval, IsRepeating ? Interval : Timeout.InfiniteTimeSpan);

    public void Stop()
    {
        _timer?.Dispose();
        _timer = null;
    }
}

class StandInDispatcherProvider : IDispatcherProvider
{
    readonly StandInDispatcher _dispatcher = new();

    public IDispatcher GetForCurrentThread() => _dispatcher;
}

/// <summary>The phone's named font sizes, in device-independent units.</summary>
class StandInFontSizes : IFontNamedSizeService
{
    public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => size switch
    {
        NamedSize.Micro => 10,
        NamedSize.Small or NamedSize.Caption => 12,
        NamedSize.Medium or NamedSize.Subtitle => 16,
        NamedSize.Large => 22,
        NamedSize.Title => 24,
        _ => 14,
    };
}

/// <summary>A 1080 x 2400 portrait screen at density 2.625.</summary>
class StandInDisplay : IDeviceDisplay
{
    public bool KeepScreenOn { get; set; }

    public DisplayInfo MainDisplayInfo { get; } =
        new(1080, 2400, 2.625, DisplayOrientation.Portrait, DisplayRotation.Rotation0);

    /// <summary>
    /// Handlers are dropped, so this event never fires, unlike MAUI, which raises it when the
    /// display changes.
    /// </summary>
    public event EventHandler<DisplayInfoChangedEventArgs> MainDisplayInfoChanged { add { } remove { } }
}

class StandInFileSystem(string appDataDirectory) : IFileSystem
{
    public string CacheDirectory => Path.Combine(appDataDirectory, "cache");
    public string AppDataDirectory => appDataDirectory;

    /// <summary>
    /// No file is packaged here, so every name fails with FileNotFoundException, and it is thrown
    /// at the call rather than in the returned task as MAUI's async method would.
    /// </summary>
    public Task<Stream> OpenAppPackageFileAsync(string filename) => throw new FileNotFoundException(filename);

    public Task<bool> AppPackageFileExistsAsync(string filename) => Task.FromResult(false);
}

/// <summary>Keeps the copied text.</summary>
public class StandInClipboard : IClipboard
{
    string _text;

    public bool HasText => !string.IsNullOrEmpty(_text);
    public event EventHandler<EventArgs> ClipboardContentChanged;

    public Task SetTextAsync(string text)
    {
        _text = text;
        ClipboardContentChanged?.Invoke(this, EventArgs.Empty);
        return Task.CompletedTask;
    }

    public Task<string> GetTextAsync() => Task.FromResult(_text);
}

/// <summary>Records and prints what it is asked to open: a video plays, a chapter opens, a file installs.</summary>
public class StandInLauncher : ILauncher
{
    public List<string> Opened { get; } = new();

    /// <summary>
    /// Says true for any URI, where MAUI asks the platform whether some app can handle it.
    /// </summary>
    public Task<bool> CanOpenAsync(Uri uri) => Task.FromResult(true);

    public Task<bool> OpenAsync(Uri uri) => Open(uri.ToString());

    public Task<bool> OpenAsync(OpenFileRequest request) => Open(request.File.FullPath);

    public Task<bool> TryOpenAsync(Uri uri) => Open(uri.ToString());

    Task<bool> Open(string target)
    {
        lock (Opened)
            Opened.Add(target);
        Console.WriteLine($"[launcher] open {target}");
        return Task.FromResult(true);
    }
}

class StandInAppInfo(Version version) : IAppInfo
{
    public string PackageName => "com.anikin";
    public string Name => "Anikin";
    public string VersionString => version.ToString(3);
    public Version Version => version;
    public string BuildString => version.ToString();
    public AppTheme RequestedTheme => AppTheme.Dark;
    public AppPackagingModel PackagingModel => AppPackagingModel.Packaged;
    public LayoutDirection RequestedLayoutDirection => LayoutDirection.LeftToRight;

    /// <summary>
    /// Does nothing, where MAUI opens the app's page in the system settings.
    /// </summary>
    public void ShowSettingsUI() { }
}

/// <summary>Signs in with the token in ANILIST_TOKEN; with none set, the sign-in is cancelled.</summary>
class StandInWebAuthenticator : IWebAuthenticator
{
    public Task<WebAuthenticatorResult> AuthenticateAsync(WebAuthenticatorOptions options) =>
        AuthenticateAsync(options, CancellationToken.None);

    /// <summary>
    /// The options and token are not read here: no browser opens and no callback is awaited, unlike
    /// MAUI's authenticator.
    /// </summary>
    public Task<WebAuthenticatorResult> AuthenticateAsync(WebAuthenticatorOptions options, CancellationToken cancellationToken)
    {
        var token = Environment.GetEnvironmentVariable("ANILIST_TOKEN");
        if (string.IsNullOrEmpty(token))
            throw new TaskCanceledException("Sign-in was cancelled.");
        return Task.FromResult(new WebAuthenticatorResult(new Dictionary<string, string> { ["access_token"] = token }));
    }
}
