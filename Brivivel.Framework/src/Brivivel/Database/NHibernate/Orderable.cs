using System;
using System.Linq;
using System.Linq.Expressions;

namespace Brivivel.Database.NHibernate
{
    /// <summary>
    /// Sort order given to a repository query: each Asc or Desc adds a key, the first one sorting
    /// and the later ones breaking ties.
    /// </summary>
    public class Orderable<T>
    {
        private IQueryable<T> queryable;
        private bool ordered;

        public Orderable(IQueryable<T> queryable)
        {
            this.queryable = queryable;
        }

        /// <summary>The query with the order applied.</summary>
        public IQueryable<T> Queryable
        {
            get { return queryable; }
        }

        public Orderable<T> Asc<TKey>(Expression<Func<T, TKey>> keySelector)
        {
            queryable = ordered ? ((IOrderedQueryable<T>)queryable).ThenBy(keySelector) : queryable.OrderBy(keySelector);
            ordered = true;
            return this;
        }

        public Orderable<T> Desc<TKey>(Expression<Func<T, TKey>> keySelector)
        {
            queryable = ordered ? ((IOrderedQueryable<T>)queryable).ThenByDescending(keySelector) : queryable.OrderByDescending(keySelector);
            ordered = true;
            return this;
        }
    }
}
