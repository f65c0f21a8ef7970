/*
 * Defines three PetaPoco-mapped tag entities. The first is a tag in a parent/child hierarchy, the
 * second a per-item tag link that carries a count, and the third a per-user record of a tag
 * applied to an item. Each is serializable, cache-enabled and keyed by an auto-increment Id. Each
 * exposes that Id as IEntity.EntityId.
 */
using System;
using Brivivel.Database.Entities;
using Brivivel.Database.PetaPoco;
using Brivivel.Caching;

    namespace Brivivel.Core.Components.Tags
    {
        [Serializable]
        [PrimaryKey("Id",autoIncrement=true)]
        [TableName("Tag")]
        [CacheSetting(true, PropertyNamesOfArea = "Id,TagName,ParentTagName,ParentId")]
        public class Tag:IEntity
        {
            public long Id { get; set; }

            public string TagName { get; set; }

            public long ParentId { get; set; }

            public string Path { get; set; }
            
            public int Depth { get; set; }

            public long? Logo { get; set; }

            public long DisplayOrder { get; set; }

            public string Description { get; set; }

            public long UserCreated { get; set; }

            public DateTime DateCreated { get; set; }

            public long? OwnerId { get; set; }

            public string TenantTypeId { get; set; }

            /// <summary>
            /// The Ignore attribute keeps EntityId out of PetaPoco's column mapping, because it
            /// only returns Id boxed.
            /// </summary>
            [Ignore]
            public object EntityId
            {
                get { return Id; }
            }
        }

        [Serializable]
        [PrimaryKey("Id", autoIncrement = true)]
        [TableName("TagReference")]
        [CacheSetting(true, PropertyNamesOfArea = "ReferenceId,ReferenceTenantTypeId,TagId")]
        public class TagReference:IEntity
        {
            public long Id { get; set; }

            public long TagId { get; set; }

            public string TagName { get; set; }

            /// <summary>
            /// Together with ReferenceTenantTypeId, this names the tagged item. Both are listed in
            /// the cache setting above along with TagId.
            /// </summary>
            public long ReferenceId { get; set; }

            public string ReferenceTenantTypeId { get; set; }

            public long ReferenceCount { get; set; }


            [Ignore]
            public object EntityId
            {
                get { return Id; }
            }

          
        }

        [Serializable]
        [CacheSetting(true)]
        [TableName("TagReferenceRecord")]
        [PrimaryKey("Id", autoIncrement = true)]
        public class TagReferenceRecord : IEntity
        {
            public long Id { get; set; }

            public long TagId { get; set; }

            /// <summary>
            /// When ReferenceTenantTypeId is the user tenant type, this holds a user id. The record
            /// repository deletes such rows, or moves them to another user, together with that
            /// user.
            /// </summary>
            public long ReferenceId { get; set; }

            public string ReferenceTenantTypeId { get; set; }

            /// <summary>
            /// Matched by the repository's user-data deletion and by its top-participant query.
            /// </summary>
            public long UserId { get; set; }

            [Ignore]
            public object EntityId
            {
                get { return Id; }
            }
        }
    }
