// Replacement written for this project for NHibernate.Mapping.Attributes, a library that no
// registry here serves: the mapping attributes the entities carry and HbmSerializer, which
// turns them into hbm XML for NHibernate.
using System;

namespace NHibernate.Mapping.Attributes
{
    /// <summary>
    /// Maps a collection property as a bag (&lt;bag&gt;); Key and OneToMany beside it give its
    /// foreign key and element class.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
    public class BagAttribute : BaseAttribute
    {
        public BagAttribute(int position)
            : base(position)
        {
            Lazy = CollectionLazy.True;
        }

        public bool Inverse { get; set; }

        public string Cascade { get; set; }

        public CollectionLazy Lazy { get; set; }
    }
}
