/*
 * Thin service over IAreaRepository for reading the area tree: single areas, roots, children or
 * descendants, and ancestors.
 */
using System.Collections.Generic;
using Brivivel.Core.Components.Areas.Repositories;

namespace Brivivel.Core.Components.Areas
{
    public class AreaService
    {
        public IAreaRepository areaRepository { get; set; }

        /// <summary>
        /// Active提供缓存！
        /// </summary>
        /// <param name="areaCode"></param>
        /// <returns></returns>
        public Area Get(string areaCode)
        {
            return areaRepository.Get(areaCode);
        }
        /// <summary>
        /// 可以缓存，但是Delete后需要清除缓存
        /// </summary>
        /// <returns></returns>
        public IEnumerable<Area> GetRootAreas()
        {
            // A null parent makes the repository match ParentCode equal to the empty string, so
            // roots are the rows with an empty ParentCode.
            return areaRepository.GetChildAreas(null);
        }
        public IEnumerable<Area> GetChildAreas(string parentCode, bool includeDescendant = false)
        {
            // Returns null rather than the roots for an empty parent; GetRootAreas serves the top
            // level.
            if (string.IsNullOrEmpty(parentCode))
                return null;

            return areaRepository.GetChildAreas(parentCode, includeDescendant);
        }
        public IEnumerable<Area> GetAncestorAreas(string areaCode)
        {
            return areaRepository.GetAncestorAreas(areaCode);
        }
    }
}
