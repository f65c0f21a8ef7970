// Replacement written for this project for NHibernate.Mapping.Attributes, a library that no
// registry here serves: the mapping attributes the entities carry and HbmSerializer, which
// turns them into hbm XML for NHibernate.
using System;

namespace NHibernate.Mapping.Attributes
{
    /// <summary>
    /// Second-level cache setting of a class or collection (&lt;cache&gt;).
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
    public class CacheAttribute : BaseAttribute
    {
        public CacheAttribute(int position)
            : base(position)
        {
            Usage = CacheUsage.ReadWrite;
            Include = CacheInclude.All;
        }

        public CacheUsage Usage { get; set; }

        public CacheInclude Include { get; set; }
    }
}
