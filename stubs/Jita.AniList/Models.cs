// Stand-in for the Jita.AniList models and enums (not served): the members the app reads.
namespace Jita.AniList.Enums
{
    public enum MediaType { Anime, Manga }

    public enum MediaFormat { Tv, TvShort, Movie, Special, Ova, Ona, Music, Manga, Novel, OneShot }

    public enum MediaSort { Popularity, UpdatedAt, Score }

    public enum MediaStatus { Finished, Releasing, NotYetReleased, Cancelled, Hiatus }
}

namespace Jita.AniList.Models
{
    using Jita.AniList.Enums;

    public class Media
    {
        public int Id { get; set; }
        public MediaType Type { get; set; }
        public MediaFormat? Format { get; set; }
        public string CountryOfOrigin { get; set; }
        public MediaStatus? Status { get; set; }
        public int Popularity { get; set; }
        public DateTimeOffset UpdatedAt { get; set; }
        public int? MeanScore { get; set; }
        public string[] Genres { get; set; } = [];
        public MediaTitle Title { get; set; } = new();
        public MediaCover Cover { get; set; } = new();
        public Uri BannerImageUrl { get; set; }
        public Uri Url { get; set; }
    }

    public class MediaTitle
    {
        public string RomajiTitle { get; set; }
        public string EnglishTitle { get; set; }
        public string NativeTitle { get; set; }

        /// <summary>The English title where there is one, else the romaji one.</summary>
        public string PreferredTitle => EnglishTitle ?? RomajiTitle ?? NativeTitle;

        internal IEnumerable<string> AllTitles => new[] { RomajiTitle, EnglishTitle, NativeTitle }.Where(t => t is not null);
    }

    public class MediaCover
    {
        public Uri ExtraLargeImageUrl { get; set; }
        public Uri LargeImageUrl { get; set; }
    }

    public class User
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public UserAvatar Avatar { get; set; } = new();
    }

    public class UserAvatar
    {
        public Uri LargeImageUrl { get; set; }
    }
}
