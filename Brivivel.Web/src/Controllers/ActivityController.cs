/*
 * Serves the activity feed as partial views. _Activities only hands its filter arguments to its
 * view through ViewData. _NewActivities and _MoreActivities fetch activities from the injected
 * ActivityService, drop repeats that share the same source and item key, and render the rest with
 * the shared _ActivityList view. When the owner tenant type is the user type, both fetching
 * actions replace the supplied ownerId with the signed-in user's id, so a user-owned feed shows
 * the caller's own activities.
 */
using Brivivel.Core.Components.Activities;
using Brivivel.Core.Components.Users;
using Brivivel.Core.TenantTypes;
using Brivivel.Database.Paging;
using Brivivel.Core.Security.Authorize;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace Brivivel.Web.Controllers
{
    /// <summary>
    /// 活动
    /// </summary>
    [UserAuthorize()]
    public class ActivityController : Controller
    {
        /// <summary>
        /// Assigned from outside the class; both fetching actions call it.
        /// </summary>
        public ActivityService activityService { get; set; }

        /// <summary>
        /// 活动列表
        /// </summary>
        /// <param name="ownerTenantTypeId"></param>
        /// <param name="ownerId"></param>
        /// <param name="activityTenantTypeId"></param>
        /// <param name="activityItemKey"></param>
        /// <returns></returns>
        public ActionResult _Activities(string ownerTenantTypeId, long ownerId = 0, string activityTenantTypeId = null, string activityItemKey = null)
        {
            // The filters are stored unchanged and nothing is looked up here; ownerId is 0 when
            // the request omits it.
            ViewData["ownerTenantTypeId"] = ownerTenantTypeId;
            ViewData["ownerId"] = ownerId;
            ViewData["activityTenantTypeId"] = activityTenantTypeId;
            ViewData["activityItemKey"] = activityItemKey;

            return View();
        }

        /// <summary>
        /// 最新活动
        /// </summary>
        /// <param name="ownerTenantTypeId"></param>
        /// <param name="ownerId"></param>
        /// <param name="activityTenantTypeId"></param>
        /// <param name="activityItemKey"></param>
        /// <param name="lastActivityId"></param>
        /// <returns></returns>
        public ActionResult _NewActivities(string ownerTenantTypeId, long ownerId = 0, string activityTenantTypeId = null, string activityItemKey = null, long lastActivityId = 0)
        {
            // For user-owned feeds, any ownerId sent with the request is ignored and the current
            // user's id is used instead.
            if (ownerTenantTypeId == TenantTypeIds.Instance().User())
            {
                ownerId = UserContext.CurrentUser.UserId;
            }

            // lastActivityId is passed straight to the service; when the request omits it, the
            // service receives 0.
            IEnumerable<Activity> activities = activityService.GetNewActivities(ownerId, ownerTenantTypeId, activityTenantTypeId, activityItemKey, lastActivityId);

            //过滤掉重复活动
            List<Activity> activityList = new List<Activity>();
            if (activities != null && activities.Any())
            {
                foreach (Activity activity in activities)
                {
                    // Keeps only the first activity seen for each combination of SourceId,
                    // SourceTenantTypeId and ActivityItemKey. For example, of two entries with the
                    // same source, tenant type and key, only the earlier one in the sequence is
                    // kept. Each check scans the growing list, so the cost grows with the square
                    // of the count.
                    if (!activityList.Any((n) => { return n.SourceId == activity.SourceId && n.SourceTenantTypeId == activity.SourceTenantTypeId && n.ActivityItemKey == activity.ActivityItemKey; }))
                    {
                        activityList.Add(activity);
                    }
                }
            }

            if (activityList.Any())
            {
                // lastActivityId for the view is the id of the first kept activity, in the order
                // the service returned them.
                ViewData["lastActivityId"] = activityList.First().Id;

                return View("_ActivityList", activityList);
            }

            // With nothing new, an empty response is returned instead of an empty list view.
            return new EmptyResult();
        }

        /// <summary>
        /// 查看更多动态
        /// </summary>
        /// <param name="ownerTenantTypeId"></param>
        /// <param name="ownerId"></param>
        /// <param name="activityTenantTypeId"></param>
        /// <param name="activityItemKey"></param>
        /// <param name="pageIndex"></param>
        /// <returns></returns>
        public ActionResult _MoreActivities(string ownerTenantTypeId, long ownerId = 0, string activityTenantTypeId = null, string activityItemKey = null, int pageIndex = 1)
        {
            if (ownerTenantTypeId == TenantTypeIds.Instance().User())
            {
                ownerId = UserContext.CurrentUser.UserId;
            }

            // The page size is fixed at 10.
            PagingDataSet<Activity> activities = activityService.GetOwnerActivities(ownerId, ownerTenantTypeId, activityTenantTypeId, activityItemKey, 10, pageIndex);

            ViewData["pageIndex"] = activities.PageIndex;
            // hasMore comes from the service's paging before any filtering. For example, page 2 of
            // 3 gives true even if duplicates shrink this page below 10 items.
            ViewData["hasMore"] = (activities.PageIndex < activities.PageCount);

            //过滤掉重复活动
            List<Activity> activityList = new List<Activity>();
            // Same duplicate filter as _NewActivities, but it only looks within this page, so a
            // repeat of an item on an earlier page stays.
            if (activities.Any())
            {
                foreach (Activity activity in activities)
                {
                    if (!activityList.Any((n) => { return n.SourceId == activity.SourceId && n.SourceTenantTypeId == activity.SourceTenantTypeId && n.ActivityItemKey == activity.ActivityItemKey; }))
                    {
                        activityList.Add(activity);
                    }
                }
            }
            // An empty list still renders the view, unlike _NewActivities, which returns an empty
            // result.
            return View("_ActivityList", activityList);
        }
    }
}
