using System;
using System.Linq;
using System.Linq.Expressions;
using Brivivel.Database.Paging;

namespace Brivivel.Database.NHibernate
{
    /// <summary>
    /// Reads and writes the NHibernate-mapped entities of one type in the current session.
    /// </summary>
    public interface IRepository<T> where T : class
    {
        /// <summary>All entities, as a query to refine.</summary>
        IQueryable<T> Table { get; }

        /// <summary>The entity with the identifier, or null.</summary>
        T Get(object id);

        /// <summary>The first entity that matches, or null.</summary>
        T Get(Expression<Func<T, bool>> predicate);

        void Create(T entity);

        void Update(T entity);

        void Delete(T entity);

        /// <summary>The entities that match, as a query.</summary>
        IQueryable<T> Fetch(Expression<Func<T, bool>> predicate);

        /// <summary>The entities that match, in the given order.</summary>
        IQueryable<T> Fetch(Expression<Func<T, bool>> predicate, Action<Orderable<T>> order);

        /// <summary>One page (from 1) of the entities that match, in the given order.</summary>
        PagingDataSet<T> GetPagingData(Expression<Func<T, bool>> predicate, Action<Orderable<T>> order, int pageIndex, int pageSize);
    }
}
