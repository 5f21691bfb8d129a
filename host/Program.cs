// The phone's part, and no more: installs the device stand-ins, starts the app, waits for its
// start to finish and prints the screen as text. An argument (anime, profile, manga) picks the tab.
using Anikin;
using Anikin.ViewModels.Home;
using Device;

var dataDirectory = Environment.GetEnvironmentVariable("ANIKIN_DATA") ?? Path.Combine(Path.GetTempPath(), "anikin");
DeviceStandIns.Install(dataDirectory, typeof(App).Assembly.GetName().Version!);

var mauiApp = MauiProgram.CreateMauiApp();
var app = mauiApp.Services.GetRequiredService<IApplication>();
var window = (Window)app.CreateWindow(null);
var home = mauiApp.Services.GetRequiredService<HomeViewModel>();
home.SelectedTabIndex = Math.Max(0, Array.IndexOf(["anime", "profile", "manga"], args.FirstOrDefault()));
DeviceStandIns.Show(window);
await home.StartAsync();
await home.LoadTabAsync(home.SelectedTabIndex);

Console.Write(Screen.Print(window.Page!));
