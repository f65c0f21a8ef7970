// Replacement written for this project for NHibernate.Mapping.Attributes, a library that no
// registry here serves: the mapping attributes the entities carry and HbmSerializer, which
// turns them into hbm XML for NHibernate.
using System;

namespace NHibernate.Mapping.Attributes
{
    /// <summary>
    /// The element class of a one-to-many collection (&lt;one-to-many class="..."&gt;).
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
    public class OneToManyAttribute : BaseAttribute
    {
        public OneToManyAttribute(int position)
            : base(position)
        {
        }

        public System.Type ClassType { get; set; }
    }
}
