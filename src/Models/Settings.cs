using System.Text.Json;
using Anikin.ViewModels.Components;
using CommunityToolkit.Mvvm.ComponentModel;

namespace Anikin.Models;

/// <summary>The app's settings, kept in settings.json in the app's data folder and saved on each change.</summary>
public partial class Settings : ObservableObject
{
    static string FilePath => Path.Combine(FileSystem.AppDataDirectory, "settings.json");

    [ObservableProperty]
    public partial bool ShowNonJapaneseAnime { get; set; }

    [ObservableProperty]
    public partial bool ShowNonJapaneseManga { get; set; }

    [ObservableProperty]
    public partial bool EnableDeveloperMode { get; set; }

    /// <summary>Index in the theme picker: Default, Light, Dark.</summary>
    [ObservableProperty]
    public partial int AppTheme { get; set; }

    [ObservableProperty]
    public partial GridLayoutMode EpisodesGridLayoutMode { get; set; }

    [ObservableProperty]
    public partial string LastMangaProviderKey { get; set; }

    [ObservableProperty]
    public partial string AniListToken { get; set; }

    public static Settings Load()
    {
        var settings = File.Exists(FilePath) ? JsonSerializer.Deserialize<Settings>(File.ReadAllText(FilePath)) : new Settings();
        settings.PropertyChanged += (_, _) => File.WriteAllText(FilePath, JsonSerializer.Serialize(settings));
        return settings;
    }

    /// <summary>What the app says of an error: its whole text in Developer Mode, else its message.</summary>
    public Task ShowErrorAsync(Exception exception) =>
        CommunityToolkit.Maui.Alerts.Toast.Make(EnableDeveloperMode ? exception.ToString() : exception.Message).Show();
}
