/*
 * Reads the area tree with cached queries; each result list is stored in cacheService under a key
 * built from the arguments and reused on later calls.
 */
using Brivivel.Database.PetaPoco;
using Brivivel.Database.Repositories;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Brivivel.Core.Components.Areas.Repositories
{
    public class AreaRepository : Repository<Area>, IAreaRepository
    {
        public IEnumerable<Area> GetChildAreas(string parentCode = null, bool isIncludeChild = false)
        {
            string cacheKey = string.Format("GetAreas::parentCode-{0};isIncludeChild-{1}", parentCode, isIncludeChild);
            var entities = cacheService.Get<IEnumerable<Area>>(cacheKey);
            if (entities == null)
            {
                Sql sql = Sql.Builder;
                // With descendants requested, matches every area whose Path starts with the
                // parent's Path plus its Code and a slash, e.g. Path "/A/" and Code B give
                // "/A/B/%"; an empty parentCode adds no filter and returns all areas.
                if (isIncludeChild)
                {
                    if (!string.IsNullOrEmpty(parentCode))
                    {
                        Area parentArea = this.Get(parentCode);
                        string prefix = parentArea.Path + parentCode + "/";
                        sql = Sql.Builder.Where("Path like @0", prefix + "%");
                    }
                }
                else
                    sql.Where("ParentCode=@0", string.IsNullOrEmpty(parentCode) ? string.Empty : parentCode);

                sql.OrderBy("DisplayOrder");

                entities = CreateDAO().Fetch<Area>(sql);
                cacheService.Add(cacheKey, entities);
            }
            return entities;
        }
        public IEnumerable<Area> GetAncestorAreas(string areaCode)
        {
            string cacheKey = string.Format("GetAncestorAreas::areaCode-{0};", areaCode);

            var entities = cacheService.Get<IEnumerable<Area>>(cacheKey);
            if (entities == null)
            {
                Area area = this.Get(areaCode);
                var path = area.Path;
                // Trims the outer slashes and splits the Path into ancestor codes, e.g. "/A/B/"
                // gives A and B; ordering by Depth then returns them root first.
                var pathArray = path.Trim(new char[] { '/' }).Split(new char[] { '/' });

                Sql sql = Sql.Builder.Where("Code in (@codeArray)", new { codeArray = pathArray });
                sql.OrderBy("Depth");

                entities = CreateDAO().Fetch<Area>(sql);
                cacheService.Add(cacheKey, entities);
            }
            return entities;
        }
    }
}
