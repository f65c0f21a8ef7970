/*
 * Stores a ParsedMedia row only when no row with the same Alias exists, running the check and the
 * insert on one shared connection.
 */
using System.Linq;
using Brivivel.Database.Repositories;
using Brivivel.Database.PetaPoco;

namespace Brivivel.Core.Components.ParsedMedia.Repositories
{
    public class ParsedMediaRepository : Repository<Brivivel.Core.Components.ParsedMedia.ParsedMedia>, IParsedMediaRepository
    {
        /// <summary>
        /// Returns a boxed true only when the insert affects exactly one row. When the Alias
        /// already exists, the insert and OnInserted are skipped and result stays -1, so false is
        /// returned.
        /// </summary>
        public override object Insert(ParsedMedia entity)
        {
            PetaPocoDatabase db = CreateDAO();
            int result = -1;

          
            // Keeps the existence check and the insert on a single connection;
            // CloseSharedConnection below releases it.
            db.OpenSharedConnection();
            bool exists = db.Exists<ParsedMedia>((object)entity.Alias);
            if (!exists)
            {
                Sql sql = Sql.Builder;
                sql.Append("insert into ParsedMedia(Alias,Url,MediaType,Name,Description,ThumbnailUrl,PlayerUrl,SourceFileUrl,DateCreated) " +
                    "values(@0,@1,@2,@3,@4,@5,@6,@7,@8)"
                    , new object[] {
                           entity.Alias,
                           entity.Url,
                           entity.MediaType,
                           entity.Name,
                           entity.Description,
                           entity.ThumbnailUrl,
                           entity.PlayerUrl,
                           entity.SourceFileUrl,
                           entity.DateCreated
                   
                    });
                result = db.Execute(sql);
                base.OnInserted(entity);
            }
            db.CloseSharedConnection();
            return result == 1;
        }
    }
}
