// Stand-in for Juro.Core's providers (not served): the provider interfaces the app calls, and
// providers made from installed extension files. An extension file is JSON:
// { "key": "demo", "name": "Demo", "kind": "Anime" | "Manga", "headers": { "Referer": "..." },
//   "items": [ { "id": "a1", "title": "...", "image": "https://...",
//                "episodes": [ { "id": "e1", "number": 1, "name": "...", "image": "https://...",
//                                "servers": [ { "name": "S1", "error": null,
//                                               "videos": [ { "title": "1080p", "videoUrl": "https://..." } ] } ] } ],
//                "chapters": [ { "id": "c1", "title": "...", "url": "https://..." } ] } ] }
// A search matches the items whose title holds every word of the query, case aside.
using System.Text.Json;
using System.Text.Json.Serialization;
using Juro.Core.Models.Anime;
using Juro.Core.Models.Manga;
using Juro.Core.Models.Videos;

namespace Juro.Core.Providers;

public interface IProvider
{
    string Key { get; }
    string Name { get; }
}

public interface IAnimeProvider : IProvider
{
    Task<List<IAnimeInfo>> SearchAsync(string query, CancellationToken cancellationToken = default);
    Task<List<Episode>> GetEpisodesAsync(string animeId, CancellationToken cancellationToken = default);
    Task<List<VideoServer>> GetVideoServersAsync(string episodeId, CancellationToken cancellationToken = default);
    Task<List<VideoSource>> GetVideosAsync(VideoServer server, CancellationToken cancellationToken = default);
}

public interface IMangaProvider : IProvider
{
    Task<List<IMangaResult>> SearchAsync(string query, CancellationToken cancellationToken = default);
    Task<List<IMangaChapter>> GetChaptersAsync(string mangaId, CancellationToken cancellationToken = default);
}

public enum ProviderKind { Anime, Manga }

/// <summary>A provider answering from one extension file.</summary>
public class ExtensionProvider : IAnimeProvider, IMangaProvider
{
    static readonly JsonSerializerOptions JsonOptions = new()
    {
        PropertyNameCaseInsensitive = true,
        Converters = { new JsonStringEnumConverter() },
    };

    public string Key { get; set; }
    public string Name { get; set; }
    public ProviderKind Kind { get; set; }
    public Dictionary<string, string> Headers { get; set; } = new();
    public List<Item> Items { get; set; } = new();

    /// <summary>The providers of the extension files (*.json) in a folder.</summary>
    public static List<ExtensionProvider> Load(string folder) =>
        !Directory.Exists(folder)
            ? new()
            : Directory.GetFiles(folder, "*.json").Order()
                .Select(f => JsonSerializer.Deserialize<ExtensionProvider>(File.ReadAllText(f), JsonOptions))
                .ToList();

    IEnumerable<Item> Find(string query)
    {
        var words = (query ?? "").ToLowerInvariant().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        return Items.Where(i => words.All(w => i.Title.ToLowerInvariant().Contains(w)));
    }

    Item Get(string id) => Items.FirstOrDefault(i => i.Id == id) ?? throw new KeyNotFoundException($"{Name} has no item {id}.");

    Task<List<IAnimeInfo>> IAnimeProvider.SearchAsync(string query, CancellationToken cancellationToken) =>
        Task.FromResult(Find(query).Select(i => (IAnimeInfo)new AnimeInfo { Id = i.Id, Title = i.Title, Image = i.Image }).ToList());

    public Task<List<Episode>> GetEpisodesAsync(string animeId, CancellationToken cancellationToken = default) =>
        Task.FromResult(Get(animeId).Episodes.Cast<Episode>().ToList());

    public Task<List<VideoServer>> GetVideoServersAsync(string episodeId, CancellationToken cancellationToken = default) =>
        Task.FromResult(Items.SelectMany(i => i.Episodes).First(e => e.Id == episodeId).Servers
            .Select(s => new VideoServer { Name = s.Name, Embed = episodeId }).ToList());

    public async Task<List<VideoSource>> GetVideosAsync(VideoServer server, CancellationToken cancellationToken = default)
    {
        await Task.Yield();
        cancellationToken.ThrowIfCancellationRequested();
        var found = Items.SelectMany(i => i.Episodes).First(e => e.Id == server.Embed).Servers.First(s => s.Name == server.Name);
        // A server that has an error text in the file fails with HttpRequestException carrying
        // that text, with no request made.
        if (found.Error is not null)
            throw new HttpRequestException(found.Error);
        return found.Videos;
    }

    Task<List<IMangaResult>> IMangaProvider.SearchAsync(string query, CancellationToken cancellationToken) =>
        Task.FromResult(Find(query)
            .Select(i => (IMangaResult)new MangaResult { Id = i.Id, Title = i.Title, Image = i.Image, Headers = Headers })
            .ToList());

    public Task<List<IMangaChapter>> GetChaptersAsync(string mangaId, CancellationToken cancellationToken = default) =>
        Task.FromResult(Get(mangaId).Chapters.Cast<IMangaChapter>().ToList());

    public class Item
    {
        public string Id { get; set; }
        public string Title { get; set; }
        public string Image { get; set; }
        public List<ItemEpisode> Episodes { get; set; } = new();
        public List<MangaChapter> Chapters { get; set; } = new();
    }

    public class ItemEpisode : Episode
    {
        public List<Server> Servers { get; set; } = new();
    }

    public class Server
    {
        public string Name { get; set; }
        public string Error { get; set; }
        public List<VideoSource> Videos { get; set; } = new();
    }
}
