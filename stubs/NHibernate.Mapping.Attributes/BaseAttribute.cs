// Replacement written for this project for NHibernate.Mapping.Attributes, a library that no
// registry here serves: the mapping attributes the entities carry and HbmSerializer, which
// turns them into hbm XML for NHibernate.
using System;

namespace NHibernate.Mapping.Attributes
{
    /// <summary>
    /// Base of the mapping attributes: Position orders the attributes of one member (e.g. Id 0,
    /// Generator 1) when their elements are written.
    /// </summary>
    public abstract class BaseAttribute : Attribute
    {
        protected BaseAttribute()
        {
        }

        protected BaseAttribute(int position)
        {
            Position = position;
        }

        public int Position { get; set; }
    }
}
