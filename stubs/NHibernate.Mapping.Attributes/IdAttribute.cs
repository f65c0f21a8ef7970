// Replacement written for this project for NHibernate.Mapping.Attributes, a library that no
// registry here serves: the mapping attributes the entities carry and HbmSerializer, which
// turns them into hbm XML for NHibernate.
using System;

namespace NHibernate.Mapping.Attributes
{
    /// <summary>
    /// Maps the identifier property (&lt;id&gt;); the Generator attribute beside it says how it is
    /// made.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
    public class IdAttribute : BaseAttribute
    {
        public IdAttribute(int position)
            : base(position)
        {
        }

        /// <summary>The property name.</summary>
        public string Name { get; set; }

        /// <summary>The identifier value of an entity not yet saved.</summary>
        public string UnsavedValue { get; set; }
    }
}
