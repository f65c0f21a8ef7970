/*
 * Serves the knowledge-base area of an ASP.NET MVC site: the company and team library pages,
 * folder tree and picker data, folder create, edit, delete and move, permission editors for
 * folders and single knowledge items, search, follow actions and activity-feed widgets. Each
 * action reads through the service properties, which are filled from outside, and most check the
 * current user through Authorizer.Instance() before loading or changing data. Results reach views
 * mostly through ViewData keys that the views must match. Folders form a tree through ParentId,
 * Depth and Path, and the tree, crumb and picker actions walk it with GetChildKBs,
 * GetPermitedChildKBs and GetAncestorKBs. Each permission editor is a GET that builds lookup
 * dictionaries for the form and a POST that either copies inherited grants or rebuilds them from
 * per-role and per-owner form fields.
 */
namespace Brivivel.KB.Controllers
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Web;
    using System.Web.Mvc;
    using System.Web.Helpers;
    using Brivivel.Core.Security.Authorize;
    using Brivivel.Core.Components.KnowledgeManagement;
    using Brivivel.Core.Components.KnowledgeManagement.Models;
    using Brivivel.Core.Components.KnowledgeManagement.Search;
    using Brivivel.Search;
    using Brivivel.Core.Components.Users;
    using Brivivel.Core.TenantTypes;
    using Brivivel.Core.Components.Tags;
    using Brivivel.Core;
    using Brivivel.Core.ViewModels;
    using Brivivel.Core.Components.OwnerDatas;
    using Brivivel.Core.Components.Points;
    using Brivivel.Core.Components.Organizations;
    using Brivivel.Core.Components.Favorites;
    using Brivivel.Database.Paging;
    using Brivivel.Core.Components.Attachments;
    using Brivivel.Core.Components.Permissions;
    using Brivivel.UI.Widgets;
    using Brivivel.Core.Components.Permissions.Models;
    using Brivivel.Core.Components.Wikies;
    using Brivivel.Core.Components.Counting;
    using Brivivel.Core.Components.Comments;
    using Brivivel.Core.Components.Teams;
    using Brivivel.Utilities;
    using Brivivel.Core.Components.Activities;
    using Brivivel.Core.Components.Recommend;
    using Brivivel.KB.Extensions;

    /// <summary>
    /// Placed on the class, so ASP.NET MVC applies it to every action here, child actions and
    /// widget actions included; actions that touch a specific folder or item add their own
    /// Authorizer.Instance() check on top of it.
    /// </summary>
    [UserAuthorize]
    public class KBController : Controller
    {
        /// <summary>
        /// None of the service properties below is assigned inside this class; they are public and
        /// settable, so they must be filled from outside before an action runs, and an action that
        /// reaches an unset one fails with a NullReferenceException.
        /// </summary>
        public KnowledgeService knowledgeService { get; set; }

        public AttachmentService attachmentService { get; set; }

        public WikiService wikiService { get; set; }

        /// <summary>
        /// Used for every keyword lookup (_KnowledgeList with keywords, Search, _QuickSearch);
        /// plain folder listings go through knowledgeService instead.
        /// </summary>
        public KnowledgeSearcher knowledgeSearcher { get; set; }

        public OrganizationService organizationService { get; set; }

        public PermissionService permissionService { get; set; }

        public UserService userService { get; set; }

        public TagService tagService { get; set; }

        public FavoriteService favoriteService { get; set; }

        /// <summary>
        /// Read only for comment counts, keyed by the comment tenant type, the tenant type of the
        /// item and the item id.
        /// </summary>
        public CountService countService { get; set; }

        public RecommendService recommendService { get; set; }

        /// <summary>
        /// Supplies the points ranking shown by _ContributionList.
        /// </summary>
        public OwnerDataService ownerDataService { get; set; }

        public ActivityService activityService { get; set; }

        public CommentService commentService { get; set; }

        /// <summary>
        /// Resolves the display name, logo and URL of whoever owns a folder that is not the
        /// company's, for _TeamKnowledgeList and GetSourceText.
        /// </summary>
        public TenantTypeService tenantTypeService { get; set; }

        public ActionResult KnowledgeBase(long? kbId = null)
        {
            KnowledgeBase kb = null;
            // The company root is loaded even when kbId is given, because its OwnerId decides
            // below whether the requested folder is rendered here or redirected as a team folder.
            KnowledgeBase companyKB = this.knowledgeService.GetCompanyKB();
            if (kbId != null)
            {
                kb = this.knowledgeService.GetKB(kbId.Value);
            }
            else
            {
                kb = companyKB;
            }
            // Covers both an unknown kbId and a missing company root; this null test must come
            // before KB_View, which is passed the object itself.
            if (kb == null)
            {
                return this.HttpNotFound();
            }
            if (!Authorizer.Instance().KB_View(kb))
            {
                return this.NoPermissionResult();
            }
            // 根据请求的kbId是否为团队文库，重定向到团队文库
            if (kb.OwnerId != companyKB.OwnerId)
            {
                // Example: if the company root has OwnerId 1 and the requested folder has OwnerId
                // 7, the folder belongs to another owner and the request is redirected instead of
                // rendered, so this page only ever shows folders of the company's owner.
                return this.Redirect(SiteUrls.Instance()._TeamKnowledgeBase(kb));
            }
            this.ViewData["currentKB"] = kb;
            this.ViewData["companyKB"] = companyKB;
            // GetTopTags yields pairs whose Key is a tag id; the 30 most used tags of the
            // knowledge-base tenant type are picked first and then loaded as Tag objects in one
            // Gets call.
            IEnumerable<long> tagIds = this.tagService.GetTopTags(30, null, TenantTypeIds.Instance().KnowledgeBase()).Select(n => n.Key);
            this.ViewData["tags"] = this.tagService.Gets(tagIds);
            // Drives the follow button; this is the same favorite record that _FollowKB creates or
            // cancels for the folder's id and tenant type.
            bool hasFollowed = this.favoriteService.IsFavorited(UserContext.CurrentUser.UserId, kb.Id, TenantTypeIds.Instance().KnowledgeBase());
            this.ViewData["hasFollowed"] = hasFollowed;
            return View();
        }

        /// <summary>
        /// kbId above zero means edit; otherwise a new folder is being created under parentId, and
        /// the manage right is checked on the parent, since the new folder does not exist yet. With
        /// both ids left at 0 the check runs against id 0.
        /// </summary>
        [HttpGet]
        public ActionResult _EditKB(long kbId = 0, long parentId = 0)
        {
            KnowledgeBaseVM vm = null;
            if (kbId > 0)
            {
                if (!Authorizer.Instance().KB_Manage(kbId))
                {
                    return this.NoPermissionResult();
                }
                // The folder is loaded only after the permission check, which needs just the id.
                vm = this.knowledgeService.GetKB(kbId).AsViewModel();
                // Current tags are read from tag references so the form shows them; the POST
                // replaces them wholesale.
                vm.TagNames = this.tagService.GetTagReferences(vm.Id, TenantTypeIds.Instance().KnowledgeBase()).Select(n => n.TagName);
            }
            else
            {
                if (!Authorizer.Instance().KB_Manage(parentId))
                {
                    return this.NoPermissionResult();
                }
                // Blank model for creation; TagNames starts as an empty list so the view can
                // enumerate it without a null test.
                vm = new KnowledgeBaseVM
                {
                    ParentId = parentId,
                    TagNames = new List<string>()
                };
            }
            return View(vm);
        }

        /// <summary>
        /// Handles both forms, and vm.Id above zero selects edit. Both branches reject a name
        /// already used by a sibling folder and answer with a SystemMessageData JSON message
        /// instead of a view.
        /// </summary>
        [HttpPost]
        public JsonResult _EditKB(KnowledgeBaseVM vm)
        {
            if (vm.Id > 0)
            {
                KnowledgeBase kb = this.knowledgeService.GetKB(vm.Id);
                if (!Authorizer.Instance().KB_Manage(kb))
                {
                    return this.NoPermissionResult() as JsonResult;
                }
                // Siblings are the children of the edited folder's own parent.
                IEnumerable<KnowledgeBase> children = this.knowledgeService.GetChildKBs(kb.ParentId, false);
                // Names are compared with ordinal, case-sensitive ==, and the folder itself is
                // excluded. Example: siblings A (id 3) and B (id 4); renaming 4 to "A" finds one
                // match and is refused, while saving 3 as "A" finds none because id 3 is skipped.
                // A name "a" next to "A" is accepted.
                if (children != null && children.Count(n => n.Name == vm.Name && n.Id != kb.Id) > 0)
                {
                    return this.Json(new SystemMessageData(SystemMessageType.Alert, "已有相同的名称，请选择其它的名称！"));
                }
                kb.Name = vm.Name;
                kb.Logo = vm.Logo;
                kb.Description = vm.Description;
                kb.UserModified = UserContext.CurrentUser.UserId;
                // Modification time is stored in UTC, as is creation time in the create branch.
                kb.DateModified = DateTime.UtcNow;
                this.knowledgeService.UpdateKB(kb);
                // Tags are replaced, not merged: every reference of this folder is removed first,
                // so a null or empty TagNames leaves the folder with no tags.
                this.tagService.DeleteTagReference(vm.Id, TenantTypeIds.Instance().KnowledgeBase());
                if (vm.TagNames != null)
                {
                    foreach (string tagName in vm.TagNames)
                    {
                        this.tagService.AddTagReference(kb.Id, TenantTypeIds.Instance().KnowledgeBase(), tagName, UserContext.CurrentUser.UserId);
                    }
                }
                return this.Json(new SystemMessageData(SystemMessageType.Success, "编辑成功！"));
            }
            else
            {
                // For creation the parent anchors both the permission check and the fields copied
                // into the new folder.
                KnowledgeBase parentKb = this.knowledgeService.GetKB(vm.ParentId);
                if (!Authorizer.Instance().KB_Manage(parentKb))
                {
                    return this.NoPermissionResult() as JsonResult;
                }
                IEnumerable<KnowledgeBase> children = this.knowledgeService.GetChildKBs(parentKb.Id, false);
                // Unlike the edit branch there is no self to exclude, so any sibling with exactly
                // the same name blocks creation.
                if (children != null && children.Count(n => n.Name == vm.Name) > 0)
                {
                    return this.Json(new SystemMessageData(SystemMessageType.Alert, "已有相同的名称，请选择其它的名称！"));
                }
                // The new folder takes its owner and tenant type from the parent and sits one
                // level deeper. Its Path is the parent's Path with the parent's id and a slash
                // appended. Example: parent Path "/1/", Id 5 and Depth 1 give Path "/1/5/" and
                // Depth 2. InheritPermission starts true and IsBuiltIn false, so _DeleteKB can
                // later remove it.
                KnowledgeBase kb = new KnowledgeBase
                {
                    ParentId = parentKb.Id,
                    OwnerId = parentKb.OwnerId,
                    Depth = parentKb.Depth + 1,
                    Path = parentKb.Path + parentKb.Id + "/",
                    TenantTypeId = parentKb.TenantTypeId,
                    InheritPermission = true,
                    IsBuiltIn = false,
                    Name = vm.Name,
                    Logo = vm.Logo,
                    Description = vm.Description,
                    UserCreated = UserContext.CurrentUser.UserId,
                    UserModified = UserContext.CurrentUser.UserId,
                    DateCreated = DateTime.UtcNow,
                    DateModified = DateTime.UtcNow
                };
                // The tag loop below uses kb.Id, so it relies on CreateKB setting the new id on
                // this same object.
                this.knowledgeService.CreateKB(kb);
                // No delete call is needed here, because a folder that has just been created has
                // no tag references yet.
                if (vm.TagNames != null && vm.TagNames.Any())
                {
                    foreach (string tagName in vm.TagNames)
                    {
                        this.tagService.AddTagReference(kb.Id, TenantTypeIds.Instance().KnowledgeBase(), tagName, UserContext.CurrentUser.UserId);
                    }
                }
                return this.Json(new SystemMessageData(SystemMessageType.Success, "新建成功！"));
            }
        }

        /// <summary>
        /// Deletes one folder after the manage check; folders flagged IsBuiltIn are refused with an
        /// alert.
        /// </summary>
        [HttpPost]
        public JsonResult _DeleteKB(long kbId)
        {
            KnowledgeBase kb = this.knowledgeService.GetKB(kbId);
            if (!Authorizer.Instance().KB_Manage(kb))
            {
                return this.NoPermissionResult() as JsonResult;
            }
            if (kb.IsBuiltIn)
            {
                return this.Json(new SystemMessageData(SystemMessageType.Alert, "系统内置知识分类，不允许删除！"));
            }
            // Only ExceptionFacade is turned into an alert that carries its message; any other
            // exception thrown by DeleteKB propagates out of the action.
            try
            {
                this.knowledgeService.DeleteKB(kbId, false);
            }
            catch (Exceptions.ExceptionFacade ex)
            {
                return this.Json(new SystemMessageData(SystemMessageType.Alert, ex.Message));
            }
            return this.Json(new SystemMessageData(SystemMessageType.Success, "删除分类成功！"));
        }

        /// <summary>
        /// Tag page: the tag, whether the current user follows it, and up to 20 related tags from
        /// GetBrotherTags, highest DisplayOrder first. An unknown tagId gives 404.
        /// </summary>
        public ActionResult Subject(long tagId)
        {
            Tag t = tagService.Get(tagId);
            if (t == null)
            {
                return this.HttpNotFound();
            }
            this.ViewData["tag"] = t;
            bool hasFollowed = favoriteService.IsFavorited(UserContext.CurrentUser.UserId, tagId, TenantTypeIds.Instance().Tag());
            this.ViewData["hasFollowed"] = hasFollowed;
            List<Tag> tags = this.tagService.GetBrotherTags(tagId).OrderByDescending(n => n.DisplayOrder).Take(20).ToList();
            this.ViewData["referenceTags"] = tags;
            return View();
        }

        /// <summary>
        /// Without keywords it lists the folder's items and the child folders the user may view.
        /// With keywords it hands off to the searcher and no child folders are shown. With neither
        /// kbId nor keywords the model stays null and childCategory is empty.
        /// </summary>
        public PartialViewResult _KnowledgeList(long? kbId, MediaType mediaType = MediaType.Undefined, OrderBy orderBy = OrderBy.DateCreated, KnowledgeSearchRange knowledgeSearchRange = KnowledgeSearchRange.All, string keyWords = null, int pageIndex = 1)
        {
            // The view check applies only when a folder is given; a keyword search with kbId null
            // is not checked here.
            if (kbId != null && !Authorizer.Instance().KB_View(kbId.Value))
            {
                return this.NoPermissionResult() as PartialViewResult;
            }
            IEnumerable<Knowledge> list = null;
            IEnumerable<KnowledgeBase> childCategory = new List<KnowledgeBase>();
            if (string.IsNullOrEmpty(keyWords))
            {
                if (kbId != null)
                {
                    // A folder listing is not paged; mediaType and orderBy are passed to the
                    // service.
                    list = this.knowledgeService.GetKnowledgeList(kbId.Value, mediaType, orderBy);
                    childCategory = this.knowledgeService.GetPermitedChildKBs(kbId.Value, PermissionItemKeys.Instance().KB_View(), UserContext.CurrentUser.UserId);
                }
            }
            else
            {
                // Search results come 20 per page, and knowledgeSearchRange has an effect only on
                // this path.
                int pageSize = 20;
                list = this.knowledgeSearcher.Search(kbId, true, null, mediaType, knowledgeSearchRange, orderBy, pageSize, pageIndex, keyWords);
            }
            this.ViewData["keyWords"] = keyWords;
            this.ViewData["mediaType"] = mediaType;
            this.ViewData["orderBy"] = orderBy;
            this.ViewData["kbId"] = kbId;
            this.ViewData["searchRange"] = knowledgeSearchRange;
            // Child folders are sorted by name here, so the order the service returns does not
            // matter.
            this.ViewData["childCategory"] = childCategory.OrderBy(n => n.Name);
            // Folder-specific keys are set only when kbId is present, so views must tolerate
            // missing hasFollowed and KB entries after a search across all folders.
            if (kbId != null)
            {
                bool hasFollowed = this.favoriteService.IsFavorited(UserContext.CurrentUser.UserId, kbId.Value, TenantTypeIds.Instance().KnowledgeBase());
                this.ViewData["hasFollowed"] = hasFollowed;
                this.ViewData["KB"] = this.knowledgeService.GetKB(kbId.Value);
            }
            this.ViewData["companyKB"] = this.knowledgeService.GetCompanyKB();
            return PartialView(list);
        }

        /// <summary>
        /// Child action only, so it can be rendered only from within another view, not by a direct
        /// request. Shows the top ten users by TradePoints, first page, sorted by the OwnerData
        /// LongValue.
        /// </summary>
        [ChildActionOnly]
        public PartialViewResult _ContributionList()
        {
            IEnumerable<OwnerData> list = this.ownerDataService.GetPaingOwnerDatas(TenantTypeIds.Instance().User(), PointCategoryKeys.Instance().TradePoints(), 10, 1, OwnerData_SortBy.LongValue);
            // Maps each user id to its points so the view can print the score beside each User;
            // ToDictionary throws ArgumentException if the ranking returns the same OwnerId twice.
            Dictionary<long, long> userIdAndDataDic = list.ToDictionary(n => n.OwnerId, n => n.LongValue);
            this.ViewData["userIdAndDataDic"] = userIdAndDataDic;
            // GetUsers chooses its own order; the view can recover the ranking through the
            // dictionary.
            IEnumerable<User> users = this.userService.GetUsers(userIdAndDataDic.Keys);
            return PartialView(users);
        }

        /// <summary>
        /// Follows or unfollows a folder; the user must be allowed to view it.
        /// </summary>
        [HttpPost]
        public JsonResult _FollowKB(long kbId, string actionType = "follow")
        {
            if (!Authorizer.Instance().KB_View(kbId))
            {
                return this.NoPermissionResult() as JsonResult;
            }
            return this._Follow(kbId, TenantTypeIds.Instance().KnowledgeBase(), actionType);
        }

        /// <summary>
        /// Tag counterpart of _FollowKB. It carries no HTTP verb attribute, so it answers GET as
        /// well as POST.
        /// </summary>
        public JsonResult _FollowTag(long tagId, string actionType = "follow")
        {
            return this._Follow(tagId, TenantTypeIds.Instance().Tag(), actionType);
        }

        /// <summary>
        /// Shared by both follow actions. Only the exact string "follow" adds a favorite; any other
        /// value, including null or "Follow", cancels. The same favorite item key from the KB
        /// extensions is used for tags and folders alike.
        /// </summary>
        private JsonResult _Follow(long referenceId, string tenantTypeId, string actionType)
        {
            if (actionType == "follow")
            {
                this.favoriteService.Favorite(UserContext.CurrentUser.UserId, referenceId, tenantTypeId, Brivivel.KB.Extensions.FavorteItemKeysExtensions.KnowledgeBaseFavorite(FavoriteItemKeys.Instance));
                return this.Json(new SystemMessageData(SystemMessageType.Success, "关注成功"));
            }
            else
            {
                // CancelFavorite reports success as a bool, and false becomes an alert instead of
                // a success message.
                if (this.favoriteService.CancelFavorite(UserContext.CurrentUser.UserId, referenceId, tenantTypeId, Brivivel.KB.Extensions.FavorteItemKeysExtensions.KnowledgeBaseFavorite(FavoriteItemKeys.Instance)))
                {
                    return this.Json(new SystemMessageData(SystemMessageType.Success, "取消关注成功"));
                }
                return this.Json(new SystemMessageData(SystemMessageType.Alert, "取消关注失败"));
            }
        }

        /// <summary>
        /// If the team has no root folder yet, the user is redirected to the page that creates one.
        /// selectedKbId picks the folder to show, and null or the root's own id falls back to the
        /// root.
        /// </summary>
        public ActionResult TeamKnowledgeBase(long teamId, string tenantTypeId, long? selectedKbId)
        {
            KnowledgeBase kb = this.knowledgeService.GetTeamKB(teamId, tenantTypeId);
            if (kb == null)
            {
                return this.Redirect(SiteUrls.Instance().CreateKBCategory(teamId, tenantTypeId));
            }
            KnowledgeBase rootKB = this.knowledgeService.GetTeamKB(teamId, tenantTypeId);
            this.ViewData["rootKB"] = rootKB;
            KnowledgeBase selectedKB = null;
            if (selectedKbId != null && selectedKbId.Value != rootKB.Id)
            {
                // The selected folder is loaded by id alone, and whatever GetKB returns, null
                // included, is handed to the view.
                selectedKB = this.knowledgeService.GetKB(selectedKbId.Value);
            }
            else
            {
                selectedKB = rootKB;
            }
            this.ViewData["selectedKB"] = selectedKB;
            return View();
        }

        /// <summary>
        /// Returns a team folder's items ordered by creation date with no media filter. It also
        /// supplies the child folders the user may view, the owner's logo and name, and the
        /// folder's ancestors for a path display.
        /// </summary>
        public PartialViewResult _TeamKnowledgeList(long kbId)
        {
            KnowledgeBase kb = this.knowledgeService.GetKB(kbId);
            if (!Authorizer.Instance().KB_View(kb))
            {
                return this.NoPermissionResult() as PartialViewResult;
            }
            this.ViewData["kb"] = kb;
            IEnumerable<Knowledge> list = this.knowledgeService.GetKnowledgeList(kbId, MediaType.Undefined, OrderBy.DateCreated);
            IEnumerable<KnowledgeBase> childCategory = this.knowledgeService.GetPermitedChildKBs(kbId, PermissionItemKeys.Instance().KB_View(), UserContext.CurrentUser.UserId);
            this.ViewData["childCategory"] = childCategory;
            // Logo and name are resolved from the folder's tenant type and owner id, so the same
            // code serves any owner type.
            this.ViewData["TenantLogo"] = this.tenantTypeService.GetTenantLogo(kb.TenantTypeId, kb.OwnerId);
            this.ViewData["TenantName"] = this.tenantTypeService.GetTenantName(kb.TenantTypeId, kb.OwnerId);
            // The value stored under this key is the company KnowledgeBase object from
            // GetCompanyKB, not a number, and the view must read it as such.
            this.ViewData["rootKBId"] = this.knowledgeService.GetCompanyKB();
            IEnumerable<KnowledgeBase> parentKBs = this.knowledgeService.GetAncestorKBs(kb.Id);
            this.ViewData["parentKBs"] = parentKBs;
            return PartialView(list);
        }

        /// <summary>
        /// Same selection logic as TeamKnowledgeBase, rendered through this action's own view.
        /// </summary>
        public ActionResult TeamKnowledgeBaseInTab(long teamId, string tenantTypeId, long? selectedKbId)
        {
            KnowledgeBase kb = this.knowledgeService.GetTeamKB(teamId, tenantTypeId);
            if (kb == null)
            {
                return this.Redirect(SiteUrls.Instance().CreateKBCategory(teamId, tenantTypeId));
            }
            KnowledgeBase rootKB = this.knowledgeService.GetTeamKB(teamId, tenantTypeId);
            this.ViewData["rootKB"] = rootKB;
            KnowledgeBase selectedKB = null;
            if (selectedKbId != null && selectedKbId.Value != rootKB.Id)
            {
                selectedKB = this.knowledgeService.GetKB(selectedKbId.Value);
            }
            else
            {
                selectedKB = rootKB;
            }
            this.ViewData["selectedKB"] = selectedKB;
            return View();
        }

        public PartialViewResult _KBZTree(long rootKBId, long? selectedKBId = null)
        {
            // Checks view rights on the root only and passes the root and the selected id to the
            // view.
            KnowledgeBase rootKB = this.knowledgeService.GetKB(rootKBId);
            if (!Authorizer.Instance().KB_View(rootKB))
            {
                return this.NoPermissionResult() as PartialViewResult;
            }
            this.ViewData["rootKB"] = rootKB;
            this.ViewData["selectedKBId"] = selectedKBId;
            return PartialView();
        }

        /// <summary>
        /// 团队文库分类 显示该团队下的所有部门文库
        /// </summary>
        public PartialViewResult _KBZTreeForTeam(long rootKBId, long? selectedKBId = null)
        {
            // Same logic as _KBZTree; only the rendered view differs.
            KnowledgeBase rootKB = this.knowledgeService.GetKB(rootKBId);
            if (!Authorizer.Instance().KB_View(rootKB))
            {
                return this.NoPermissionResult() as PartialViewResult;
            }
            this.ViewData["rootKB"] = rootKB;
            this.ViewData["selectedKBId"] = selectedKBId;
            return PartialView();
        }

        /// <summary>
        /// 部门文库分类 公司文库树形子文件夹
        /// 文件夹的父文件夹 子文件夹
        /// 文件夹的父文件夹的父文件夹
        /// </summary>
        public ActionResult _ZTreeRootKBs(long rootKBId, long? selectedKBId = null)
        {
            // Builds the folder tree JSON: the root, its viewable children and, when a deeper
            // folder is selected, enough of the path to show it expanded. For an organization
            // root, viewable child organizations are appended under a grouping node.
            List<KnowledgeBase> kbList = new List<KnowledgeBase>();

            KnowledgeBase rootKB = this.knowledgeService.GetKB(rootKBId);
            if (!Authorizer.Instance().KB_View(rootKB))
            {
                // A root the user may not view yields a single empty node object instead of an
                // array.
                return this.Json(new OrganizationZTreeVM(), JsonRequestBehavior.AllowGet);
            }
            kbList.Add(rootKB);

            //文件夹的子文件夹
            IEnumerable<KnowledgeBase> childKBs = this.knowledgeService.GetPermitedChildKBs(rootKBId, PermissionItemKeys.Instance().KB_View(), UserContext.CurrentUser.UserId);
            // Only children that pass KB_View for the current user are included.
            kbList.AddRange(childKBs);

            List<long> kbIdToOpen = new List<long>();//要打开的文件夹
            // The root is always marked open.
            kbIdToOpen.Add(rootKB.Id);
            // Extra path nodes are needed only when the selection lies below the root; selecting
            // the root itself keeps the first level alone.
            if (selectedKBId != null && selectedKBId.Value != rootKBId)
            {
                //已加载的kb id列表
                IEnumerable<long> kbIdAlreadyLoaded = kbList.Select(n => n.Id);
                List<KnowledgeBase> kbList2 = new List<KnowledgeBase>();
                KnowledgeBase selectedKB = this.knowledgeService.GetKB(selectedKBId.Value);
                if (selectedKB == null)
                {
                    // An unknown selected id ends the request with 404 instead of a tree.
                    return this.HttpNotFound();
                }
                //选中文件夹的兄弟文件夹（被选中节点及父节点都要展开）
                IEnumerable<KnowledgeBase> childList = this.knowledgeService.GetPermitedChildKBs(selectedKB.ParentId, PermissionItemKeys.Instance().KB_View(), UserContext.CurrentUser.UserId);
                // The children of the selected folder's parent are its siblings, so the selected
                // node appears among them.
                kbList2.AddRange(childList);

                // Ancestors are used twice: their siblings are loaded, and their ids are marked
                // open.
                IEnumerable<KnowledgeBase> ancestorKBs = this.knowledgeService.GetAncestorKBs(selectedKBId.Value);
                foreach (KnowledgeBase kb in ancestorKBs)
                {
                    // An ancestor whose parent is the root needs no extra load, since the root's
                    // children are already in kbList, and a parent id of 0 has nothing to fetch.
                    // Example: root R, child A, A's child C, C's child E; selecting E loads E's
                    // siblings from C. For ancestors A and C it skips A and loads C's siblings
                    // from A, so R, A, C, E and their siblings are returned, with R, A and C open.
                    if (kb.ParentId != 0 && kb.ParentId != rootKB.Id)
                    {
                        //选中文件夹的任何一级父文件夹的兄弟文件夹
                        IEnumerable<KnowledgeBase> lst = this.knowledgeService.GetPermitedChildKBs(kb.ParentId, PermissionItemKeys.Instance().KB_View(), UserContext.CurrentUser.UserId);
                        kbList2.AddRange(lst);
                    }
                }
                // Every ancestor id is marked open; the selected folder itself is not, so it shows
                // collapsed unless it is also an ancestor.
                kbIdToOpen.AddRange(ancestorKBs.Select(n => n.Id));
                foreach (KnowledgeBase kb in kbList2)
                {
                    if (!kbIdAlreadyLoaded.Contains(kb.Id))
                    {
                        kbList.Add(kb);
                    }
                }
            }
            // Nodes are sorted by name across all levels. Every folder is flagged as a parent node
            // whether or not it has children, its id is the numeric id as a string and its pId the
            // parent's id.
            List<OrganizationZTreeVM> vmList = kbList.OrderBy(m => m.Name).Select(n =>
            {
                OrganizationZTreeVM vm = new OrganizationZTreeVM()
                {
                    id = n.Id.ToString(),
                    pId = n.ParentId.ToString(),
                    isParent = true,
                    name = n.Name,
                    clickable = true,
                    rightClickable = true
                };
                if (kbIdToOpen.Contains(n.Id))
                {
                    vm.open = true;
                }
                return vm;
            }).ToList();
            //将团队以树形展示加载过来 团队的子节点暂时不再加载--有权限的普通文件夹
            if (rootKB.TenantTypeId == TenantTypeIds.Instance().Organization())
            {
                // Child organizations of the root's owner are candidates; the organization whose
                // id GetLeavedId returns, and any the user may not view, are left out.
                IEnumerable<Organization> teams = this.organizationService.GetChildOrganizations(rootKB.OwnerId, true, false);
                List<Organization> teamList = new List<Organization>();
                foreach (Organization t in teams)
                {
                    if (t.Id != this.organizationService.GetLeavedId() && Authorizer.Instance().Organization_View(t))
                        teamList.Add(t);
                }
                if (teamList != null && teamList.Count() > 0)
                {
                    // A non-clickable grouping node under the root holds the organization nodes.
                    // Its id is "team_" plus the owner id, e.g. "team_8" for owner 8, so it cannot
                    // clash with the purely numeric folder ids.
                    vmList.Add(new OrganizationZTreeVM()
                    {
                        id = "team_" + rootKB.OwnerId.ToString(),
                        pId = rootKB.Id.ToString(),
                        isParent = true,
                        name = "子部门文库",
                        clickable = false,
                        rightClickable = false
                    });
                    foreach (Organization t in teamList)
                    {
                        // Organization nodes are leaves that point to OrganizationHome for that
                        // organization, open in the same window, and are neither clickable nor
                        // right-clickable like folders.
                        vmList.Add(new OrganizationZTreeVM()
                        {
                            id = t.Id.ToString(),
                            pId = "team_" + rootKB.OwnerId.ToString(),
                            isParent = false,
                            name = t.Name,
                            url = SiteUrls.Instance().OrganizationHome(t.Id, "teamActivities", null),
                            target = "_self",
                            clickable = false,
                            rightClickable = false
                        });
                    }
                }
            }
            // AllowGet lets MVC return this JSON to a GET request; by default JsonResult rejects
            // GET.
            return Json(vmList, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Returns the child folders of parentId that the user may view, as nodes sorted by name
        /// with no open flag. Nothing is checked on the parent itself; the per-child view filter is
        /// the only gate.
        /// </summary>
        public JsonResult _ZTreeChildKBs(long parentId)
        {
            IEnumerable<KnowledgeBase> childKBs = this.knowledgeService.GetPermitedChildKBs(parentId, PermissionItemKeys.Instance().KB_View(), UserContext.CurrentUser.UserId);
            var vmList = childKBs.OrderBy(m => m.Name).Select(n =>
            {
                OrganizationZTreeVM vm = new OrganizationZTreeVM()
                {
                    id = n.Id.ToString(),
                    pId = n.ParentId.ToString(),
                    isParent = true,
                    name = n.Name,
                    clickable = true,
                    rightClickable = true
                };
                return vm;
            }).ToList();
            return Json(vmList, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Answers with a bare true or false JSON value: whether the current user may manage the
        /// folder.
        /// </summary>
        [HttpGet]
        public JsonResult _ValidateKBPermission(long kbId)
        {
            KnowledgeBase kb = this.knowledgeService.GetKB(kbId);
            return Json(Authorizer.Instance().KB_Manage(kb), JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Builds the lookup tables of the folder permission form. These are the permission items
        /// of the knowledge-base, wiki and attachment categories grouped by category, the current
        /// role grants grouped by role, and the current owner grants split into users and other
        /// owners, each with display names.
        /// </summary>
        [HttpGet]
        public ActionResult _EditKBPermission(long kbId)
        {
            KnowledgeBase kb = this.knowledgeService.GetKB(kbId);
            if (!Authorizer.Instance().KB_Manage(kb))
            {
                return this.NoPermissionResult();
            }
            this.ViewData["kb"] = kb;
            PermissionCategories p = PermissionCategories.Instance();
            List<string> permissionCategories = new List<string>
            {
                p.KnowledgeBase(),
                p.Wiki(),
                p.Attachment()
            };
            // Items of any other category are dropped here, so the form never offers them.
            IEnumerable<PermissionItem> permissionItems = this.permissionService.GetPermissionItems().Where(n => permissionCategories.Contains(n.Category));
            Dictionary<string, List<PermissionItem>> permissionItemDic = new Dictionary<string, List<PermissionItem>>();
            // Groups items by category in the order the service returns them. Example: (KB, View),
            // (Wiki, Create), (KB, Manage) give {KB: [View, Manage], Wiki: [Create]}. The add
            // branch runs only for a category not seen before.
            foreach (PermissionItem pi in permissionItems)
            {
                List<PermissionItem> piList = null;
                if (permissionItemDic.TryGetValue(pi.Category, out piList))
                {
                    piList.Add(pi);
                }
                else
                {
                    piList = new List<PermissionItem> { pi };
                    permissionItemDic.TryAdd(pi.Category, piList);
                }
            }
            this.ViewData["permissionItems"] = permissionItems;
            this.ViewData["permissionItemDic"] = permissionItemDic;
            this.ViewData["permissionCategories"] = permissionCategories;

            //角色权限
            IEnumerable<Brivivel.Core.Components.Permissions.Models.PermissionInRole> permissionInRoles = this.permissionService.GetPermissionInRoles(null, kbId, TenantTypeIds.Instance().KnowledgeBase());
            // Maps each role name to the permission item keys it holds on this folder, grouped the
            // same way as the categories above.
            Dictionary<string, List<string>> permissionInRoleDic = new Dictionary<string, List<string>>();
            foreach (Brivivel.Core.Components.Permissions.Models.PermissionInRole pir in permissionInRoles)
            {
                List<string> keysInRole = null;
                if (permissionInRoleDic.TryGetValue(pir.RoleName, out keysInRole))
                {
                    keysInRole.Add(pir.PermissionItemKey);
                }
                else
                {
                    keysInRole = new List<string> { pir.PermissionItemKey };
                    permissionInRoleDic.TryAdd(pir.RoleName, keysInRole);
                }
            }
            //剔除角色对应的权限项，角色可能被删除。
            Dictionary<string, string> roleDic = new Dictionary<string, string>();
            // The keys are copied with ToList because entries are removed inside the loop;
            // removing while enumerating the live Keys collection would throw
            // InvalidOperationException.
            foreach (string roleName in permissionInRoleDic.Keys.ToList())
            {
                Brivivel.Core.Components.Permissions.Models.Role role = this.permissionService.GetRole(roleName);
                if (role != null)
                {
                    // roleDic keeps only roles that still resolve, each mapped to its DisplayName.
                    roleDic.TryAdd(roleName, role.DisplayName);
                }
                else
                {
                    permissionInRoleDic.Remove(roleName);
                }
            }
            this.ViewData["permissionInRoleDic"] = permissionInRoleDic;
            this.ViewData["roleDic"] = roleDic;
            //用户，团队，公共权限
            IEnumerable<Brivivel.Core.Components.Permissions.Models.PermissionInOwner> permissionInOwners = this.permissionService.GetPermissionInOwners(null, kbId, TenantTypeIds.Instance().KnowledgeBase());
            // Grants whose owner type is User go here, keyed by user id.
            Dictionary<long, List<string>> permissionInUserDic = new Dictionary<long, List<string>>();
            foreach (Brivivel.Core.Components.Permissions.Models.PermissionInOwner pio in permissionInOwners.Where(n => n.OwnerTenantTypeId == TenantTypeIds.Instance().User()))
            {
                List<string> keysInOwner = null;
                if (permissionInUserDic.TryGetValue(pio.OwnerId, out keysInOwner))
                {
                    keysInOwner.Add(pio.PermissionItemKey);
                }
                else
                {
                    keysInOwner = new List<string> { pio.PermissionItemKey };
                    permissionInUserDic.TryAdd(pio.OwnerId, keysInOwner);
                }
            }
            IEnumerable<User> users = this.userService.GetUsers(permissionInUserDic.Keys);
            // Maps user id to TrueName; a user id that GetUsers does not return keeps its grants
            // but has no name entry.
            Dictionary<long, string> userDic = users.ToDictionary(n => n.UserId, n => n.TrueName);
            this.ViewData["permissionInUserDic"] = permissionInUserDic;
            this.ViewData["userDic"] = userDic;
            Dictionary<long, KeyValuePair<string, string>> teamDic = new Dictionary<long, KeyValuePair<string, string>>();
            Dictionary<long, List<string>> permissionInTeamDic = new Dictionary<long, List<string>>();
            // Every owner type other than User lands in permissionInTeamDic, but only
            // organizations get a teamDic entry with name and tenant type id. The view must
            // therefore handle owners that have grants but no display entry.
            foreach (Brivivel.Core.Components.Permissions.Models.PermissionInOwner pio in permissionInOwners.Where(n => n.OwnerTenantTypeId != TenantTypeIds.Instance().User()))
            {
                List<string> keysInOwner = null;
                if (permissionInTeamDic.TryGetValue(pio.OwnerId, out keysInOwner))
                {
                    keysInOwner.Add(pio.PermissionItemKey);
                }
                else
                {
                    keysInOwner = new List<string> { pio.PermissionItemKey };
                    permissionInTeamDic.TryAdd(pio.OwnerId, keysInOwner);

                    if (pio.OwnerTenantTypeId == TenantTypeIds.Instance().Organization())
                    {
                        // The organization is looked up once per owner, on its first grant, and
                        // used without a null test, so each such owner id must resolve.
                        Organization t = this.organizationService.Get(pio.OwnerId);
                        teamDic.TryAdd(pio.OwnerId, new KeyValuePair<string, string>(t.Name, pio.OwnerTenantTypeId));
                    }
                }
            }
            this.ViewData["teamDic"] = teamDic;
            this.ViewData["permissionInTeamDic"] = permissionInTeamDic;
            IEnumerable<Role> roles = this.permissionService.GetRoles();
            // The role list offered for adding excludes the administrator role.
            IEnumerable<SelectListItem> selectListItems = roles.Where(n => n.RoleName != RoleNames.Instance().Administrator()).Select(n => new SelectListItem { Text = n.DisplayName, Value = n.RoleName });
            this.ViewData["selectListItems"] = selectListItems;
            return this.PartialView();
        }

        /// <summary>
        /// Personal folders are refused. With InheritPermission true the folder copies grants from
        /// above; otherwise its grants are rebuilt entirely from the posted form. A null
        /// InheritPermission counts as false.
        /// </summary>
        [HttpPost]
        public ActionResult _EditKBPermission(long kbId, IEnumerable<string> roleNames, IEnumerable<long> ownerIds, bool? InheritPermission)
        {
            KnowledgeBase kb = this.knowledgeService.GetKB(kbId);
            if (!Authorizer.Instance().KB_Manage(kb))
            {
                return this.NoPermissionResult();
            }
            // Folders of the User tenant type get an alert that permissions in a personal library
            // have no effect, and nothing is saved.
            if (kb.TenantTypeId == TenantTypeIds.Instance().User())
            {
                return this.Json(new SystemMessageData(SystemMessageType.Alert, "个人文库中的权限设置无效"));
            }
            if (InheritPermission != null && InheritPermission.Value == true)
            {
                // The flag is set on a clone of a fresh load and that clone is saved; kb keeps its
                // loaded values and supplies ParentId and OwnerId below.
                KnowledgeBase current = this.knowledgeService.GetKB(kbId).Clone();
                current.InheritPermission = true;
                this.knowledgeService.UpdateKB(current);

                // A folder with a parent copies role and owner grants straight from that parent.
                if (kb.ParentId > 0)
                {
                    //与父知识分类权限一致
                    IEnumerable<PermissionInRole> permissionInRoles = this.permissionService.GetPermissionInRoles(null, kb.ParentId, TenantTypeIds.Instance().KnowledgeBase());
                    this.permissionService.UpdatePermissionInRole(kb.Id, TenantTypeIds.Instance().KnowledgeBase(), permissionInRoles);

                    IEnumerable<PermissionInOwner> permissionInOwners = this.permissionService.GetPermissionInOwners(null, kb.ParentId, TenantTypeIds.Instance().KnowledgeBase());
                    this.permissionService.UpdatePermissionInOwner(kb.Id, TenantTypeIds.Instance().KnowledgeBase(), permissionInOwners);
                }
                else
                {
                    // A root folder takes grants only when it is an organization's root and that
                    // organization is not the company. A company root, or the root of another
                    // tenant type, has only the flag stored and its grants left unchanged.
                    if (kb.TenantTypeId == TenantTypeIds.Instance().Organization() && kb.OwnerId != this.organizationService.GetCompanyId())
                    {
                        // Picks the ancestor organization with the greatest Depth, the nearest
                        // one. Example: for an organization at depth 2 with ancestors at depths 0
                        // and 1, the depth 1 one is picked and its root folder supplies the
                        // grants. The chain is used without null tests, so such an ancestor and
                        // its root folder must exist.
                        Organization firstAncestorTeam = this.organizationService.GetParentOrganizations(kb.OwnerId).OrderByDescending(n => n.Depth).FirstOrDefault();
                        KnowledgeBase parentKb = this.knowledgeService.GetTeamKB(firstAncestorTeam.Id, TenantTypeIds.Instance().Organization());
                        IEnumerable<PermissionInRole> permissionInRoles = this.permissionService.GetPermissionInRoles(null, parentKb.Id, TenantTypeIds.Instance().KnowledgeBase());
                        this.permissionService.UpdatePermissionInRole(kb.Id, TenantTypeIds.Instance().KnowledgeBase(), permissionInRoles);

                        IEnumerable<PermissionInOwner> permissionInOwners = this.permissionService.GetPermissionInOwners(null, parentKb.Id, TenantTypeIds.Instance().KnowledgeBase());
                        this.permissionService.UpdatePermissionInOwner(kb.Id, TenantTypeIds.Instance().KnowledgeBase(), permissionInOwners);
                    }
                }
            }
            else
            {
                // Turning inheritance off stores the flag first, then replaces the grants with
                // exactly what the form posted.
                KnowledgeBase current = this.knowledgeService.GetKB(kbId).Clone();
                current.InheritPermission = false;
                this.knowledgeService.UpdateKB(current);

                #region 角色权限
                List<PermissionInRole> permissionInRoles = new List<PermissionInRole>();
                if (roleNames != null)
                {
                    foreach (string roleName in roleNames)
                    {
                        // Each role posts its keys in fields named "permissionItemKey_" plus the
                        // role name. Example: roleNames ["Editor"] with permissionItemKey_Editor
                        // values "A" and "B" yields rows (Editor, A) and (Editor, B). A role with
                        // nothing posted adds no rows.
                        IEnumerable<string> permissionItemKeys = this.Request.Form.Gets<string>("permissionItemKey_" + roleName);
                        if (permissionItemKeys != null)
                        {
                            foreach (string permissionItemKey in permissionItemKeys)
                            {
                                PermissionInRole pir = new PermissionInRole
                                {
                                    RoleName = roleName,
                                    PermissionItemKey = permissionItemKey
                                };
                                permissionInRoles.Add(pir);
                            }
                        }
                    }
                }
                // Called even when roleNames is null, in which case an empty list is passed.
                this.permissionService.UpdatePermissionInRole(kbId, TenantTypeIds.Instance().KnowledgeBase(), permissionInRoles);
                #endregion

                #region 用户，团队权限
                List<PermissionInOwner> permissionInOwners = new List<PermissionInOwner>();
                if (ownerIds != null)
                {
                    foreach (long ownerId in ownerIds)
                    {
                        // Each owner posts its tenant type in "tenantTypeId_" plus the id and its
                        // keys in "permissionItemKey_" plus the id. That tenant type is what later
                        // separates user owners from other owners.
                        string tenantTypeId = this.Request.Form.Get("tenantTypeId_" + ownerId);
                        IEnumerable<string> permissionItemKeys = this.Request.Form.Gets<string>("permissionItemKey_" + ownerId);
                        if (permissionItemKeys != null)
                        {
                            foreach (string permissionItemKey in permissionItemKeys)
                            {
                                PermissionInOwner pio = new PermissionInOwner
                                {
                                    OwnerId = ownerId,
                                    OwnerTenantTypeId = tenantTypeId,
                                    PermissionItemKey = permissionItemKey
                                };
                                permissionInOwners.Add(pio);
                            }
                        }
                    }
                }
                // Like the role update, this runs even when ownerIds is null, with an empty list.
                this.permissionService.UpdatePermissionInOwner(kbId, TenantTypeIds.Instance().KnowledgeBase(), permissionInOwners);
                #endregion
            }
            return this.Json(new SystemMessageData(SystemMessageType.Success, "知识权限设置成功"));
        }

        /// <summary>
        /// Opens the permission editor of one knowledge item. The item is found through its
        /// KnowledgeInBase link, and the manage right is checked on the containing folder. The item
        /// must have such a link, since kib is used without a null test.
        /// </summary>
        public ActionResult _EditKnowledgePermission(long knowledgeId)
        {
            KnowledgeInBase kib = this.knowledgeService.GetKnowledgeInBaseByKnowledgeId(knowledgeId);
            KnowledgeBase kb = this.knowledgeService.GetKB(kib.KBId);
            if (!Authorizer.Instance().KB_Manage(kb))
            {
                // A refusal here is a JSON alert allowed over GET, not the NoPermissionResult used
                // by the other actions.
                return Json(new SystemMessageData(SystemMessageType.Alert, "没有权限"), JsonRequestBehavior.AllowGet);
            }
            this.ViewData["kib"] = kib;
            IEnumerable<PermissionItem> permissionItems = null;
            Knowledge knowledge = null;
            // The link's tenant type decides whether the item loads as an attachment or a wiki and
            // which permission category is offered; for any other type both stay null.
            if (kib.TenantTypeId == TenantTypeIds.Instance().Attachment())
            {
                knowledge = this.attachmentService.Get(knowledgeId);
                permissionItems = this.permissionService.GetPermissionItems().Where(n => n.Category == PermissionCategories.Instance().Attachment());
            }
            else if (kib.TenantTypeId == TenantTypeIds.Instance().Wiki())
            {
                knowledge = this.wikiService.Get(knowledgeId);
                permissionItems = this.permissionService.GetPermissionItems().Where(n => n.Category == PermissionCategories.Instance().Wiki());
            }
            this.ViewData["knowledge"] = knowledge;
            this.ViewData["permissionItems"] = permissionItems;
            //角色权限
            IEnumerable<Brivivel.Core.Components.Permissions.Models.PermissionInRole> permissionInRoles = this.permissionService.GetPermissionInRoles(null, knowledgeId, kib.TenantTypeId);
            // Item grants are read under the item id and the link's tenant type, not the folder's;
            // the grouping that follows matches the folder editor.
            Dictionary<string, List<string>> permissionInRoleDic = new Dictionary<string, List<string>>();
            foreach (Brivivel.Core.Components.Permissions.Models.PermissionInRole pir in permissionInRoles)
            {
                List<string> keysInRole = null;
                if (permissionInRoleDic.TryGetValue(pir.RoleName, out keysInRole))
                {
                    keysInRole.Add(pir.PermissionItemKey);
                }
                else
                {
                    keysInRole = new List<string>();
                    keysInRole.Add(pir.PermissionItemKey);
                    permissionInRoleDic.TryAdd(pir.RoleName, keysInRole);
                }
            }
            //剔除角色对应的权限项，角色可能被删除。
            Dictionary<string, string> roleDic = new Dictionary<string, string>();
            // ToList for the same reason as in the folder editor: roles that no longer resolve are
            // removed inside the loop.
            foreach (string roleName in permissionInRoleDic.Keys.ToList())
            {
                Brivivel.Core.Components.Permissions.Models.Role role = this.permissionService.GetRole(roleName);
                if (role != null)
                {
                    roleDic.TryAdd(roleName, role.DisplayName);
                }
                else
                {
                    permissionInRoleDic.Remove(roleName);
                }
            }
            this.ViewData["roleDic"] = roleDic;
            this.ViewData["permissionInRoleDic"] = permissionInRoleDic;
            //用户，团队，公共权限
            IEnumerable<Brivivel.Core.Components.Permissions.Models.PermissionInOwner> permissionInOwners = this.permissionService.GetPermissionInOwners(null, knowledgeId, kib.TenantTypeId);
            // Owners are split into users and all other owner types, as in the folder editor.
            IEnumerable<Brivivel.Core.Components.Permissions.Models.PermissionInOwner> permissionInUsers = permissionInOwners.Where(n => n.OwnerTenantTypeId == TenantTypeIds.Instance().User());
            Dictionary<long, List<string>> permissionInUserDic = new Dictionary<long, List<string>>();
            foreach (Brivivel.Core.Components.Permissions.Models.PermissionInOwner pio in permissionInUsers)
            {
                List<string> keysInOwner = null;
                if (permissionInUserDic.TryGetValue(pio.OwnerId, out keysInOwner))
                {
                    keysInOwner.Add(pio.PermissionItemKey);
                }
                else
                {
                    keysInOwner = new List<string>();
                    keysInOwner.Add(pio.PermissionItemKey);
                    permissionInUserDic.TryAdd(pio.OwnerId, keysInOwner);
                }
            }
            IEnumerable<User> users = this.userService.GetUsers(permissionInUserDic.Keys);
            Dictionary<long, string> userDic = users.ToDictionary(n => n.UserId, n => n.TrueName);
            this.ViewData["permissionInUserDic"] = permissionInUserDic;
            this.ViewData["userDic"] = userDic;
            IEnumerable<Brivivel.Core.Components.Permissions.Models.PermissionInOwner> permissionInTeams = permissionInOwners.Where(n => n.OwnerTenantTypeId != TenantTypeIds.Instance().User());
            Dictionary<long, List<string>> permissionInTeamDic = new Dictionary<long, List<string>>();
            Dictionary<long, KeyValuePair<string, string>> teamDic = new Dictionary<long, KeyValuePair<string, string>>();
            foreach (Brivivel.Core.Components.Permissions.Models.PermissionInOwner pio in permissionInTeams)
            {
                List<string> keysInOwner = null;
                if (permissionInTeamDic.TryGetValue(pio.OwnerId, out keysInOwner))
                {
                    keysInOwner.Add(pio.PermissionItemKey);
                }
                else
                {
                    keysInOwner = new List<string>();
                    keysInOwner.Add(pio.PermissionItemKey);
                    permissionInTeamDic.TryAdd(pio.OwnerId, keysInOwner);

                    // Only organization owners get a name in teamDic, and the lookup result is
                    // used without a null test.
                    if (pio.OwnerTenantTypeId == TenantTypeIds.Instance().Organization())
                    {
                        Organization t = this.organizationService.Get(pio.OwnerId);
                        teamDic.TryAdd(pio.OwnerId, new KeyValuePair<string, string>(t.Name, pio.OwnerTenantTypeId));
                    }
                }
            }
            this.ViewData["teamDic"] = teamDic;
            this.ViewData["permissionInTeamDic"] = permissionInTeamDic;
            IEnumerable<Role> roles = this.permissionService.GetRoles();
            IEnumerable<SelectListItem> selectListItems = roles.Where(n => n.RoleName != RoleNames.Instance().Administrator()).Select(n => new SelectListItem { Text = n.DisplayName, Value = n.RoleName });
            this.ViewData["selectListItems"] = selectListItems;
            return this.PartialView();
        }

        /// <summary>
        /// Saves one item's permissions in the same two modes as the folder save: inheriting copies
        /// the containing folder's grants onto the item, and otherwise the form is parsed with the
        /// same field names.
        /// </summary>
        [HttpPost]
        public ActionResult _EditKnowledgePermission(long knowledgeId, IEnumerable<string> roleNames, IEnumerable<long> ownerIds, bool? InheritPermission)
        {
            KnowledgeInBase kib = this.knowledgeService.GetKnowledgeInBaseByKnowledgeId(knowledgeId);
            KnowledgeBase kb = this.knowledgeService.GetKB(kib.KBId);
            if (!Authorizer.Instance().KB_Manage(kb))
            {
                return this.NoPermissionResult();
            }
            if (kb.TenantTypeId == TenantTypeIds.Instance().User())
            {
                return this.Json(new SystemMessageData(SystemMessageType.Alert, "个人文库中的权限设置无效"));
            }
            // The item must be an attachment or a wiki, since both branches below read
            // knowledge.Id.
            Knowledge knowledge = null;
            if (kib.TenantTypeId == TenantTypeIds.Instance().Attachment())
            {
                knowledge = this.attachmentService.Get(knowledgeId);
            }
            else if (kib.TenantTypeId == TenantTypeIds.Instance().Wiki())
            {
                knowledge = this.wikiService.Get(knowledgeId);
            }

            if (InheritPermission != null && InheritPermission.Value == true)
            {
                // The inherit flag lives on the KnowledgeInBase link, not on the item, and is
                // saved through UpdateKnowledgeInBase.
                kib.InheritPermission = true;
                this.knowledgeService.UpdateKnowledgeInBase(kib);
                //与父知识分类权限一致
                IEnumerable<PermissionInRole> permissionInRoles = this.permissionService.GetPermissionInRoles(null, kb.Id, TenantTypeIds.Instance().KnowledgeBase());
                // Grants read from the folder under the knowledge-base tenant type are written to
                // the item under its own tenant type; e.g. folder 12's grants are copied to wiki
                // 40 keyed by the wiki tenant type.
                this.permissionService.UpdatePermissionInRole(knowledge.Id, kib.TenantTypeId, permissionInRoles);

                IEnumerable<PermissionInOwner> permissionInOwners = this.permissionService.GetPermissionInOwners(null, kb.Id, TenantTypeIds.Instance().KnowledgeBase());
                this.permissionService.UpdatePermissionInOwner(knowledge.Id, kib.TenantTypeId, permissionInOwners);
            }
            else
            {
                kib.InheritPermission = false;
                this.knowledgeService.UpdateKnowledgeInBase(kib);
                #region 角色权限
                List<PermissionInRole> permissionInRoles = new List<PermissionInRole>();
                if (roleNames != null)
                {
                    foreach (string roleName in roleNames)
                    {
                        IEnumerable<string> permissionItemKeys = this.Request.Form.Gets<string>("permissionItemKey_" + roleName);
                        if (permissionItemKeys != null)
                        {
                            foreach (string permissionItemKey in permissionItemKeys)
                            {
                                PermissionInRole pir = new PermissionInRole
                                {
                                    RoleName = roleName,
                                    PermissionItemKey = permissionItemKey
                                };
                                permissionInRoles.Add(pir);
                            }
                        }
                    }
                }
                // Written under the item id and the link's tenant type, the same keys the GET
                // reads.
                this.permissionService.UpdatePermissionInRole(knowledge.Id, kib.TenantTypeId, permissionInRoles);
                #endregion

                #region 用户，团队权限
                List<PermissionInOwner> permissionInOwners = new List<PermissionInOwner>();
                if (ownerIds != null)
                {
                    foreach (long ownerId in ownerIds)
                    {
                        string tenantTypeId = this.Request.Form.Get("tenantTypeId_" + ownerId);
                        IEnumerable<string> permissionItemKeys = this.Request.Form.Gets<string>("permissionItemKey_" + ownerId);
                        if (permissionItemKeys != null)
                        {
                            foreach (string permissionItemKey in permissionItemKeys)
                            {
                                PermissionInOwner pio = new PermissionInOwner
                                {
                                    OwnerId = ownerId,
                                    OwnerTenantTypeId = tenantTypeId,
                                    PermissionItemKey = permissionItemKey
                                };
                                permissionInOwners.Add(pio);
                            }
                        }
                    }
                }
                this.permissionService.UpdatePermissionInOwner(knowledge.Id, kib.TenantTypeId, permissionInOwners);
                #endregion
            }

            return Json(new SystemMessageData(SystemMessageType.Success, "知识权限设置成功"));
        }

        /// <summary>
        /// The user needs the manage right on both the item's current folder and the target, and a
        /// missing right is reported with that folder's name.
        /// </summary>
        [HttpPost]
        public ActionResult _MoveKnowledge(long knowledgeId, long targetKBId)
        {
            KnowledgeInBase kib = this.knowledgeService.GetKnowledgeInBaseByKnowledgeId(knowledgeId);
            if (!Authorizer.Instance().KB_Manage(kib.KBId))
            {
                KnowledgeBase kb = this.knowledgeService.GetKB(kib.KBId);
                return this.Json(new SystemMessageData(SystemMessageType.Alert, string.Format("缺少对知识分类[{0}]的管理权限", kb.Name)));
            }
            if (!Authorizer.Instance().KB_Manage(targetKBId))
            {
                KnowledgeBase kb = this.knowledgeService.GetKB(targetKBId);
                return this.Json(new SystemMessageData(SystemMessageType.Alert, string.Format("缺少对知识分类[{0}]的管理权限", kb.Name)));
            }
            // Any exception from MoveKnowledge is caught and its message shown after a failure
            // prefix, so the client always receives a JSON message.
            try
            {
                this.knowledgeService.MoveKnowledge(knowledgeId, targetKBId);
            }
            catch (Exception ex)
            {
                return this.Json(new SystemMessageData(SystemMessageType.Alert, string.Format("操作失败，{0}", ex.Message)));
            }

            return this.Json(new SystemMessageData(SystemMessageType.Success, "移动文件成功"));
        }

        /// <summary>
        /// Same checks and error handling as _MoveKnowledge, applied to moving a folder under
        /// targetKBId.
        /// </summary>
        [HttpPost]
        public ActionResult _MoveKB(long kbId, long targetKBId)
        {
            if (!Authorizer.Instance().KB_Manage(kbId))
            {
                KnowledgeBase kb = this.knowledgeService.GetKB(kbId);
                return this.Json(new SystemMessageData(SystemMessageType.Alert, string.Format("缺少对知识分类[{0}]的管理权限", kb.Name)));
            }
            if (!Authorizer.Instance().KB_Manage(targetKBId))
            {
                KnowledgeBase kb = this.knowledgeService.GetKB(targetKBId);
                return this.Json(new SystemMessageData(SystemMessageType.Alert, string.Format("缺少对知识分类[{0}]的管理权限", kb.Name)));
            }
            try
            {
                this.knowledgeService.MoveKB(kbId, targetKBId);
            }
            catch (Exception ex)
            {
                return this.Json(new SystemMessageData(SystemMessageType.Alert, string.Format("操作失败，{0}", ex.Message)));
            }

            return this.Json(new SystemMessageData(SystemMessageType.Success, "移动知识分类成功"));
        }

        [HttpGet]
        public ActionResult Search(string keyword, string keyword2, MediaType mediaType = MediaType.Undefined, KnowledgeSearchRange searchRange = KnowledgeSearchRange.Undefined, int pageIndex = 1)
        {
            // keyword2 is read only when keyword is null or empty.
            if (string.IsNullOrEmpty(keyword))
            {
                keyword = keyword2;
            }
            if (string.IsNullOrEmpty(keyword))
            {
                // With both keywords empty the search view renders with no model.
                return View();
            }
            // The trim runs after the emptiness test, so "   " passes that test and a blank
            // keyword reaches the searcher.
            keyword = keyword.Trim();
            // Searches across all folders (kbId null) with default ordering, 10 results per page.
            PagingDataSet<Knowledge> list = this.knowledgeSearcher.Search(null, true, null, mediaType, searchRange, OrderBy.Default, 10, pageIndex, keyword);
            this.ViewData["keyword"] = keyword;
            this.ViewData["mediaType"] = mediaType;
            this.ViewData["searchRange"] = searchRange;
            this.ViewData["companyId"] = this.organizationService.GetCompanyId();
            return View(list);
        }

        /// <summary>
        /// 搜索页右侧搜索结果
        /// </summary>
        [HttpGet]
        public ViewResult _QuickSearch(string keyword)
        {
            // Returns the first five hits of page one across all folders. The keyword is passed as
            // received, neither tested nor trimmed, and a full view is returned rather than a
            // partial.
            PagingDataSet<Knowledge> list = this.knowledgeSearcher.Search(null, true, null, MediaType.Undefined, KnowledgeSearchRange.Undefined, OrderBy.Default, 5, 1, keyword);
            this.ViewData["keyword"] = keyword;
            return View(list);
        }

        public PartialViewResult _KBSelector(long id, string permissionItemKey)
        {
            // Keeps the children of folder id and its ancestors for which the user holds the
            // requested right. Attachment_Upload keeps folders that allow uploads and Wiki_Create
            // folders that allow wiki creation. Any other key, null included, keeps folders that
            // allow either.
            List<KnowledgeBase> childKBsHasAuthed = new List<KnowledgeBase>();
            IEnumerable<KnowledgeBase> childKBs = this.knowledgeService.GetChildKBs(id, false);
            foreach (KnowledgeBase kb in childKBs)
            {
                if (permissionItemKey == PermissionItemKeys.Instance().Attachment_Upload())
                {
                    if (Authorizer.Instance().Attachment_Upload(kb))
                    {
                        childKBsHasAuthed.Add(kb);
                    }
                }
                else if (permissionItemKey == PermissionItemKeys.Instance().Wiki_Create())
                {
                    if (Authorizer.Instance().Wiki_Create(kb))
                    {
                        childKBsHasAuthed.Add(kb);
                    }
                }
                else
                {
                    if (Authorizer.Instance().Wiki_Create(kb) || Authorizer.Instance().Attachment_Upload(kb))
                    {
                        childKBsHasAuthed.Add(kb);
                    }
                }
            }

            // Ancestors are filtered by the same rule, so ancestors lacking the right are left out
            // of ancestorKBs.
            List<KnowledgeBase> ancestorKBsHasAuthed = new List<KnowledgeBase>();
            IEnumerable<KnowledgeBase> ancestorKBs = this.knowledgeService.GetAncestorKBs(id);
            foreach (KnowledgeBase kb in ancestorKBs)
            {
                if (permissionItemKey == PermissionItemKeys.Instance().Attachment_Upload())
                {
                    if (Authorizer.Instance().Attachment_Upload(kb))
                    {
                        ancestorKBsHasAuthed.Add(kb);
                    }
                }
                else if (permissionItemKey == PermissionItemKeys.Instance().Wiki_Create())
                {
                    if (Authorizer.Instance().Wiki_Create(kb))
                    {
                        ancestorKBsHasAuthed.Add(kb);
                    }
                }
                else
                {
                    if (Authorizer.Instance().Wiki_Create(kb) || Authorizer.Instance().Attachment_Upload(kb))
                    {
                        ancestorKBsHasAuthed.Add(kb);
                    }
                }
            }

            this.ViewData["ancestorKBs"] = ancestorKBsHasAuthed;
            // The current folder itself is not filtered and is always passed to the view.
            this.ViewData["kb"] = this.knowledgeService.GetKB(id);
            this.ViewData["permissionItemKey"] = permissionItemKey;
            return PartialView(childKBsHasAuthed);
        }

        public JsonResult _KBList(long id, string permissionItemKey)
        {
            // Builds a JSON list of one level of children, with the same permission rule as
            // _KBSelector. Each entry holds id, parentId, a shortened name, the full name as
            // title, and an href.
            long userId = UserContext.CurrentUser.UserId;
            IEnumerable<KnowledgeBase> childKBsAll = this.knowledgeService.GetChildKBs(id, false);

            IList<Dictionary<string, object>> childList = new List<Dictionary<string, object>>();
            if (childKBsAll != null && childKBsAll.Count() > 0)
            {
                foreach (KnowledgeBase c in childKBsAll)
                {
                    var obj = new Dictionary<string, object>();
                    obj.Add("id", c.Id);
                    obj.Add("parentId", c.ParentId);
                    // The display name is cut by StringUtility.Trim with length 5, while title
                    // keeps the full name.
                    obj.Add("name", StringUtility.Trim(c.Name, 5));//保证文件夹的宽度
                    obj.Add("title", c.Name);//鼠标放上去之后，提示文本
                    // The href points back to this action for the child with the same
                    // permissionItemKey, so following it returns the next level down.
                    obj.Add("href", SiteUrls.Instance()._KBList(c.Id, permissionItemKey));
                    if (permissionItemKey == PermissionItemKeys.Instance().Attachment_Upload())
                    {
                        if (Authorizer.Instance().Attachment_Upload(c))
                        {
                            childList.Add(obj);
                        }
                    }
                    else if (permissionItemKey == PermissionItemKeys.Instance().Wiki_Create())
                    {
                        if (Authorizer.Instance().Wiki_Create(c))
                        {
                            childList.Add(obj);
                        }
                    }
                    else
                    {
                        if (Authorizer.Instance().Wiki_Create(c) || Authorizer.Instance().Attachment_Upload(c))
                        {
                            childList.Add(obj);
                        }
                    }
                }
            }
            // Json.Encode already turns the list into a JSON string, and this.Json serializes that
            // string again, so the client receives a JSON string literal whose content must be
            // parsed a second time.
            return this.Json(System.Web.Helpers.Json.Encode(childList), JsonRequestBehavior.AllowGet);
        }

        [Widget("CreateAttachmentInKB", "在团队文库下创建文档的动态")]
        public ActionResult _CreateAttachmentInKBActivity(long sourceId)
        {
            // In this feed widget sourceId is the attachment id. Any missing piece, or an
            // attachment the user may not view, renders nothing through EmptyResult instead of
            // failing.
            Attachment attachment = this.attachmentService.Get(sourceId);
            if (attachment == null)
            {
                return new EmptyResult();
            }
            if (!Authorizer.Instance().Attachment_View(attachment))
            {
                return new EmptyResult();
            }
            KnowledgeInBase kib = this.knowledgeService.GetKnowledgeInBaseByKnowledgeId(attachment.Id);
            if (kib == null)
            {
                return new EmptyResult();
            }
            KnowledgeBase kb = this.knowledgeService.GetKB(kib.KBId);
            if (kb == null)
            {
                return new EmptyResult();
            }
            this.ViewData["kb"] = kb;
            // The source text is an HTML fragment naming the owner of the folder, built by
            // GetSourceText.
            this.ViewData["sourceText"] = GetSourceText(kb);
            this.ViewData["favoriteText"] = this.GetAttachmentFavoriteText(attachment);
            this.ViewData["commentCountText"] = this.GetAttachmentCommentCountText(attachment);
            return PartialView(attachment);
        }

        [Widget("UpdateAttachmentInKB", "更新团队文库下的文档的动态")]
        public ActionResult _UpdateAttachmentInKBActivity(long sourceId)
        {
            // Same flow as the create widget; the link is looked up by sourceId, which is the
            // attachment id here too.
            Attachment attachment = this.attachmentService.Get(sourceId);
            if (attachment == null)
            {
                return new EmptyResult();
            }
            if (!Authorizer.Instance().Attachment_View(attachment))
            {
                return new EmptyResult();
            }
            KnowledgeInBase kib = this.knowledgeService.GetKnowledgeInBaseByKnowledgeId(sourceId);
            if (kib == null)
            {
                return new EmptyResult();
            }
            KnowledgeBase kb = this.knowledgeService.GetKB(kib.KBId);
            if (kb == null)
            {
                return new EmptyResult();
            }
            this.ViewData["kb"] = kb;
            this.ViewData["sourceText"] = GetSourceText(kb);
            this.ViewData["favoriteText"] = this.GetAttachmentFavoriteText(attachment);
            this.ViewData["commentCountText"] = this.GetAttachmentCommentCountText(attachment);
            return PartialView(attachment);
        }

        [Widget("CreateAttachmentInTag", "在标签下创建文档的动态")]
        public ActionResult _CreateAttachmentInTagActivity(long sourceId)
        {
            // Here sourceId is a tag reference id, and the reference's ReferenceId is the
            // attachment; no folder or source text is shown.
            TagReference tr = this.tagService.GetTagReference(sourceId);
            if (tr == null)
            {
                return new EmptyResult();
            }
            Attachment attachment = this.attachmentService.Get(tr.ReferenceId);
            if (attachment == null)
            {
                return new EmptyResult();
            }
            if (!Authorizer.Instance().Attachment_View(attachment))
            {
                return new EmptyResult();
            }
            this.ViewData["tagRefer"] = tr;
            this.ViewData["favoriteText"] = this.GetAttachmentFavoriteText(attachment);
            this.ViewData["commentCountText"] = this.GetAttachmentCommentCountText(attachment);
            return PartialView(attachment);
        }

        private string GetAttachmentFavoriteText(Attachment attachment)
        {
            // Label of the favorite toggle: "取消收藏" (remove favorite) when the attachment is
            // already favorited, else "收藏" (favorite).
            if (favoriteService.IsFavorited(UserContext.CurrentUser.UserId, attachment.Id, TenantTypeIds.Instance().Attachment()))
            {
                return "取消收藏";
            }
            else
            {
                return "收藏";
            }
        }

        private string GetAttachmentCommentCountText(Attachment attachment)
        {
            // Counted by the comment tenant type, the attachment tenant type and the id. Example:
            // 3 gives "(3)" and 0 gives an empty string, so the view can print the result
            // unconditionally.
            int commentCount = this.countService.Get(TenantTypeIds.Instance().Comment(), TenantTypeIds.Instance().Attachment(), attachment.Id);
            if (commentCount > 0)
            {
                return "(" + commentCount.ToString() + ")";
            }
            else
            {
                return string.Empty;
            }
        }

        [Widget("CreateWikiInKB", "在团队文库下创建文章的动态")]
        public ActionResult _CreateWikiInKBActivity(long sourceId)
        {
            // Wiki counterpart of the attachment create widget, with the favorite and comment
            // texts computed inline.
            Wiki wiki = this.wikiService.Get(sourceId);
            if (wiki == null)
            {
                return new EmptyResult();
            }
            if (!Authorizer.Instance().Wiki_View(wiki))
            {
                return new EmptyResult();
            }
            KnowledgeInBase kib = this.knowledgeService.GetKnowledgeInBaseByKnowledgeId(sourceId);
            if (kib == null)
            {
                return new EmptyResult();
            }
            KnowledgeBase kb = this.knowledgeService.GetKB(kib.KBId);
            if (kb == null)
            {
                return new EmptyResult();
            }
            this.ViewData["kb"] = kb;
            this.ViewData["sourceText"] = GetSourceText(kb);
            if (favoriteService.IsFavorited(UserContext.CurrentUser.UserId, wiki.Id, TenantTypeIds.Instance().Wiki()))
            {
                this.ViewData["favoriteText"] = "取消收藏";
            }
            else
            {
                this.ViewData["favoriteText"] = "收藏";
            }
            // Unlike GetAttachmentCommentCountText, a count of 0 leaves commentCountText unset, so
            // the view reads null for it.
            int commentCount = this.countService.Get(TenantTypeIds.Instance().Comment(), TenantTypeIds.Instance().Wiki(), wiki.Id);
            if (commentCount > 0)
            {
                this.ViewData["commentCountText"] = "(" + commentCount.ToString() + ")";
            }
            return PartialView(wiki);
        }

        [Widget("UpdateWikiInKB", "更新团队文库下的文章的动态")]
        public ActionResult _UpdateWikiInKBActivity(long sourceId)
        {
            // Same flow as _CreateWikiInKBActivity, for an updated wiki.
            Wiki wiki = this.wikiService.Get(sourceId);
            if (wiki == null)
            {
                return new EmptyResult();
            }
            if (!Authorizer.Instance().Wiki_View(wiki))
            {
                return new EmptyResult();
            }
            KnowledgeInBase kib = this.knowledgeService.GetKnowledgeInBaseByKnowledgeId(sourceId);
            if (kib == null)
            {
                return new EmptyResult();
            }
            KnowledgeBase kb = this.knowledgeService.GetKB(kib.KBId);
            if (kb == null)
            {
                return new EmptyResult();
            }
            this.ViewData["kb"] = kb;
            this.ViewData["sourceText"] = GetSourceText(kb);
            if (favoriteService.IsFavorited(UserContext.CurrentUser.UserId, wiki.Id, TenantTypeIds.Instance().Wiki()))
            {
                this.ViewData["favoriteText"] = "取消收藏";
            }
            else
            {
                this.ViewData["favoriteText"] = "收藏";
            }
            int commentCount = this.countService.Get(TenantTypeIds.Instance().Comment(), TenantTypeIds.Instance().Wiki(), wiki.Id);
            if (commentCount > 0)
            {
                this.ViewData["commentCountText"] = "(" + commentCount.ToString() + ")";
            }
            return PartialView(wiki);
        }

        [Widget("CreateWikiInTag", "在标签下创建文章的动态")]
        public ActionResult _CreateWikiInTagActivity(long sourceId)
        {
            TagReference tr = this.tagService.GetTagReference(sourceId);
            if (tr == null)
            {
                return new EmptyResult();
            }
            // tagRefer is stored before the wiki checks, but it is read only when a view is
            // actually rendered.
            this.ViewData["tagRefer"] = tr;
            Wiki wiki = this.wikiService.Get(tr.ReferenceId);
            if (wiki == null)
            {
                return new EmptyResult();
            }
            if (!Authorizer.Instance().Wiki_View(wiki))
            {
                return new EmptyResult();
            }
            if (favoriteService.IsFavorited(UserContext.CurrentUser.UserId, wiki.Id, TenantTypeIds.Instance().Wiki()))
            {
                this.ViewData["favoriteText"] = "取消收藏";
            }
            else
            {
                this.ViewData["favoriteText"] = "收藏";
            }
            int commentCount = this.countService.Get(TenantTypeIds.Instance().Comment(), TenantTypeIds.Instance().Wiki(), wiki.Id);
            if (commentCount > 0)
            {
                this.ViewData["commentCountText"] = "(" + commentCount.ToString() + ")";
            }
            return PartialView(wiki);
        }

        [Widget("_KnowledgeSubject", "知识专题")]
        public PartialViewResult _KnowledgeSubject(long sourceId, string tenantTypeIds)
        {
            // tenantTypeIds is passed through unchanged to GetTagReferences.
            IEnumerable<TagReference> tagReferences = this.tagService.GetTagReferences(sourceId, tenantTypeIds);
            return this.PartialView(tagReferences);
        }

        [ChildActionOnly]
        public ActionResult _CreateKnowledge(long kbId)
        {
            // Child action only; it just hands kbId to the view.
            this.ViewData["kbId"] = kbId;
            return PartialView();
        }

        [ChildActionOnly]
        [Widget("KB_Crumbs", "文库面包屑")]
        public PartialViewResult _Crumbs(long kbId, MediaType mediaType, string suffix = null)
        {
            // Collects breadcrumb pairs of label and URL. Personal folders get crumbs based on
            // their owner, and other folders get one crumb per ancestor followed by the folder
            // itself. kbId must exist, since kb is used without a null test.
            List<KeyValuePair<string, string>> list = new List<KeyValuePair<string, string>>();
            KnowledgeBase kb = this.knowledgeService.GetKB(kbId);
            if (kb.TenantTypeId == TenantTypeIds.Instance().User())
            {
                User user = this.userService.GetUser(kb.OwnerId);
                // For wikis in a personal library the crumb is "我的文章" (my articles) linking to
                // MyWikies when the owner is the current user. Otherwise it is the owner's
                // TrueName plus "的文章" (articles), linking to that user's profile.
                if (mediaType == MediaType.Wiki)
                {
                    if (kb.OwnerId == UserContext.CurrentUser.UserId)
                    {
                        list.Add(new KeyValuePair<string, string>("我的文章", SiteUrls.Instance().MyWikies()));
                    }
                    else
                    {
                        list.Add(new KeyValuePair<string, string>(user.TrueName + "的文章", SiteUrls.Instance().UserProfile(kb.OwnerId)));
                    }
                }
                else
                {
                    if (kb.OwnerId == UserContext.CurrentUser.UserId)
                    {
                        List<KnowledgeBase> parentKBs = this.knowledgeService.GetAncestorKBs(kbId).ToList();
                        parentKBs.Add(kb);
                        foreach (KnowledgeBase parentKB in parentKBs)
                        {
                        }
                    }
                    else
                    {
                        list.Add(new KeyValuePair<string, string>(user.TrueName + "的文档", "###"));
                    }
                }
            }
            else
            {
                // Ancestors come in the order GetAncestorKBs returns them, and the folder itself
                // is appended last.
                List<KnowledgeBase> parentKBs = this.knowledgeService.GetAncestorKBs(kbId).ToList();
                parentKBs.Add(kb);
                if (kb.TenantTypeId == TenantTypeIds.Instance().Organization())
                {
                    Organization company = this.organizationService.GetCompany();
                    // Company folders link to the library home: the depth 0 root without an id and
                    // deeper folders with their id. Example: root (depth 0) > HR (1) > Policies
                    // (2) gives three crumbs, the first linking to KnowledgeBase() and the others
                    // to KnowledgeBase(id).
                    if (kb.OwnerId == company.Id)
                    {
                        foreach (KnowledgeBase parentKB in parentKBs)
                        {
                            list.Add(new KeyValuePair<string, string>(parentKB.Name, parentKB.Depth == 0 ? SiteUrls.Instance().KnowledgeBase() : SiteUrls.Instance().KnowledgeBase(parentKB.Id)));
                        }
                    }
                    else
                    {
                        foreach (KnowledgeBase parentKB in parentKBs)
                        {
                            // Other organizations, like every owner type that is not an
                            // organization, take each crumb URL from GetKbUrl by tenant type,
                            // owner and folder id.
                            list.Add(new KeyValuePair<string, string>(parentKB.Name, this.knowledgeService.GetKbUrl(parentKB.TenantTypeId, parentKB.OwnerId, parentKB.Id)));
                        }
                    }
                }
                else
                {
                    foreach (KnowledgeBase parentKB in parentKBs)
                    {
                        list.Add(new KeyValuePair<string, string>(parentKB.Name, this.knowledgeService.GetKbUrl(parentKB.TenantTypeId, parentKB.OwnerId, parentKB.Id)));
                    }
                }
            }
            this.ViewData["suffix"] = suffix;
            return this.PartialView(list);
        }

        private string GetSourceText(KnowledgeBase kb)
        {
            // Returns an HTML "from [link]" fragment describing a folder's owner, or an empty
            // string for a null folder, a personal folder, or a tenant with an empty name. Names
            // are HTML-encoded because they go inside the anchor markup built here.
            string sourceText = string.Empty;
            if (kb != null && kb.TenantTypeId != TenantTypeIds.Instance().User())
            {
                if (kb.TenantTypeId == TenantTypeIds.Instance().Organization())
                {
                    Organization organization = this.organizationService.Get(kb.OwnerId);
                    // A depth 0 organization links to the library home with the fixed text "文库"
                    // (library); a deeper one links to its organization home.
                    if (organization.Depth == 0)
                    {
                        sourceText = string.Format("来自[<a href=\"{0}\" target=\"_blank\" title=\"{1}\">{2}</a>]", SiteUrls.Instance().KnowledgeBase(), "文库", "文库");
                    }
                    else
                    {
                        // The title carries the full name, and the visible text is the name cut by
                        // StringUtility.Trim at 10.
                        sourceText = string.Format("来自[<a href=\"{0}\" target=\"_blank\" title=\"{1}\">{2}</a>]", SiteUrls.Instance().OrganizationHome(organization.Id, "teamActivities", null), HttpUtility.HtmlEncode(organization.Name), HttpUtility.HtmlEncode(StringUtility.Trim(organization.Name, 10)));
                    }
                }
                else
                {
                    // For other owner types the fragment starts with the tenant type's name, and
                    // the name, URL and type name all come from tenantTypeService.
                    string tenantTypeName = this.tenantTypeService.GetTenantTypeName(kb.TenantTypeId);
                    string tenantName = this.tenantTypeService.GetTenantName(kb.TenantTypeId, kb.OwnerId);
                    string tenantUrl = this.tenantTypeService.GetTenantUrl(kb.TenantTypeId, kb.OwnerId);
                    if (!string.IsNullOrEmpty(tenantName))
                    {
                        sourceText = string.Format("来自{0}[<a href=\"{1}\" target=\"_blank\" title=\"{2}\">{3}</a>]", tenantTypeName, tenantUrl, HttpUtility.HtmlEncode(tenantName), HttpUtility.HtmlEncode(StringUtility.Trim(tenantName, 10)));
                    }
                    else
                    {
                        sourceText = string.Empty;
                    }
                }
            }
            return sourceText;
        }

        [Widget("AttachmentFavorite", "文档收藏")]
        public ActionResult AttachmentFavorite(long referenceId)
        {
            // Only the favorite label is computed here, and a missing attachment renders nothing.
            Attachment attachment = this.attachmentService.Get(referenceId);
            if (attachment == null)
            {
                return new EmptyResult();
            }
            if (favoriteService.IsFavorited(UserContext.CurrentUser.UserId, attachment.Id, TenantTypeIds.Instance().Attachment()))
            {
                this.ViewData["favoriteText"] = "取消收藏";
            }
            else
            {
                this.ViewData["favoriteText"] = "收藏";
            }
            return View(attachment);
        }

        [Widget("WikiFavorite", "文档收藏")]
        public ActionResult WikiFavorite(long referenceId)
        {
            // Wiki version of AttachmentFavorite.
            Wiki wiki = this.wikiService.Get(referenceId);
            if (wiki == null)
            {
                return new EmptyResult();
            }
            if (favoriteService.IsFavorited(UserContext.CurrentUser.UserId, wiki.Id, TenantTypeIds.Instance().Wiki()))
            {
                this.ViewData["favoriteText"] = "取消收藏";
            }
            else
            {
                this.ViewData["favoriteText"] = "收藏";
            }
            return View(wiki);
        }

        [Widget("RightNewWikies", "最新文章")]
        public ActionResult RightNewWikies(long? ownerId, string tenantTypeId)
        {
            // Asks for the first page of 3 wiki activities of the owner; a null ownerId is passed
            // as 0 and the empty-string argument is passed as given.
            var activities = this.activityService.GetOwnerActivities(ownerId ?? 0, tenantTypeId, TenantTypeIds.Instance().Wiki(), string.Empty, 3, 1);
            IEnumerable<Wiki> wikies = null;
            if (activities != null && activities.Any())
            {
                // Takes the distinct source ids, then only those the user may view, so fewer than
                // 3 wikis can result; ToList fixes the filtered ids before loading. Example:
                // activities for wikis 5, 5 and 9 give [5, 9], and if 9 is not viewable only wiki
                // 5 is loaded.
                IEnumerable<long> wikiIds = activities.Select(n => n.SourceId).Distinct().Where(n => Authorizer.Instance().Wiki_View(n)).ToList();
                wikies = this.wikiService.Gets(wikiIds).ToList();
            }
            // With no activities the model is null, so the view must handle a null list.
            return View(wikies);
        }
    }
}
