/*
 * Serves JSON for the mobile messages and tasks view: badge counts, the user's activity feed,
 * notices and invitations. Each action reads the signed-in user from UserContext.CurrentUser,
 * passes its UserId to one of the services, and returns the result with AllowGet so the client can
 * use plain GET requests. Invitations are reshaped by _GetRequestData before serialization, and
 * the other lists go out as the services return them.
 */
using Brivivel.Core;
using Brivivel.Core.Components.Activities;
using Brivivel.Core.Components.Attachments;
using Brivivel.Core.Components.Notices;
using Brivivel.Core.Components.Requests;
using Brivivel.Core.Components.Users;
using Brivivel.Core.Security.Authorize;
using Brivivel.Core.TenantTypes;
using Brivivel.Database.Paging;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;

namespace Brivivel.Mobile.Controllers
{
    [UserAuthorize]
    public class InformationController : Controller
    {
        #region 服务和访问器
        /// <summary>
        /// The services are public settable properties that this class never assigns, so they must
        /// be set before any action runs.
        /// </summary>
        public AttachmentService attachmentService { get; set; }
        public ActivityService activityService { get; set; }
        public RequestService requestService { get; set; }
        public NoticeService noticeService { get; set; }
        #endregion

        #region 消息和任务列表视图
        #region 数据接口
        /// <summary>
        /// Returns both badge counts in one response, as the fields unhandledCount and
        /// requestCount, so the client needs only one call.
        /// </summary>
        public JsonResult _InfoCountData()
        {
            var user = UserContext.CurrentUser;
            var data = new
            {
                unhandledCount = noticeService.GetUnhandledCount(user.UserId),
                requestCount = requestService.GetUnhandledInvitationsCount(user.UserId)
            };
            return Json(data, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Pages through the user's own activities ten at a time, and requests page 1 when the
        /// query omits pageIndex.
        /// </summary>
        public JsonResult _ActivityListData(int pageIndex = 1)
        {
            var user = UserContext.CurrentUser;
            var list = activityService.GetOwnerActivities(user.UserId, ownerTenantTypeId: TenantTypeIds.Instance().User(), activityTenantTypeId: null, activityItemKey: null, pageSize: 10, pageIndex: pageIndex);// 获取用户的动态
            var result = activityService.GetActivityData(list);

            return Json(result, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Takes no paging values, only the lastActivityId the client sends, and returns the same
        /// activity shape as _ActivityListData.
        /// </summary>
        public JsonResult _NewActivityListData(long lastActivityId)
        {
            var user = UserContext.CurrentUser;
            var list = activityService.GetNewActivities(user.UserId, ownerTenantTypeId: TenantTypeIds.Instance().User(), activityTenantTypeId: null, activityItemKey: null, lastActivityId: lastActivityId);// 获取用户的动态
            var result = activityService.GetActivityData(list);

            return Json(result, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Notices come 50 per page, more than the other lists send.
        /// </summary>
        public JsonResult _NoticeListData(int pageIndex = 1)
        {
            var user = UserContext.CurrentUser;
            var notices = noticeService.GetNotices(user.UserId, false, pageSize: 50, pageIndex: pageIndex);

            return Json(notices, JsonRequestBehavior.AllowGet);
        }

        public JsonResult _RequestListData(int pageIndex = 1)
        {
            var user = UserContext.CurrentUser;

            var requests = requestService.GetAllInvitations(user.UserId, pageIndex, 10);

            var result = _GetRequestData(requests);

            return Json(result, JsonRequestBehavior.AllowGet);
        }
        #endregion

        #region 辅助方法
        /// <summary>
        /// The dictionary always holds pageIndex and pageSize. The list key is added only when the
        /// page has entries, so on an empty page the client gets no list at all. Each entry has the
        /// request id, the text rendered by RequestViewManager and the status.
        /// </summary>
        private Dictionary<string, object> _GetRequestData(PagingDataSet<RequestEntity> requests)
        {
            var dic = new Dictionary<string, object>();

            dic.Add("pageIndex", requests.PageIndex);
            dic.Add("pageSize", requests.PageSize);
            if (requests != null && requests.Any())
            {
                var list = new List<object>();
                foreach (var rq in requests)
                {
                    var data = new
                    {
                        requestId = rq.Id,
                        content = RequestViewManager.GetParsedView(rq),
                        status = rq.Status,
                    };
                    list.Add(data);
                }
                dic.Add("list", list);
            }

            return dic;
        }
        #endregion
        #endregion
    }
}
