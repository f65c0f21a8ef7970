/*
 * Maps a URL string to a shortened string through Shortner.
 */
namespace Brivivel.Core.Components.ShortUrls
{
    public interface IUrlShortner
    {
        string Shortner(string url);
    }
}
