/*
 * Builds a small panel that shows which records the current page covers and the total count, such
 * as "11-20 共 95", from the page index, page size and record total of an IPagingDataSet.
 */
using System.Web;
using System.Web.Mvc;
using System.Web.Mvc.Html;
using System.Web.Routing;
using Brivivel.Database.Paging;
using Brivivel.Environment;

namespace System.Web.Mvc
{
    public static class HtmlHelperPagingResultsExtensions
    {
        /// <summary>
        /// A non-null htmlAttributes replaces the default "pull-right form-inline" classes instead
        /// of adding to them.
        /// </summary>
        public static MvcHtmlString PagingResults(this HtmlHelper htmlHelper, IPagingDataSet pagingDataSet, object htmlAttributes = null)
        {           

            TagBuilder panel = new TagBuilder("div");
            if (htmlAttributes == null) 
            {
                panel.AddCssClass("pull-right form-inline");
            }
            else
            { 
                panel.MergeAttributes(new RouteValueDictionary(htmlAttributes));
            }

            //显示记录 1-10 共 l111
            long beginNumber = (pagingDataSet.PageIndex - 1) * pagingDataSet.PageSize + 1;
            // The last page is capped at the total, e.g. PageIndex 10, PageSize 10, TotalRecords
            // 95 gives 91-100, capped to 91-95. Nothing caps beginNumber, so an empty set renders
            // "1-0 共 0".
            long endNumber = pagingDataSet.PageIndex * pagingDataSet.PageSize;
            if (endNumber > pagingDataSet.TotalRecords)
                endNumber = pagingDataSet.TotalRecords;

            TagBuilder label = new TagBuilder("label");
            // Only numbers go into the label, so its inner HTML is not encoded.
            label.InnerHtml = string.Format("{0}-{1} 共 {2}", beginNumber, endNumber, pagingDataSet.TotalRecords);
            panel.InnerHtml = label.ToString() + "&nbsp;";

            return MvcHtmlString.Create(panel.ToString());
        }    
    }
}
