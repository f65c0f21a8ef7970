/*
 * Adds area tree lookups: children under an optional parent code, and ancestors of a given code.
 */
using Brivivel.Database.Repositories;
using System.Collections.Generic;
namespace Brivivel.Core.Components.Areas.Repositories
{
    public interface IAreaRepository : IRepository<Area>
    {
        IEnumerable<Area> GetChildAreas(string parentCode = null, bool isIncludeChild = false);
        IEnumerable<Area> GetAncestorAreas(string areaCode);
    }
}
