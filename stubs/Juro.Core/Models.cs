// Stand-in for the Juro.Core models (not served): the members the app reads and binds.
namespace Juro.Core.Models.Anime
{
    public interface IAnimeInfo
    {
        string Id { get; }
        string Title { get; }
        string Image { get; }
    }

    public class AnimeInfo : IAnimeInfo
    {
        public string Id { get; set; }
        public string Title { get; set; }
        public string Image { get; set; }
    }

    public class Episode
    {
        public string Id { get; set; }
        public float Number { get; set; }
        public string Name { get; set; }
        public string Image { get; set; }

        /// <summary>How much of the episode was watched, in percent.</summary>
        public float Progress { get; set; }
    }
}

namespace Juro.Core.Models.Videos
{
    public class VideoServer
    {
        public string Name { get; set; }
        public string Embed { get; set; }
    }

    public class VideoSource
    {
        public string Title { get; set; }
        public string VideoUrl { get; set; }
    }
}

namespace Juro.Core.Models.Manga
{
    public interface IMangaResult
    {
        string Id { get; }
        string Title { get; }
        string Image { get; }
        Dictionary<string, string> Headers { get; }
    }

    public class MangaResult : IMangaResult
    {
        public string Id { get; set; }
        public string Title { get; set; }
        public string Image { get; set; }
        public Dictionary<string, string> Headers { get; set; } = new();
    }

    public interface IMangaChapter
    {
        string Id { get; }
        string Title { get; }
        string Url { get; }
    }

    public class MangaChapter : IMangaChapter
    {
        public string Id { get; set; }
        public string Title { get; set; }
        public string Url { get; set; }
    }
}
