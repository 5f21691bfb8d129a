namespace Anikin.Models;

public class ProviderModel
{
    public string Key { get; set; }
    public string Name { get; set; }
    public bool IsSelected { get; set; }
}

/// <summary>A named group of a grouped list.</summary>
public class Group<T>(string name, IEnumerable<T> items) : List<T>(items)
{
    public string Name { get; } = name;
}
