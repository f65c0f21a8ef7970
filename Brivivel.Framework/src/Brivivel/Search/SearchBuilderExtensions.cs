using Lucene.Net.Search;

namespace Brivivel.Search
{
    /// <summary>
    /// SearchBuilder.BuildQuery for callers that pass out rather than ref variables (C# cannot
    /// overload a method on ref against out).
    /// </summary>
    public static class SearchBuilderExtensions
    {
        public static void BuildQuery(this SearchBuilder builder, out Query query, out Filter filter, out Sort sort)
        {
            query = null;
            filter = null;
            sort = null;
            builder.BuildQuery(ref query, ref filter, ref sort);
        }
    }
}
