/*
 * A repository for PointItem rows that reads either every item or only those of one application,
 * sorted by DisplayOrder.
 */
using Brivivel.Core.Components.Points.Models;
using Brivivel.Database.PetaPoco;
using Brivivel.Database.Repositories;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Brivivel.Core.Components.Points.Repositories
{
    public class PointItemRepository : Repository<PointItem>, IPointItemRepository
    {
        public IEnumerable<PointItem> GetPointItems(int? applicationId)
        {
            var sql = Sql.Builder;

            sql.Select("*").From("PointItem");

            // A null applicationId adds no filter, so items of all applications are returned; the
            // value is bound as parameter @0 rather than concatenated.
            if (applicationId != null) { sql.Where("ApplicationId = @0", applicationId.Value); }

            sql.OrderBy("DisplayOrder");

            return CreateDAO().Fetch<PointItem>(sql);
        }
    }
}
