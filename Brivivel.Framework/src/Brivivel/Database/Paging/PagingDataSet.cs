/*
 * Holds one page of items as a read-only list copied from the input, with a null input giving an
 * empty list. PageIndex, PageSize, TotalRecords and QueryDuration are plain settable facts, and
 * PageCount is derived from two of them.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Brivivel.Database.Paging
{
    /// <summary>
    /// One page of results with its paging facts.
    /// </summary>
    [Serializable]
    public class PagingDataSet<T> : ReadOnlyCollection<T>, IPagingDataSet
    {
        public PagingDataSet(IEnumerable<T> entities)
            : base(entities == null ? new List<T>() : entities.ToList())
        {
            PageIndex = 1;
        }

        public int PageIndex { get; set; }

        public int PageSize { get; set; }

        public long TotalRecords { get; set; }

        public int PageCount
        {
            get
            {
                // A page size of zero or less counts as one page holding every row, or no page
                // when there are no rows.
                if (PageSize <= 0)
                {
                    return TotalRecords > 0 ? 1 : 0;
                }
                // Rounds up: 25 records at size 10 give (25 + 9) / 10 = 3 pages.
                return (int)((TotalRecords + PageSize - 1) / PageSize);
            }
        }

        public double QueryDuration { get; set; }
    }
}
