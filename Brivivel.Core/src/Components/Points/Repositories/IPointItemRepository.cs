/*
 * Declares point item storage with one query, filtered by an application id that may be null.
 */
using Brivivel.Core.Components.Points.Models;
using Brivivel.Database.Repositories;
using System.Collections.Generic;

namespace Brivivel.Core.Components.Points.Repositories
{
    public interface IPointItemRepository : IRepository<PointItem>
    {
        IEnumerable<PointItem> GetPointItems(int? applicationId);
    }
}
