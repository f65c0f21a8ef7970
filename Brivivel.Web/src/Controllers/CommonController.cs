/*
 * Backs the site's shared page pieces and small AJAX endpoints. It builds navigation menus through
 * the navigation manager. It searches users, organizations and tags for mention boxes and invite
 * selectors, and it serves the emotion picker and child-area lookups. It also handles follow and
 * unfollow, star ratings and support/oppose votes. Services arrive through public settable
 * properties, and actions dereference them directly, so they must be assigned before any action
 * runs. Organization search results are filtered through Authorizer.Organization_View before they
 * reach the response, and several actions read UserContext.CurrentUser for the acting user.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;
using Brivivel.Core;
using Brivivel.Core.UI;
using Brivivel.Core.Components.Users;
using Brivivel.UI;
using Brivivel.UI.Navigations;
using Brivivel.Core.TenantTypes;
using Brivivel.Core.Components.Tags.Search;
using Brivivel.Core.Components.Users.Search;
using System.Web.Helpers;
using Brivivel.Core.Components.Areas;
using Brivivel.Core.Components.Emotions;
using Brivivel.Core.Components.Following;
using Brivivel.Core.Components.StarRating;
using Brivivel.Core.Components.Organizations;
using Brivivel.Core.Components.Organizations.Search;
using Brivivel.Core.Components.Attitudes;
using Brivivel.Core.Security.Authorize;
using Brivivel.Core.Components.Attitudes.Repositories;
using Brivivel.Database.Paging;
using Brivivel.Environment;
using Brivivel.Core.Components.ShortUrls;
using Brivivel.Core.Components.Positions;
using Brivivel.Core.Components.ParsedMedia;
using Brivivel.Core.Components.Teams;
using Brivivel.Core.Components.KnowledgeManagement;
using Brivivel.Core.Components;

namespace Brivivel.Web.Controllers
{
    /// <summary>
    /// Placed on the class, so the authorization check covers every action below, including child
    /// actions and JSON endpoints.
    /// </summary>
    [UserAuthorize]
    public class CommonController : Controller
    {
        #region 依赖属性

        /// <summary>
        /// These service properties have no defaults and no null checks at use, so an unassigned
        /// one surfaces as a NullReferenceException inside whichever action touches it.
        /// </summary>
        public UserService userService { get; set; }

        public EmotionService emotionService { get; set; }

        public ShortUrlService shortUrlService { get; set; }

        public ParsedMediaService parsedMediaService { get; set; }

        public PositionService positionService { get; set; }

        public OrganizationService organizationService { get; set; }

        public UserSearcher userSearcher { get; set; }

        public OrganizationSearcher organizationSearcher { get; set; }

        public TagSearcher tagSearcher { get; set; }

        public FollowService followService { get; set; }

        public StarRatingService starRatingService { get; set; }

        public AttitudeService attitudeService { get; set; }

        public AreaService areaService { get; set; }

        public KnowledgeService knowledgeService { get; set; }

        /// <summary>
        /// Shared by _Menu, _QuickPublish and _InformationFlow, which differ only in the menu name
        /// and the route values they pass.
        /// </summary>
        public NavigationManager navigationManager { get; set; }

        #endregion

        public ActionResult Root()
        {
            // Sends the bare root request straight to the current user's home URL rather than
            // rendering anything.
            return Redirect(SiteUrls.Instance().MyHome());
        }

        #region 菜单、侧边栏、头部快速操作

        /// <summary>
        /// ChildActionOnly means this is reachable only when a view renders it as a child action,
        /// not by a direct browser request.
        /// </summary>
        [ChildActionOnly]
        public PartialViewResult _Menu()
        {
            // The main menu takes no route values (null); CheckSelected then marks entries against
            // the current Request, so the view can highlight the active item.
            IEnumerable<MenuItem> menus = navigationManager.BuildMenu(MenuNames.Instance().MainMenu(), null);
            menus = navigationManager.CheckSelected(menus, base.Request);

            return PartialView(menus);
        }

        [ChildActionOnly]
        public PartialViewResult _Sidebar()
        {
            return PartialView();
        }

        public PartialViewResult _QuickPublish(string tenantTypeId, long? ownerId = null, string displayArea = null)
        {
            RouteValueDictionary values = new RouteValueDictionary();
            // Only non-empty values are added, so generated menu URLs omit the key entirely
            // instead of carrying an empty tenantTypeId or ownerId.
            if (!string.IsNullOrEmpty(tenantTypeId))
            {
                values.Add("tenantTypeId", tenantTypeId);
            }
            if (ownerId.HasValue)
            {
                values.Add("ownerId", ownerId.Value);
            }

            IEnumerable<MenuItem> menus = navigationManager.BuildMenu(MenuNames.Instance().QuickPublish(), values);
            // displayArea is not part of the menu; it only travels to the partial view to choose
            // how the menu is laid out.
            this.ViewData["displayArea"] = displayArea;

            return PartialView(menus);
        }

        public PartialViewResult _InformationFlow(string ownerTenantTypeId, long? ownerId = null, string displayArea = null)
        {
            // Same pattern as _QuickPublish, but the key is ownerTenantTypeId and the menu is
            // InformationFlow.
            RouteValueDictionary values = new RouteValueDictionary();
            if (!string.IsNullOrEmpty(ownerTenantTypeId))
            {
                values.Add("ownerTenantTypeId", ownerTenantTypeId);
            }
            if (ownerId.HasValue)
            {
                values.Add("ownerId", ownerId.Value);
            }

            IEnumerable<MenuItem> menus = navigationManager.BuildMenu(MenuNames.Instance().InformationFlow(), values);
            this.ViewData["displayArea"] = displayArea;

            return PartialView(menus);
        }

        public ActionResult _ShowLicense() 
        {
            return View();
        }

        #endregion

        #region @搜索

        /// <summary>
        /// 搜索标签
        /// </summary>
        /// <param name="q"></param>
        /// <returns></returns>
        public JsonResult SearchTags(string q)
        {
            // With a null or empty q the searcher is never called and tags stays null, so the
            // response body is JSON null rather than an empty array.
            IEnumerable<string> tags = null;
            if (!string.IsNullOrEmpty(q))
            {
                tags = tagSearcher.Search(q, 8, 0);
            }
            return Json(tags, JsonRequestBehavior.AllowGet);

        }

        /// <summary>
        /// 姓名或工号搜索人，用于@ 最新动态
        /// </summary>
        /// <param name="q"></param>
        /// <returns></returns>
        [HttpGet]
        public JsonResult SearchUsers(string q, string type, bool includeAll, int topNumber = 8)
        {
            List<string> tenantTypeIds = new List<string>();
            // Without includeAll, the single searched kind gets 8 as its count. With includeAll,
            // the counts become 5 for users and 3 for organizations, so the combined list is split
            // between both kinds.
            int includeAllUser = 8;
            int includeAllOrg = 8;

            if (includeAll)
            {
                includeAllUser = 5;
                includeAllOrg = 3;
            }

            if (type == "organization" || type == "team")
            {
                tenantTypeIds.Add(Brivivel.Core.Components.Organizations.TenantTypeIdsExtensions.Organization(TenantTypeIds.Instance()));
            }

            List<object> data = new List<object>();
            PagingDataSet<User> users = new PagingDataSet<User>(new List<User>());
            PagingDataSet<Organization> teams = new PagingDataSet<Organization>(new List<Organization>());

            // Without includeAll exactly one branch runs: type "user" searches users, and any
            // other value, including null, "team" or "organization", searches organizations. With
            // includeAll both run.
            if (includeAll || (!includeAll && type == "user"))
            {
                // The ?? fallback keeps users non-null so the Select further down cannot throw on
                // a null searcher result.
                users = userSearcher.Search(q, UserSearchRange.All, includeAllUser, 1, null, true) ?? new PagingDataSet<User>(new List<User>()); ;
            }

            if (includeAll || (!includeAll && type != "user"))
            {
                List<Organization> res = new List<Organization>();
                // The organization searcher takes the page index before the count, the reverse of
                // the user searcher call above.
                teams = organizationSearcher.Search(q, 1, includeAllOrg);
                if (teams != null && teams.Count() > 0)
                {
                    foreach (Organization o in teams)
                    {
                        if (Authorizer.Instance().Organization_View(o))
                        {
                            res.Add(o);
                        }
                    }
                }
                // teams is rebuilt from the visible subset, so it is never null afterwards and
                // holds only organizations the current user may view.
                teams = new PagingDataSet<Organization>(res);
            }

            // Users are added before organizations, so clients see people first. Desc falls back
            // to the literal "暂无职位" when the user has no PositionId.
            data.AddRange(users.Select(n => new
            {
                Id = n.UserId,
                Name = n.TrueName,
                UserName = n.UserName,
                Desc = n.PositionId.HasValue ? positionService.GetName(n.PositionId.Value) : "暂无职位",
                Desc1 = organizationService.GetOrganizationNameByUserId(n.UserId),
                Image = userService.GetAvatarDirectlyUrl(n, AvatarSizeType.Small),
                Type = "user"
            }));

            // Desc is the parent organization's name, or empty for a top-level one (ParentId 0).
            // Get is called up to three times per organization to reach it.
            data.AddRange(teams.Select(n => new
            {
                Id = n.Id,
                Name = n.Name,
                Desc = organizationService.Get(n.Id).ParentId == 0 ? "" : organizationService.Get(organizationService.Get(n.Id).ParentId).Name,
                Desc1 = "",
                Type = "organization"
            }));

            return Json(data, JsonRequestBehavior.AllowGet);
        }

        //选择团队和人
        public ActionResult UserAndTeamSelector(string callback = null, bool showTeam = true)
        {
            // Both values are only handed to the view; callback presumably names the client
            // function the selector reports to.
            this.ViewData["callback"] = callback;
            this.ViewData["showTeam"] = showTeam;
            return View();
        }

        /// <summary>
        /// 邀请用户选择器
        /// </summary>
        /// <param name="keyword"></param>
        /// <returns></returns>
        public ActionResult InviteContacts(string keyword, string firstLetter, long? organizationId = null,bool isTeam = false,bool isAll = false, bool isShowAlp = false, long teamId = 0)
        {
            // The 10000 counts act as an effectively unbounded page size for the keyword searches
            // below.
            int includeAllUser = 10000;
            int includeAllOrg = 10000;
            List<User> users = new List<User>();
            List<Organization> teams = new List<Organization>();

            // In the user branch, teams stays an empty list, and in the team branch users stays
            // empty, so the view receives exactly one filled collection.
            if (!isTeam)
            {
                if (!string.IsNullOrEmpty(keyword))
                {
                    // A keyword search narrowed by organizationId when given; a null searcher
                    // result becomes an empty list.
                    users = (userSearcher.Search(keyword, UserSearchRange.All, includeAllUser, 1, organizationId, true) ?? new PagingDataSet<User>(new List<User>())).ToList();
                }
                else
                {
                    if (isAll)
                    {
                        // With isAll and no keyword, all users are read as one page of
                        // int.MaxValue items.
                        users = (userService.GetUsers(1, int.MaxValue) ?? new PagingDataSet<User>(new List<User>())).ToList();
                    }
                    else
                    {
                        // Otherwise the members of teamId are listed; teamId defaults to 0 when
                        // the caller omits it.
                        users = userService.GetTeamMembers(teamId, true,null).ToList(); //团队成员
                    }
                }
            }
            else 
            {
                List<Organization> res = new List<Organization>(); //可见团队集合
                if (!string.IsNullOrEmpty(keyword))
                {
                    teams = (organizationSearcher.Search(keyword, 1, includeAllOrg) ?? new PagingDataSet<Organization>(new List<Organization>())).ToList(); 
                }
                else
                {
                    // Without a keyword every organization is loaded, and then the same visibility
                    // filter as the keyword path applies.
                    teams = organizationService.GetAllOrganization().ToList();
                }
                if (teams != null && teams.Count() > 0)
                {
                    foreach (Organization o in teams)
                    {
                        if (Brivivel.Core.Security.Authorize.Authorizer.Instance().Organization_View(o))
                        {
                            res.Add(o);
                        }
                    }
                }
                teams = res; //可见团队集合
            }
            this.ViewData["users"] = users;
            this.ViewData["teams"] = teams;
            this.ViewData["keyword"] = keyword;
            // firstLetter and isShowAlp do not affect the queries here; they are passed through
            // for the view to use.
            this.ViewData["firstLetter"] = firstLetter;
            this.ViewData["organizationId"] = organizationId;
            this.ViewData["isTeam"] = isTeam;
            this.ViewData["isShowAlp"] = isShowAlp;
            this.ViewData["teamId"] = teamId;

            return View();
        }

        /// <summary>
        /// 邀请用户选择器单个用户查询
        /// </summary>
        /// <param name="objectId"></param>
        /// <returns></returns>
        public JsonResult InviteContact(long objectId,string tenantTypeId,bool isTeam) 
        {
            // dynamic lets the two branches assign differently shaped anonymous objects to one
            // variable.
            dynamic data;
            if (!isTeam)
            {
                // The user's JSON shape matches SearchUsers, so the client can treat an item
                // looked up by id and a search hit alike.
                User n = userService.GetUser(objectId);
                data = new
                {
                    Id = n.UserId,
                    Name = n.TrueName,
                    UserName = n.UserName,
                    Desc = n.PositionId.HasValue ? positionService.GetName(n.PositionId.Value) : "暂无职位",
                    Desc1 = organizationService.GetOrganizationNameByUserId(n.UserId),
                    Image = userService.GetAvatarDirectlyUrl(n, AvatarSizeType.Small),
                    Type = "user"
                };
            }
            else 
            {
                // The organization's shape has no Desc1 but adds Image from the logo URL, unlike
                // the organization items in SearchUsers.
                Organization n = organizationService.Get(objectId);
                data = new
                {
                    Id = n.Id,
                    Name = n.Name,
                    Desc = n.ParentId == 0 ? "" : organizationService.Get(n.ParentId).Name,
                    Type = "organization",
                    Image = SiteUrls.Instance().OrganizationLogo(n.Logo, true)
                };
            }
            return Json(data, JsonRequestBehavior.AllowGet);
        }

        public JsonResult FrequentContacts(string userIds) 
        {
            List<long> us = new List<long>();
            // Null or empty userIds gives an empty id list. Otherwise "12,7,30" becomes [12, 7,
            // 30]; any piece that is not a number, including the empty piece in "12,,7", makes
            // Convert.ToInt64 throw FormatException.
            if (!string.IsNullOrEmpty(userIds))
            {
                string[] ids = userIds.Split(',');
                us = ids.Select(n => Convert.ToInt64(n)).ToList();
            }
            List<User> users = userService.GetUsers(us).ToList();
            var data = users.Select(n => new
            {
                Id = n.UserId,
                Name = n.TrueName,
                UserName = n.UserName,
                Desc = n.PositionId.HasValue ? positionService.GetName(n.PositionId.Value) : "暂无职位",
                Desc1 = organizationService.GetOrganizationNameByUserId(n.UserId),
                Image = userService.GetAvatarDirectlyUrl(n, AvatarSizeType.Small),
                Type = "user"
            });

            return Json(data, JsonRequestBehavior.AllowGet);
        }

        public JsonResult SearchAtUsers(string q)
        {
            // Mentions always mix up to the counts of 5 users and 3 organizations. An empty q
            // skips both searches and returns [].
            int includeAllUser = 5;
            int includeAllOrg = 3;

            List<Organization> res = new List<Organization>();
            List<object> data = new List<object>();
            PagingDataSet<User> users = new PagingDataSet<User>(new List<User>());
            PagingDataSet<Organization> teams = new PagingDataSet<Organization>(new List<Organization>());

            if (!string.IsNullOrEmpty(q))
            {
                users = userSearcher.Search(q, Brivivel.Core.Components.Users.Search.UserSearchRange.All,
                                            includeAllUser, 1, null, isIncludeSelf: true);

                teams = organizationSearcher.Search(q, 1, includeAllOrg);
            }

            // The null check covers a null organization searcher result; after rebuilding from
            // res, teams is non-null for the Select below.
            if (teams != null && teams.Count() > 0)
            {
                foreach (Organization o in teams)
                {
                    if (Brivivel.Core.Security.Authorize.Authorizer.Instance().Organization_View(o))
                    {
                        res.Add(o);
                    }
                }

            }
            teams = new PagingDataSet<Organization>(res);

            data.AddRange(users.Select(n => new
            {
                Id = n.UserId,
                Name = n.TrueName,
                Image = "<img src=\"" + userService.GetAvatarDirectlyUrl(n, AvatarSizeType.Small) + "\" width=\"25\" style=\"width:25px;height:25px;\">",
                Type = "user",
                Url = "[uid:" + n.UserId + "]"
            }));

            data.AddRange(teams.Select(n => new
            {
                Id = n.Id,
                Name = n.Name,
                Image = "<i class=\"icon-sitemap\"></i>",
                Type = "organization",
                Url = "[oid:" + n.Id + "]"
            }));

            return Json(data, JsonRequestBehavior.AllowGet);
        }

        #endregion

        #region 表情选择器

        [HttpGet]
        public ActionResult _EmotionSelector()
        {
            // The category list is the view's model; the view renders the picker from it.
            IList<EmotionCategory> cates = emotionService.GetEmotionCategories(true);

            return View(cates);
        }
        #endregion

        #region 获取子地区

        public JsonResult _ChildrenArea(string parentCode)
        {
            // Children are looked up by the parent's area code, not by a numeric id.
            IEnumerable<Area> areas = areaService.GetChildAreas(parentCode, false);

            IList<Dictionary<string, object>> results = new List<Dictionary<string, object>>();
            if (areas != null && areas.Count() > 0)
            {
                foreach (Area area in areas)
                {
                    Dictionary<string, object> node = new Dictionary<string, object>();
                    node.Add("id", area.Code);
                    node.Add("parentId", area.ParentCode);
                    node.Add("name", area.Name);
                    node.Add("title", area.Name);
                    // Each node's href points back at this action with the child's code, so a tree
                    // can load the next level on demand when the node is expanded.
                    node.Add("href", SiteUrls.Instance()._GetChildrenArea(area.Code));
                    results.Add(node);
                }
            }

            // The list is encoded to a JSON string first and then passed to Json(), so the body is
            // a JSON string literal containing JSON and the client must parse it twice. No
            // children gives the string "[]".
            return Json(System.Web.Helpers.Json.Encode(results), JsonRequestBehavior.AllowGet);

        }

        #endregion

        #region 关注

        [HttpPost]
        public JsonResult _FollowUser(long followedUserId)
        {
            long userId = UserContext.CurrentUser.UserId;
            // The success message is returned whenever Follow completes without throwing; its
            // outcome is not inspected.
            followService.Follow(userId, followedUserId);
            return Json(new SystemMessageData(SystemMessageType.Succeed, "关注用户成功"));
        }

        [HttpPost]
        public JsonResult _CancelFollowUser(long followedUserId)
        {
            long userId = UserContext.CurrentUser.UserId;
            // Same pattern as _FollowUser, calling CancelFollow for the current user and the given
            // user id.
            followService.CancelFollow(userId, followedUserId);
            return Json(new SystemMessageData(SystemMessageType.Succeed, "取消关注用户成功"));
        }

        #endregion

        #region 评价

        /// <summary>
        /// 评价
        /// </summary>
        /// <param name="objectId">对象编号</param>
        /// <param name="tenantTypeId">对象TenantTypeId</param>
        /// <param name="showRatingResult">是否显示评价结果,默认显示</param>
        /// <returns></returns>
        [HttpGet]
        public ActionResult Rating(long objectId, string tenantTypeId, long ownerId, bool showRatingResult = true, bool showRatingCount = true,
            bool showComment = true, bool showInList = false)
        {
            User user = UserContext.CurrentUser;
            bool isReadOnly = false;
            StarRatingResult result = starRatingService.GetStarRatingResult(objectId, tenantTypeId);
            // Any existing record for this user, object and tenant type makes the widget
            // read-only, so each user rates an object only once.
            StarRatingRecord record = starRatingService.GetStarRatingRecord(user.UserId, objectId, tenantTypeId);
            if (record != null)
            {
                isReadOnly = true;
            }
            this.ViewData["isReadOnly"] = isReadOnly;
            this.ViewData["ratingResult"] = result;
            this.ViewData["showComment"] = showComment;
            this.ViewData["showRatingResult"] = showRatingResult;
            this.ViewData["showRatingCount"] = showRatingCount;
            this.ViewData["objectId"] = objectId;
            this.ViewData["tenantTypeId"] = tenantTypeId;
            this.ViewData["showInList"] = showInList;
            this.ViewData["ownerId"] = ownerId;
            return View();
        }

        [HttpPost]
        public JsonResult Rating(long objectId, string tenantTypeId, int rating,long ownerId)
        {

            User user = UserContext.CurrentUser;
            // Checks run in order: range first (0 or 6 returns Error), then an existing record
            // (returns Failed), and only then is the rating stored.
            if (rating > 5 || rating < 1)
            {
                return Json(new SystemMessageData(SystemMessageType.Error, "不是有效的分值"));
            }
            var record = starRatingService.GetStarRatingRecord(user.UserId, objectId, tenantTypeId);
            if (record != null)
            {
                return Json(new SystemMessageData(SystemMessageType.Failed, "您已评价过"));
            }
            // ownerId is passed through unchanged to the rating service.
            starRatingService.Rating(user.UserId, objectId, tenantTypeId, rating,ownerId);
            return Json(new SystemMessageData(SystemMessageType.Succeed, "评价成功"));
        }

        #endregion

        #region 顶踩

        /// <summary>
        /// 顶或踩
        /// </summary>
        /// <param name="objectId"></param>
        /// <param name="tenantTypeId"></param>
        /// <param name="operation">true表示顶，false表示踩</param>
        /// <returns></returns>
        [HttpPost]
        public JsonResult _SupportOppose(string tenantTypeId, long objectId,long ownerId, bool operation)
        {
            User user = UserContext.CurrentUser;
            // The settings repository is resolved from the container at call time instead of
            // through an injected property.
            AttitudeSettingRepository attitudeSettingService = DIContainer.Resolve<AttitudeSettingRepository>();
            AttitudeSetting setting = attitudeSettingService.Get(tenantTypeId);
            AttitudeRecord record = attitudeService.GetAttitudeRecord(user.UserId, objectId, tenantTypeId);
            // The attitude totals are read before Support or Oppose runs, so every Count below is
            // computed from these pre-change figures.
            Brivivel.Core.Components.Attitudes.Attitude attitude = attitudeService.GetAttitude(objectId, tenantTypeId);

            //判断是否允许反转
            AttitudeMode mode = setting.Mode;
            bool canReverse = setting.AllowReverse;
            object data = null;

            //如果不允许反转但已经做了修改
            if (canReverse == false && record != null)
            {
                return Json(new SystemMessageData(SystemMessageType.Error, "您已经顶踩过"));
            }

            //如果配置支持顶支持踩
            if (record != null && operation == record.IsSupport && mode == AttitudeMode.Bidirection)
            {
                return Json(new SystemMessageData(SystemMessageType.Error, "与上次操作重复"));
            }
            //如果不允许踩，但是无态度记录并且操作为踩
            if (record == null && mode == AttitudeMode.Unidirection && !operation)
            {
                return Json(new SystemMessageData(SystemMessageType.Error, "无权操作"));
            }

            // Unidirection always calls Support. With no record, Count is the old SupportCount +
            // 1, or 1 when there is no attitude yet. With a record it is SupportCount − 1; for
            // example, 4 becomes 5 or 3 respectively.
            if (mode == AttitudeMode.Unidirection)
            {
                attitudeService.Support(user.UserId, objectId, tenantTypeId,ownerId);

                data = new
                {
                    Msg = "操作成功",
                    Type = SystemMessageType.Succeed,
                    support = operation,
                    Count = record == null ? (attitude == null ? 1 : attitude.SupportCount + 1) : (attitude == null ? 0 : attitude.SupportCount - 1),
                    ObjectId = objectId,
                    UserId = user.UserId,
                    TrueName = user.TrueName,
                    ProfileUrl = SiteUrls.Instance().UserProfile(user.UserId),
                    AvatarUrl = SiteUrls.Instance().UserAvatar(user.UserId, AvatarSizeType.Mid)
                };
            }
            else
            {
                // Bidirection Count is net support. With support 4 and oppose 1, a support returns
                // 4 − 1 + 1 = 4 and an oppose returns 4 − 1 − 1 = 2. With no attitude yet the
                // results are 1 and −1.
                if (operation)
                {
                    attitudeService.Support(user.UserId, objectId, tenantTypeId,ownerId);
                    data = new
                    {
                        Msg = "操作成功",
                        Type = SystemMessageType.Succeed,
                        Count = attitude == null ? 1 : attitude.SupportCount - attitude.OpposeCount + 1
                    };
                }
                else
                {
                    attitudeService.Oppose(user.UserId, objectId, tenantTypeId,ownerId);
                    data = new
                    {
                        Msg = "操作成功",
                        Type = SystemMessageType.Succeed,
                        Count = attitude == null ? -1 : attitude.SupportCount - attitude.OpposeCount - 1
                    };
                }
            }

            // Both mode branches assign data, so it is never null here; AllowGet is not needed
            // because the action is POST-only.
            return Json(data);
        }

        #endregion
    }
}
