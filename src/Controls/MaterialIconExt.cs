namespace MaterialDesign;

/// <summary>Glyphs of the Material icon font.</summary>
public enum MaterialIcon
{
    TV = 0xE333,
    Person = 0xE7FD,
    Book = 0xE865,
}

/// <summary>{materialDesign:MaterialIconExt TV} gives the glyph of the icon.</summary>
[ContentProperty(nameof(Icon))]
public class MaterialIconExt : IMarkupExtension<string>
{
    public MaterialIcon Icon { get; set; }

    public string ProvideValue(IServiceProvider serviceProvider) => ((char)Icon).ToString();

    object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider) => ProvideValue(serviceProvider);
}
