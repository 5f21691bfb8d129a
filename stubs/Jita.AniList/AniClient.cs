// Stand-in for the Jita.AniList client (not served): the AniList service is replaced by a local
// catalog file, named by the ANILIST_CATALOG setting. Its format (JSON):
// {
//   "media": [ { "id": 1, "type": "Anime" | "Manga", "format": "Tv" | "Movie" | "Manga" | ...,
//                "countryOfOrigin": "JP", "status": "Releasing", "popularity": 900,
//                "updatedAt": "2026-12-01T00:00:00Z", "meanScore": 85, "genres": ["Action"],
//                "title": { "romajiTitle": "...", "englishTitle": "...", "nativeTitle": "..." },
//                "cover": { "extraLargeImageUrl": "https://...", "largeImageUrl": "https://..." },
//                "bannerImageUrl": "https://...", "url": "https://..." } ],
//   "users": [ { "token": "...", "id": 7, "name": "...", "avatar": { "largeImageUrl": "https://..." },
//                "animeList": [1], "mangaList": [2] } ]
// }
// Every call reads the file again, and filters, sorts and pages its entries for real.
using System.Text.Json;
using System.Text.Json.Serialization;
using Jita.AniList.Enums;
using Jita.AniList.Models;

namespace Jita.AniList;

public class AniClient
{
    static readonly JsonSerializerOptions JsonOptions = new()
    {
        PropertyNameCaseInsensitive = true,
        Converters = { new JsonStringEnumConverter() },
    };

    CatalogUser _user;

    public bool IsAuthenticated => _user is not null;

    /// <summary>Signs in with an AniList access token; false when no user of the catalog has it.</summary>
    public async Task<bool> TryAuthenticateAsync(string token, CancellationToken cancellationToken = default)
    {
        var catalog = await ReadCatalogAsync(cancellationToken);
        _user = catalog.Users.FirstOrDefault(u => !string.IsNullOrEmpty(token) && u.Token == token);
        return IsAuthenticated;
    }

    public Task<User> GetAuthenticatedUserAsync(CancellationToken cancellationToken = default) =>
        Task.FromResult<User>(_user ?? throw new InvalidOperationException("Not signed in to AniList."));

    public async Task<AniPagination<Media>> SearchMediaAsync(
        SearchMediaFilter filter,
        AniPaginationOptions options = null,
        CancellationToken cancellationToken = default)
    {
        options ??= new AniPaginationOptions();
        var catalog = await ReadCatalogAsync(cancellationToken);
        var words = (filter.Query ?? "").ToLowerInvariant().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        var found = catalog.Media
            .Where(m => filter.Type is null || m.Type == filter.Type)
            .Where(m => filter.Format is null || m.Format == filter.Format)
            .Where(m => filter.CountryOfOrigin is null || m.CountryOfOrigin == filter.CountryOfOrigin)
            .Where(m => words.All(w => m.Title.AllTitles.Any(t => t.ToLowerInvariant().Contains(w))));
        found = filter.Sort switch
        {
            MediaSort.Popularity => found.OrderByDescending(m => m.Popularity),
            MediaSort.UpdatedAt => found.OrderByDescending(m => m.UpdatedAt),
            MediaSort.Score => found.OrderByDescending(m => m.MeanScore),
            _ => found,
        };
        var all = found.ToList();
        var page = all.Skip((options.PageIndex - 1) * options.PageSize).Take(options.PageSize).ToArray();
        return new AniPagination<Media>(page, options.PageIndex * options.PageSize < all.Count);
    }

    public async Task<Media> GetMediaAsync(int mediaId, CancellationToken cancellationToken = default) =>
        (await ReadCatalogAsync(cancellationToken)).Media.FirstOrDefault(m => m.Id == mediaId);

    /// <summary>The medias of the given type in the signed-in user's list.</summary>
    public async Task<Media[]> GetUserEntriesAsync(MediaType type, CancellationToken cancellationToken = default)
    {
        var user = await GetAuthenticatedUserAsync(cancellationToken);
        var catalog = await ReadCatalogAsync(cancellationToken);
        var ids = type == MediaType.Anime ? _user.AnimeList : _user.MangaList;
        return ids.Select(id => catalog.Media.FirstOrDefault(m => m.Id == id)).Where(m => m is not null).ToArray();
    }

    static async Task<Catalog> ReadCatalogAsync(CancellationToken cancellationToken)
    {
        var path = Environment.GetEnvironmentVariable("ANILIST_CATALOG");
        if (string.IsNullOrEmpty(path) || !File.Exists(path))
            throw new HttpRequestException("AniList is unreachable: no catalog file is set in ANILIST_CATALOG.");
        await using var stream = File.OpenRead(path);
        return await JsonSerializer.DeserializeAsync<Catalog>(stream, JsonOptions, cancellationToken) ?? new Catalog();
    }

    class Catalog
    {
        public List<Media> Media { get; set; } = new();
        public List<CatalogUser> Users { get; set; } = new();
    }

    class CatalogUser : User
    {
        public string Token { get; set; }
        public int[] AnimeList { get; set; } = [];
        public int[] MangaList { get; set; } = [];
    }
}

public class SearchMediaFilter
{
    public string Query { get; set; }
    public MediaType? Type { get; set; }
    public MediaFormat? Format { get; set; }
    public MediaSort? Sort { get; set; }

    /// <summary>Two-letter country code; null takes every country.</summary>
    public string CountryOfOrigin { get; set; }
}

public class AniPaginationOptions
{
    public AniPaginationOptions(int pageIndex = 1, int pageSize = 20)
    {
        PageIndex = pageIndex;
        PageSize = pageSize;
    }

    public int PageIndex { get; }
    public int PageSize { get; }
}

public class AniPagination<T>(T[] data, bool hasNextPage)
{
    public T[] Data { get; } = data;
    public bool HasNextPage { get; } = hasNextPage;
}
