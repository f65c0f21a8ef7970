/*
 * Turns a URL into ParsedMedia, tagged by a Keyword string.
 */
namespace Brivivel.Core.Components.ParsedMedia
{
    public interface IMediaParser
    {
        string Keyword { get; }

        ParsedMedia Parser(string url);
    }
}
