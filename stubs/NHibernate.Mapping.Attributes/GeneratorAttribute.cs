// Replacement written for this project for NHibernate.Mapping.Attributes, a library that no
// registry here serves: the mapping attributes the entities carry and HbmSerializer, which
// turns them into hbm XML for NHibernate.
using System;

namespace NHibernate.Mapping.Attributes
{
    /// <summary>
    /// The identifier generator of an Id (&lt;generator class="..."&gt;), e.g. native.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
    public class GeneratorAttribute : BaseAttribute
    {
        public GeneratorAttribute(int position)
            : base(position)
        {
        }

        public string Class { get; set; }
    }
}
