namespace Anikin.Services;

/// <summary>Saves files from the web, through one shared HttpClient.</summary>
public static class Downloads
{
    static readonly HttpClient Http = new();

    public static async Task SaveAsync(string url, string path) =>
        await File.WriteAllBytesAsync(path, await Http.GetByteArrayAsync(url));
}
