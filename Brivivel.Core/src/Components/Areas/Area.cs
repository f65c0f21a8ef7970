/*
 * Maps a row of the cached Area table, keyed by its string Code, and places it in a tree through
 * ParentCode, Depth and a slash-separated Path of ancestor codes.
 */
using Brivivel.Caching;
using Brivivel.Core.Components.Areas;
using Brivivel.Database.Entities;
using Brivivel.Database.PetaPoco;
using Brivivel.Environment;
using Brivivel.Utilities;
using System;
using System.Linq;

namespace Brivivel.Core.Components.Areas
{
    [Serializable]
    [PrimaryKey("Code", autoIncrement = false), TableName("Area"), CacheSetting(true)]
    public class Area : IEntity
    {
        public string Code { get; set; }
        public string ParentCode { get; set; }
        public int Depth { get; set; }
        public string Path { get; set; }
        public string Name { get; set; }
        public string PostCode { get; set; }
        public int DisplayOrder { get; set; }

        #region
        object IEntity.EntityId
        {
            get { return Code; }
        }
        #endregion

        public bool HasChildren()
        {
            // Resolves AreaService from the container on each call; a null or empty child list,
            // including the null returned for an empty Code, means no children.
            AreaService areaService = DIContainer.Resolve<AreaService>();
            var children = areaService.GetChildAreas(this.Code);
            if (children == null)
                return false;
            if (children.Count() == 0)
                return false;
            return true;
        }
    }
}
