// Replacement written for this project for NHibernate.Mapping.Attributes, a library that no
// registry here serves: the mapping attributes the entities carry and HbmSerializer, which
// turns them into hbm XML for NHibernate.
namespace NHibernate.Mapping.Attributes
{
    /// <summary>
    /// The usage attribute of &lt;cache&gt;.
    /// </summary>
    public enum CacheUsage
    {
        ReadOnly,
        ReadWrite,
        NonstrictReadWrite,
        Transactional
    }
}
