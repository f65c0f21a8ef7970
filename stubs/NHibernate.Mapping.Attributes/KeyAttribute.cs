// Replacement written for this project for NHibernate.Mapping.Attributes, a library that no
// registry here serves: the mapping attributes the entities carry and HbmSerializer, which
// turns them into hbm XML for NHibernate.
using System;

namespace NHibernate.Mapping.Attributes
{
    /// <summary>
    /// The foreign key column of a collection (&lt;key column="..."&gt;).
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
    public class KeyAttribute : BaseAttribute
    {
        public KeyAttribute(int position)
            : base(position)
        {
        }

        public string Column { get; set; }
    }
}
