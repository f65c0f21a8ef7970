// Replacement written for this project for NHibernate.Mapping.Attributes, a library that no
// registry here serves: the mapping attributes the entities carry and HbmSerializer, which
// turns them into hbm XML for NHibernate.
namespace NHibernate.Mapping.Attributes
{
    /// <summary>
    /// The include attribute of &lt;cache&gt;: which properties the cache holds. Lazy is written
    /// as NHibernate's default, all.
    /// </summary>
    public enum CacheInclude
    {
        All,
        NonLazy,
        Lazy
    }
}
