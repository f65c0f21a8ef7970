/*
 * Implements the generic repository on the session that SessionManager gives for the current
 * request or thread. Reads return lazy LINQ queries built on Session.Query. Each write calls Flush
 * straight away, so its SQL runs before the method returns. GetPagingData uses Fetch twice: once
 * for the total count and once for the ordered page.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Linq.Expressions;
using Brivivel.Database.Paging;
using NHibernate;
using NHibernate.Linq;

namespace Brivivel.Database.NHibernate
{
    /// <summary>
    /// IRepository on the session of the SessionManager (injected); each write is flushed at once,
    /// so it is in the database (or in the open transaction) when the call returns.
    /// </summary>
    public class Repository<T> : IRepository<T> where T : class
    {
        /// <summary>
        /// Must be set before any member is used, because every call gets its session through it.
        /// </summary>
        public SessionManager sessionManager { get; set; }

        protected ISession Session
        {
            get { return sessionManager.GetSession(); }
        }

        public virtual IQueryable<T> Table
        {
            get { return Session.Query<T>(); }
        }

        public virtual T Get(object id)
        {
            if (id == null)
            {
                return null;
            }
            // The session wants the identifier in its mapped type (an int for a long key fails).
            Type idType = sessionManager.GetIdentifierType(typeof(T));
            // For example, an int 5 for an entity whose identifier maps to long becomes 5L. A
            // value that cannot be converted throws from Convert.ChangeType.
            if (idType != null && !idType.IsInstanceOfType(id))
            {
                id = Convert.ChangeType(id, idType);
            }
            return Session.Get<T>(id);
        }

        public virtual T Get(Expression<Func<T, bool>> predicate)
        {
            return Table.Where(predicate).FirstOrDefault();
        }

        public virtual void Create(T entity)
        {
            ISession session = Session;
            session.Save(entity);
            session.Flush();
        }

        public virtual void Update(T entity)
        {
            ISession session = Session;
            // A detached entity is merged, which copies its state onto the session's own instance.
            // An attached one is already tracked and only needs the flush.
            if (!session.Contains(entity))
            {
                session.Merge(entity);
            }
            session.Flush();
        }

        public virtual void Delete(T entity)
        {
            ISession session = Session;
            // The session deletes only an instance it tracks, so a detached entity is swapped for
            // the copy that Merge returns.
            session.Delete(session.Contains(entity) ? entity : session.Merge(entity));
            session.Flush();
        }

        public virtual IQueryable<T> Fetch(Expression<Func<T, bool>> predicate)
        {
            return Table.Where(predicate);
        }

        public virtual IQueryable<T> Fetch(Expression<Func<T, bool>> predicate, Action<Orderable<T>> order)
        {
            var orderable = new Orderable<T>(Fetch(predicate));
            // With no order action the query stays unordered, so the row order is whatever the
            // database returns.
            if (order != null)
            {
                order(orderable);
            }
            return orderable.Queryable;
        }

        public virtual PagingDataSet<T> GetPagingData(Expression<Func<T, bool>> predicate, Action<Orderable<T>> order, int pageIndex, int pageSize)
        {
            if (pageIndex < 1)
            {
                pageIndex = 1;
            }
            Stopwatch stopwatch = Stopwatch.StartNew();
            // Count and page are two separate queries. For example, pageIndex 3 with pageSize 20
            // skips 40 rows and takes 20. QueryDuration covers both queries.
            long totalRecords = Fetch(predicate).LongCount();
            var items = Fetch(predicate, order).Skip((pageIndex - 1) * pageSize).Take(pageSize).ToList();
            stopwatch.Stop();
            return new PagingDataSet<T>(items)
            {
                PageIndex = pageIndex,
                PageSize = pageSize,
                TotalRecords = totalRecords,
                QueryDuration = stopwatch.Elapsed.TotalSeconds
            };
        }
    }
}
