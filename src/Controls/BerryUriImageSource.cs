/*
 * Lets an image control load a picture whose request must carry extra headers. The image system
 * calls the Stream delegate, which fetches the current Uri with the current Headers and returns
 * the body as a stream.
 */
namespace Anikin.Controls;

/// <summary>An image from a url that needs request headers, such as a provider's Referer.</summary>
public class BerryUriImageSource : StreamImageSource
{
    /// <summary>
    /// One client is shared by every instance of this source.
    /// </summary>
    static readonly HttpClient Http = new();

    public static readonly BindableProperty UriProperty =
        BindableProperty.Create(nameof(Uri), typeof(Uri), typeof(BerryUriImageSource));

    public static readonly BindableProperty HeadersProperty =
        BindableProperty.Create(nameof(Headers), typeof(Dictionary<string, string>), typeof(BerryUriImageSource));

    public BerryUriImageSource()
    {
        // Uri and Headers are read when the image loads, not when the source is built, so values
        // that bindings set later still apply.
        Stream = async cancellationToken =>
        {
            using var request = new HttpRequestMessage(HttpMethod.Get, Uri);
            // A null Headers counts as no headers. TryAddWithoutValidation passes values through
            // without format checks.
            foreach (var header in Headers ?? [])
                request.Headers.TryAddWithoutValidation(header.Key, header.Value);
            var response = await Http.SendAsync(request, cancellationToken);
            // A non-success status throws here, so the image does not load. The whole body is
            // buffered in memory first.
            return new MemoryStream(await response.EnsureSuccessStatusCode().Content.ReadAsByteArrayAsync(cancellationToken));
        };
    }

    /// <summary>
    /// Lets XAML set Uri from a plain string.
    /// </summary>
    [System.ComponentModel.TypeConverter(typeof(Microsoft.Maui.Controls.UriTypeConverter))]
    public Uri Uri
    {
        get => (Uri)GetValue(UriProperty);
        set => SetValue(UriProperty, value);
    }

    public Dictionary<string, string> Headers
    {
        get => (Dictionary<string, string>)GetValue(HeadersProperty);
        set => SetValue(HeadersProperty, value);
    }
}
