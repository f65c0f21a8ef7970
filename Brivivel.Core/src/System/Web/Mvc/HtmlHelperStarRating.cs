/*
 * Prepares and renders the StarRating display template for one object. It loads the object's
 * aggregate rating and the current user's own rating record. It then writes these, along with the
 * display flags, into the calling helper's ViewData under fixed keys that the template reads.
 * Because the keys go into the view's shared ViewData, a second call in the same view overwrites
 * the first call's values.
 */
using System.Web;
using System.Web.Mvc;
using System.Web.Mvc.Html;
using Brivivel.Core.Components.Attachments;
using Brivivel.Core.Components.StarRating;
using Brivivel.Core.Components.Users;
using Brivivel.Core.Components.Wikies;
using Brivivel.Environment;

namespace System.Web.Mvc
{
    public static class HtmlHelperStarRating
    {
        public static MvcHtmlString StarRating(
            this HtmlHelper htmlHelper, 
            long objectId, 
            string tenantTypeId,
            long ownerId,
            bool showRatingResult = true,
            bool showRatingCount = true, 
            bool showComment = true,
            bool showInList = false)
        {
            //用于标示评分是否可编辑
            bool isReadOnly = false;

            var starRatingService = DIContainer.Resolve<StarRatingService>();
            User user = UserContext.CurrentUser;
            //已打分
            StarRatingResult ratingResult = starRatingService.GetStarRatingResult(objectId, tenantTypeId);
            // The lookup uses the current user's id together with the object id and tenant type,
            // so the record found belongs only to this user.
            StarRatingRecord ratingRecord = starRatingService.GetStarRatingRecord(user.UserId, objectId, tenantTypeId);
            //评分构件
            if (ratingRecord != null)
            {
                // An existing record from the current user switches the widget to read-only.
                isReadOnly = true;
            }

            htmlHelper.ViewData["isReadOnly"]=isReadOnly;
            htmlHelper.ViewData["showComment"]=showComment;
            htmlHelper.ViewData["showRatingResult"]=showRatingResult;
            htmlHelper.ViewData["showRatingCount"]=showRatingCount;
            htmlHelper.ViewData["ratingResult"]=ratingResult;
            htmlHelper.ViewData["objectId"] = objectId;
            htmlHelper.ViewData["tenantTypeId"] = tenantTypeId;
            htmlHelper.ViewData["showInList"]=showInList;
            htmlHelper.ViewData["ownerId"] = ownerId;

            return htmlHelper.DisplayForModel("StarRating");
        }
    }  
}
