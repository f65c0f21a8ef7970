namespace Brivivel.Search
{
    /// <summary>
    /// A full-text searcher of one kind of item (users, tags, ...): its name, its index folder,
    /// the engine that holds the index, and the rebuild of that index from the item store.
    /// </summary>
    public interface ISearcher
    {
        /// <summary>
        /// Display name, also the key by which the control panel picks a searcher to rebuild.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Physical folder of the index.
        /// </summary>
        string IndexPath { get; }

        /// <summary>
        /// The engine that writes and searches the index.
        /// </summary>
        ISearchEngine SearchEngine { get; }

        /// <summary>
        /// Rebuilds the whole index from the items as they are stored now.
        /// </summary>
        void RebuildIndex();
    }
}
