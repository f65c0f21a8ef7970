// Replacement written for this project for NHibernate.Mapping.Attributes, a library that no
// registry here serves: the mapping attributes the entities carry and HbmSerializer, which
// turns them into hbm XML for NHibernate.
using System;

namespace NHibernate.Mapping.Attributes
{
    /// <summary>
    /// Maps a class to a table (&lt;class&gt;); without Table the class name is the table name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct, AllowMultiple = false)]
    public class ClassAttribute : BaseAttribute
    {
        public ClassAttribute()
        {
        }

        public ClassAttribute(int position)
            : base(position)
        {
        }

        public string Table { get; set; }
    }
}
