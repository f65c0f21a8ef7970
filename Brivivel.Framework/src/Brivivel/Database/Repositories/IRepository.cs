using System.Collections.Generic;
using Brivivel.Database.Entities;

namespace Brivivel.Database.Repositories
{
    /// <summary>
    /// Reads and writes the entities of one type in their table (see Repository).
    /// </summary>
    public interface IRepository<TEntity> where TEntity : class, IEntity
    {
        /// <summary>Inserts the entity; returns its primary key.</summary>
        object Insert(TEntity entity);

        void Update(TEntity entity);

        /// <summary>Deletes the entity; returns the rows deleted.</summary>
        int Delete(TEntity entity);

        /// <summary>Deletes the entity with the key; returns the rows deleted.</summary>
        int DeleteByEntityId(object entityId);

        bool Exists(object entityId);

        /// <summary>The entity with the key, or null.</summary>
        TEntity Get(object entityId);

        /// <summary>Every entity, in the given ORDER BY order when one is given.</summary>
        IEnumerable<TEntity> GetAll(string orderBy = null);

        /// <summary>The entities with the keys, in the keys' order; missing ones are left out.</summary>
        IEnumerable<TEntity> PopulateEntitiesByEntityIds<TEntityId>(IEnumerable<TEntityId> entityIds);
    }
}
