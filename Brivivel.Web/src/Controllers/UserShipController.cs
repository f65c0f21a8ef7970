/*
 * Shows and edits superior and subordinate links between users. UserShip loads a user's parents
 * and children and stores them as JSON strings in ViewBag, each with a link status toward the
 * current user. AddUserShip collects user ids, expands organization ids into their members and
 * creates links from the current user. It returns only the links that were added. DeleteUserShip
 * removes one link, and all link reads and writes go through usService.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using Newtonsoft.Json;
using Brivivel.Core.Security.Authorize;
using Brivivel.Core;
using Brivivel.Core.Components.KnowledgeManagement.Models;
using Brivivel.Core.Components.KnowledgeManagement;
using Brivivel.Core.Components.Requests;
using Brivivel.Core.Components.UserShip;
using Brivivel.Core.Components.Users;

namespace Brivivel.Web.Controllers
{
    [UserAuthorize]
    public class UserShipController : Controller
    {
        public UserShipService usService { get; set; }

        public UserService userService { get; set; }
        /// <summary>
        /// Parents and children are those of userId, but each status comes from the link between
        /// that person and the current user. For a parent the parent's id goes first; for a child
        /// the current user's id goes first.
        /// </summary>
        public ActionResult UserShip(long userId)
        {
            long currentUserId = UserContext.CurrentUser.UserId;
            //获取我有哪些上级
            var parents = from n in this.usService.GetParents(userId)
                          select new
                          {
                              uId = n.UserId,
                              name = n.TrueName,
                              detail = SiteUrls.Instance().UserProfile(n.UserId),
                              avatar = SiteUrls.Instance().UserAvatar(n.UserId, AvatarSizeType.Middle),
                              //获取我的邀请和上级状态
                              status = (int)usService.GetUserShipEntity(n.UserId, currentUserId).Status,
                              relation = "parent",
                          };
            // The query, including one GetUserShipEntity call per row, runs when it is serialized
            // here.
            ViewBag.Parents = JsonConvert.SerializeObject(parents);
            //获取我有哪些下级
            var children = from n in this.usService.GetChildren(userId)
                           select new
                           {
                               uId = n.UserId,
                               name = n.TrueName,
                               detail = SiteUrls.Instance().UserProfile(n.UserId),
                               avatar = SiteUrls.Instance().UserAvatar(n.UserId, AvatarSizeType.Middle),
                               status = (int)usService.GetUserShipEntity(currentUserId, n.UserId).Status,
                               relation = "child",
                           };
            ViewBag.Children = JsonConvert.SerializeObject(children);
            return View();
        }

        /// <summary>
        /// Returns the ids as plain comma-separated text, for example 3,5,7.
        /// </summary>
        public ActionResult GetUserShipMemberIds(long userId)
        {
            var memberIds = this.usService.GetUserShipMemberId(userId);
            return Content(string.Join(",", memberIds.ToArray()));
        }


        /// <summary>
        /// Ids may be separated by ASCII or full-width commas, and empty entries are dropped.
        /// Example: userIds "3,5，7" yields 3, 5 and 7. A non-numeric id makes Convert.ToInt64
        /// throw.
        /// </summary>
        [HttpPost]
        public ActionResult AddUserShip(string invitationType, string userIds, string organizationIds)
        {
            #region 由于只能添加用户
            var memberIds = new List<long>();

            //添加了用户 添加的用户

            if (!String.IsNullOrEmpty(userIds))
            {
                var stringIds = userIds.Split(new char[] { ',', '，' }, StringSplitOptions.RemoveEmptyEntries);
                var userIdlist = stringIds.Select(n => Convert.ToInt64(n));
                memberIds.AddRange(userIdlist.AsEnumerable());
            }
            //添加了机构下的成员。
            if (!String.IsNullOrEmpty(organizationIds))
            {
                var stringIds = organizationIds.Split(new char[] { ',', '，' }, StringSplitOptions.RemoveEmptyEntries);
                var organIds = stringIds.Select(n => Convert.ToInt64(n));

                //循环获取机构下成员id
                foreach (var organizationid in organIds)
                {
                    // Each organization is expanded to its team members, and an id reached through
                    // several sources is not merged.
                    memberIds.AddRange(userService.GetTeamMemberIds(organizationid));
                }
            }

            // usService.Add runs once per id inside Where, with ToList forcing it, and only ids
            // whose add returned true are kept.
            memberIds = memberIds.Where(n => usService.Add(n, UserContext.CurrentUser.UserId, invitationType)).ToList(); //添加
            // If no link was added, the whole request is reported as failed.
            if (!memberIds.Any())
            {
                return Json(new SystemMessageData(SystemMessageType.Error, "添加失败"));
            }
            // New links are returned with NoExamine status. relation is "parent" only when
            // invitationType equals the add-superior request type.
            var userList = this.userService.GetUsers(memberIds).Select(n => new
            {
                uId = n.UserId,
                name = n.TrueName,
                detail = SiteUrls.Instance().UserProfile(n.UserId),
                avatar = SiteUrls.Instance().UserAvatar(n.UserId, AvatarSizeType.Middle),
                status = (int)UserShipStatus.NoExamine,
                relation = invitationType == RequestTypeExtention.UserShipAddSuperior(RequestType.Instance) ? "parent" : "child"
            });
            return Json(new { type = SystemMessageType.Success, message = "添加成功", data = userList });
            #endregion
        }




        [HttpPost]
        public ActionResult DeleteUserShip(long userId)
        {
            // The current user is passed as the second argument, opposite the target userId.
            usService.DeleteUserShip(userId, UserContext.CurrentUser.UserId);
            return Json(new SystemMessageData(SystemMessageType.Success, "删除成功"));
        }
    }
}
