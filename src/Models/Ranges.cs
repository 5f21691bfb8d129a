using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using Jita.AniList.Enums;
using Jita.AniList.Models;

namespace Anikin.Models;

/// <summary>A chip of a range list: a media format on the home tabs, a run of episodes on the episodes page.</summary>
public partial class ItemRange : ObservableObject
{
    public string Name { get; init; }

    [ObservableProperty]
    public partial bool IsSelected { get; set; }
}

public partial class TypeRange : ItemRange
{
    public MediaFormat Format { get; init; }

    public ObservableCollection<Media> Medias { get; } = new();

    [ObservableProperty]
    public partial bool IsLoading { get; set; }
}

public class EpisodeRange : ItemRange
{
    public List<Juro.Core.Models.Anime.Episode> Episodes { get; init; }
}
