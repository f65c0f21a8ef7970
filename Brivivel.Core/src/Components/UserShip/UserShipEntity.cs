/*
 * Defines the stored link between a parent user and a child user, mapped through NHibernate
 * attributes to the UserShip table with non-strict read-write caching. It also defines two string
 * keys that tag the invitation requests for such links. Both keys ignore the RequestType instance
 * and return fixed strings, so request types are matched by plain string comparison.
 */
using System;
using Brivivel.Core.Components.Requests;

namespace Brivivel.Core.Components.UserShip
{
    public static class RequestTypeExtention
    {
        public static string UserShipAddSuperior(this RequestType requestType)
        {
            return "UserShipAddSuperior";
        }

        public static string UserShipAddSubordinate(this RequestType requestType)
        {
            return "UserShipAddSubordinate";
        }
    }

    [NHibernate.Mapping.Attributes.Class(0, Table = "UserShip")]
    [NHibernate.Mapping.Attributes.Cache(1, Usage = NHibernate.Mapping.Attributes.CacheUsage.NonstrictReadWrite, Include = NHibernate.Mapping.Attributes.CacheInclude.NonLazy)]
    public class UserShipEntity
    {
        [NHibernate.Mapping.Attributes.Id(0, Name = "Id")]
        [NHibernate.Mapping.Attributes.Generator(1, Class = "native")]
        public virtual long Id { get; set; }

        [NHibernate.Mapping.Attributes.Property]
        public virtual long ParentUserId { get; set; }

        [NHibernate.Mapping.Attributes.Property]
        public virtual long ChildUserId { get; set; }

        [NHibernate.Mapping.Attributes.Property]
        public virtual UserShipStatus Status { get; set; }

        [NHibernate.Mapping.Attributes.Property]
        public virtual DateTime DateCreated { get; set; }

        /// <summary>
        /// Shallow copy of every mapped value, Id included, so the copy refers to the same row.
        /// </summary>
        public virtual UserShipEntity Clone()
        {
            return (UserShipEntity)this.MemberwiseClone();
        }

    }
}
