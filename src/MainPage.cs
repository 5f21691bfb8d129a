namespace Anikin;

/// <summary>The page that HomePageAnimeContextMenu looks up for a selection mode; the app's pages
/// have none, so its menu icon always shows.</summary>
public class MainPage : ContentPage { }
