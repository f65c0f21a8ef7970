namespace Brivivel.Database.Paging
{
    /// <summary>
    /// Paging facts of one page of results: which page, its size, how many rows in all, and how
    /// long the query took.
    /// </summary>
    public interface IPagingDataSet
    {
        /// <summary>Page number, from 1.</summary>
        int PageIndex { get; set; }

        int PageSize { get; set; }

        /// <summary>Rows over all pages.</summary>
        long TotalRecords { get; set; }

        /// <summary>Number of pages that TotalRecords fills.</summary>
        int PageCount { get; }

        /// <summary>Seconds the query took.</summary>
        double QueryDuration { get; set; }
    }
}
