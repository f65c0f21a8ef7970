// Replacement written for this project for NHibernate.Mapping.Attributes, a library that no
// registry here serves: the mapping attributes the entities carry and HbmSerializer, which
// turns them into hbm XML for NHibernate.
using System;

namespace NHibernate.Mapping.Attributes
{
    /// <summary>
    /// Maps a reference to another entity (&lt;many-to-one&gt;) through a foreign key column;
    /// Insert and Update false make it read-only. Without ClassType the property type is the class.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
    public class ManyToOneAttribute : BaseAttribute
    {
        public ManyToOneAttribute()
        {
            Insert = true;
            Update = true;
        }

        public string Column { get; set; }

        public bool Insert { get; set; }

        public bool Update { get; set; }

        public System.Type ClassType { get; set; }
    }
}
