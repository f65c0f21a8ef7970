/*
 * Serves the knowledge-base tree, list and selector endpoints, and opens personal or team
 * knowledge bases for the current user. Each action reads the current user from UserContext and
 * loads bases through knowledgeService. It then filters them, either with a permission-aware query
 * or with per-base Authorizer checks, before passing data to a view or JSON. Opening a team base
 * first creates the base, then uses the returned id to grant role permissions through
 * permissionService. When the team is public, it also grants read-only access to registered users.
 * The service properties are shared by all actions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Web.Script.Serialization;
using Brivivel.Core;
using Brivivel.Core.Security.Authorize;
using Brivivel.Utilities;
using Brivivel.Core.ViewModels;
using Brivivel.Core.Components.KnowledgeManagement;
using Brivivel.Core.Components.KnowledgeManagement.Models;
using Brivivel.Core.Components.KnowledgeManagement.Search;
using Brivivel.Core.Components.Users;
using Brivivel.Core.Components.Attachments;
using Brivivel.Core.Components.Permissions;
using Brivivel.Core.Components.Permissions.Models;
using Brivivel.Core.Components.Wikies;
using Brivivel.Core.Components.Teams;
using Brivivel.Core.TenantTypes;

namespace Brivivel.Web.Controllers
{
    [UserAuthorize]
    public class KnowledgeController : Controller
    {
        /// <summary>
        /// Service dependencies are public settable properties that no code in this controller
        /// assigns, so they must be set before any action runs.
        /// </summary>
        public AttachmentService attachmentService { get; set; }
        public KnowledgeService knowledgeService { get; set; }
        public KnowledgeSearcher knowledgeSearcher { get; set; }
        public PermissionService permissionService { get; set; }
        public UserService userService { get; set; }
        public IEnumerable<ITeamService> teamServices { get; set; }
        public TenantTypeService tenantTypeService { get; set; }

        /// <summary>
        /// Returns zTree nodes. With both ids 0 it starts at the current user's own base. When id
        /// is 0 with a rootId, or id equals rootId, it starts at rootId and includes that root only
        /// if the user may view it. Otherwise it lists only the children of id. Example: id=0,
        /// rootId=42 gives node 42 if viewable, plus its viewable children, sorted by name.
        /// </summary>
        public JsonResult _GetMyKBs(long id = 0, long rootId = 0)
        {
            var kbs = new List<KnowledgeBase>();
            if (id == 0 && rootId == 0)
            {
                var userKB = this.knowledgeService.GetUserKB(UserContext.CurrentUser.UserId);
                kbs.Add(userKB);
                // id is moved to the user's base so the child lookup below starts from it.
                id = userKB.Id;
            }
            else if ((id == 0 && rootId > 0) || (id == rootId))
            {
                id = rootId;
                var rootKB = this.knowledgeService.GetKB(id);
                if (rootKB != null && Authorizer.Instance().KB_View(rootKB))
                    kbs.Add(rootKB);
            }

            // Children are filtered inside the query by the KB_View key for this user, so no
            // per-item Authorizer check follows.
            var childKBs = this.knowledgeService.GetPermitedChildKBs(id, PermissionItemKeys.Instance().KB_View(), UserContext.CurrentUser.UserId);
            kbs.AddRange(childKBs);
            var result = kbs.Select(n =>
            {
                // Ids are sent as strings, and every node is marked isParent whether or not it has
                // children.
                var vm = new OrganizationZTreeVM { id = n.Id.ToString(), pId = n.ParentId.ToString(), isParent = true, name = n.Name };
                // Only top-level bases (Depth 0) start expanded.
                if (n.Depth == 0)
                    vm.open = true;
                return vm;
            }).OrderBy(n => n.name).ToList();
            return Json(result, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// A kbId of 0 means the current user's own base. Without a keyword, items are listed
        /// newest-modified first. With one, the searcher is limited to this base, newest-created
        /// first, taking up to 10000 results on page 1.
        /// </summary>
        [HttpGet]
        public PartialViewResult _GetMyKnowledges(MediaType mediaType, string keyword, long kbId = 0)
        {
            IEnumerable<Knowledge> knowledges = null;
            var user = UserContext.CurrentUser;
            if (kbId == 0)
                kbId = this.knowledgeService.GetUserKB(user.UserId).Id;
            var kb = this.knowledgeService.GetKB(kbId);
            // If the user cannot view the base, the partial view gets a null model and no keyword
            // or media type in ViewData.
            if (!Authorizer.Instance().KB_View(kb))
                return this.PartialView(knowledges);
            if (String.IsNullOrEmpty(keyword))
            {
                knowledges = this.knowledgeService.GetKnowledgeList(kbId, mediaType, Brivivel.Search.OrderBy.DateModified_Desc);
            }
            else
            {
                knowledges = this.knowledgeSearcher.Search(kbId, false, null, mediaType, KnowledgeSearchRange.KB, Brivivel.Search.OrderBy.DateCreated_Desc, 10000, 1, keyword);
            }
            // The model handed to the view is the attachments looked up by the found knowledge
            // ids, not the knowledge items themselves.
            var attachments = attachmentService.Gets(knowledges.Select(n => n.Id));
            ViewData["keyword"] = keyword;
            ViewData["mediaType"] = mediaType;
            return PartialView(attachments);
        }

        /// <summary>
        /// Builds a drill-down selector under base id. Depending on permissionItemKey, it keeps the
        /// descendants the user may upload attachments to or create wikis in. Any other key leaves
        /// the list empty. Ancestors and the base itself go to ViewData.
        /// </summary>
        public PartialViewResult _KBSelector(long id, string permissionItemKey)
        {
            var childKBs = new List<KnowledgeBase>();
            var descendantKBs = this.knowledgeService.GetChildKBs(id, true);
            foreach (var item in descendantKBs)
            {
                if (permissionItemKey == PermissionItemKeys.Instance().Attachment_Upload())
                {
                    if (Authorizer.Instance().Attachment_Upload(item))
                    {
                        childKBs.Add(item);
                    }
                }
                else if (permissionItemKey == PermissionItemKeys.Instance().Wiki_Create())
                {
                    if (Authorizer.Instance().Wiki_Create(item))
                    {
                        childKBs.Add(item);
                    }
                }
            }
            ViewData["ancestorKBs"] = this.knowledgeService.GetAncestorKBs(id);
            ViewData["kb"] = this.knowledgeService.GetKB(id);
            ViewData["permissionItemKey"] = permissionItemKey;
            return this.PartialView(childKBs);
        }

        /// <summary>
        /// JSON form of the selector, for walking down one level per request. Children come already
        /// filtered by permissionItemKey. Each entry carries a link back to this action for that
        /// child.
        /// </summary>
        public JsonResult _KBSelectorList(long id, string permissionItemKey)
        {
            long currentUserId = UserContext.CurrentUser.UserId;
            var childKBs = knowledgeService.GetPermitedChildKBs(id, permissionItemKey, UserContext.CurrentUser.UserId);
            IList<Dictionary<string, object>> kbs = new List<Dictionary<string, object>>();
            if (childKBs != null && childKBs.Count() > 0)
            {
                Dictionary<string, object> dic;
                foreach (var item in childKBs)
                {
                    dic = new Dictionary<string, object>();
                    dic.Add("id", item.Id);
                    dic.Add("parentId", item.ParentId);
                    // Trim(5) shortens the display name, while the untrimmed name is kept under
                    // title.
                    dic.Add("name", item.Name.Trim(5));
                    dic.Add("title", item.Name);
                    dic.Add("href", SiteUrls.Instance()._KBSelectorList(item.Id, permissionItemKey));
                    kbs.Add(dic);
                }
            }
            // Json.Encode turns the list into a string and Json() then serializes that string, so
            // the response is a JSON string literal the client must parse a second time.
            return Json(System.Web.Helpers.Json.Encode(kbs), JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// The open-base button is shown when sourceId is the current user, or a team the user
        /// leads or manages, or when the user is an administrator.
        /// </summary>
        [HttpGet]
        public ViewResult CreateKBCategory(long sourceId, string tenantTypeId)
        {
            long userId = UserContext.CurrentUser.UserId;
            bool isShowOpenKbBtn = (sourceId == userId || userService.IsTeamLeader(userId, sourceId) || userService.IsTeamManager(userId, sourceId) || Authorizer.Instance().IsAdministrator(userId));
            ViewData["isShowOpenKbBtn"] = isShowOpenKbBtn;
            ViewData["sourceId"] = sourceId;
            ViewData["tenantTypeId"] = tenantTypeId;
            return View();
        }

        /// <summary>
        /// Opens the built-in root base (Path "/", Depth 0) of a user or team if none exists yet.
        /// If the base already exists nothing changes and success is still returned. Lacking
        /// permission returns an error message instead.
        /// </summary>
        [HttpPost]
        public JsonResult CreateKB(long ownerId, string tenantTypeId)
        {
            long userId = UserContext.CurrentUser.UserId;
            //如果开启个人文库，判断是否当前用户的文库，且未开启
            if (tenantTypeId == TenantTypeIds.Instance().User())
            {
                var kb = knowledgeService.GetUserKB(ownerId);
                if (null == kb)
                {
                    // Only the owner or an administrator may open a personal base. The creator and
                    // modifier fields are set to the owner even when an administrator opens it.
                    if (userId == ownerId || Authorizer.Instance().IsAdministrator(userId))
                    {
                        kb = new KnowledgeBase()
                        {
                            Path = "/",
                            Depth = 0,
                            OwnerId = ownerId,
                            TenantTypeId = TenantTypeIds.Instance().User(),
                            Name = "我的文库",
                            Description = "我的文库",
                            InheritPermission = false,
                            IsBuiltIn = true,
                            UserCreated = ownerId,
                            UserModified = ownerId,
                            DateCreated = DateTime.UtcNow,
                            DateModified = DateTime.UtcNow
                        };
                        knowledgeService.CreateKB(kb);
                    }
                    else
                    {
                        return Json(new SystemMessageData(SystemMessageType.Error, "您没有权限开启文库"));
                    }
                }
            }
            else
            {
                // Any tenant type other than User is treated as a team, looked up by owner and
                // tenant type.
                var kb = knowledgeService.GetTeamKB(ownerId, tenantTypeId);
                if (null == kb)
                {
                    // Team managers, team leaders and administrators may open a team base, which
                    // is named after the tenant type's name.
                    if (userService.IsTeamManager(userId, ownerId) || userService.IsTeamLeader(userId, ownerId) || Authorizer.Instance().IsAdministrator(userId))
                    {
                        var tenantTypeName = tenantTypeService.GetTenantTypeName(tenantTypeId);
                        kb = new KnowledgeBase()
                        {
                            Path = "/",
                            Depth = 0,
                            OwnerId = ownerId,
                            Name = tenantTypeName + "文库",
                            TenantTypeId = tenantTypeId,
                            InheritPermission = false,
                            IsBuiltIn = true,
                            DateCreated = DateTime.UtcNow,
                            DateModified = DateTime.UtcNow,
                        };
                        // The id returned by CreateKB is needed for the permission grants, so
                        // creation must come before them.
                        var kbId = knowledgeService.CreateKB(kb);
                        // Team members get seven keys on the new base: view the base, view, upload
                        // and download attachments, and view, edit and create wikis.
                        var permissionItemKeys = new string[] { PermissionItemKeys.Instance().KB_View(),
                                                                PermissionItemKeys.Instance().Attachment_View(),PermissionItemKeys.Instance().Attachment_Upload(),PermissionItemKeys.Instance().Attachment_Download(),
                                                                PermissionItemKeys.Instance().Wiki_View(),PermissionItemKeys.Instance().Wiki_Edit(),PermissionItemKeys.Instance().Wiki_Create()};
                        foreach (var item in permissionItemKeys)
                        {
                            var permissionInRole = new PermissionInRole()
                            {
                                PermissionItemKey = item,
                                ReferenceId = kbId,
                                ReferenceTenantTypeId = TenantTypeIds.Instance().KnowledgeBase(),
                                RoleName = RoleNames.Instance().TeamMember()
                            };
                            permissionService.AddPermissionInRole(permissionInRole);
                        }


                        //  判断特殊权限。
                        ITeamService teamService = teamServices.FirstOrDefault(n => n.TenantTypeId == tenantTypeId); //  获取对应团队类型的服务
                        // The team service is picked by matching tenant type, then the team is
                        // loaded only to read its public flag.
                        var team = teamService.Get(ownerId);                                                            //根据团队类型及ID获取团队

                        // A public team also gives every registered user read access to its base.
                        if (team.IsPublic)
                        {                                                                             //如果是公开的团队
                            AddPublicRole(kbId);                                                      // 开启文库权限
                        }
                    }
                    else
                    {
                        return Json(new SystemMessageData(SystemMessageType.Error, "您没有权限开启文库"));
                    }
                }
            }
            return Json(new SystemMessageData(SystemMessageType.Success, "文库开启成功！"));
        }

        /// <summary>
        /// Grants the RegistedUser role four read-only keys on the base: view the base, view and
        /// download attachments, and view wikis. Upload, edit and create are not granted.
        /// </summary>
        private void AddPublicRole(long kbId)
        {
            //获得需要开的 文库分配权限  查看，下载附件，查看wiki
            var permissionItemKeys = new string[] { PermissionItemKeys.Instance().KB_View(), PermissionItemKeys.Instance().Attachment_View(), PermissionItemKeys.Instance().Attachment_Download(), PermissionItemKeys.Instance().Wiki_View(), };

            foreach (var item in permissionItemKeys)
            {
                //创建对应的权限
                var permissionInRole = new PermissionInRole()
                {
                    PermissionItemKey = item,
                    ReferenceId = kbId,
                    ReferenceTenantTypeId = TenantTypeIds.Instance().KnowledgeBase(),
                    RoleName = RoleNames.Instance().RegistedUser()
                };
                //分配特殊权限
                permissionService.AddPermissionInRole(permissionInRole);
            }
        }

        /// <summary>
        /// Only enabled templates are listed. kbId and showUpload pass through ViewData unchanged.
        /// </summary>
        public ActionResult _SelectKnowledgeTemplate(long KbId = 0, bool showUpload = true)
        {
            ViewData["kbId"] = KbId;
            ViewData["showUpload"] = showUpload;
            var kbs = this.knowledgeService.GetKnowledgeTemplates().Where(n => n.IsEnabled == true);
            return View(kbs);
        }

        /// <summary>
        /// Resolves which base to offer. A User tenant always means the current user's own base;
        /// otherwise selectedKBId takes precedence over ownerId plus tenantTypeId. If no base is
        /// found, the view gets a null model, and manageKB tells it whether the user may open one.
        /// Otherwise isHasPermited tells whether the user can add content to the base or one of its
        /// children.
        /// </summary>
        public ActionResult _SelectKB(string type = null, string tenantTypeId = null, long? ownerId = null, long? selectedKBId = null)
        {

            KnowledgeBase kb = null;
            long UserId = UserContext.CurrentUser.UserId;
            if (tenantTypeId == TenantTypeIds.Instance().User())
            {
                kb = knowledgeService.GetUserKB(UserId);
            }
            else if (selectedKBId != null)
            {
                kb = this.knowledgeService.GetKB(selectedKBId.Value);

            }
            else if (ownerId != null && !string.IsNullOrEmpty(tenantTypeId))
            {
                kb = this.knowledgeService.GetTeamKB(ownerId.Value, tenantTypeId);
            }
            if (null == kb)
            {
                //判断是否管理员、团队管理员等角色，未开启文库，进行开启文库操作
                bool manageKB = false;
                // For a User tenant, the owner is set to the current user, who may always open
                // their own base.
                if (tenantTypeId == TenantTypeIds.Instance().User())
                {
                    ownerId = UserId;
                    manageKB = true;
                }
                else if (ownerId != null && (userService.IsTeamLeader(UserId, ownerId.Value) || userService.IsTeamManager(UserId, ownerId.Value) || Authorizer.Instance().IsAdministrator(UserId)))
                {
                    manageKB = true;
                }
                ViewData["type"] = type;
                ViewData["tenantTypeId"] = tenantTypeId;
                ViewData["manageKB"] = manageKB;
                ViewData["ownerId"] = ownerId;
                return this.View(kb);
            }
            //判断用户对文库是否有权限
            bool isHasPermited = false;
            // The child list is loaded once and reused by whichever type branch runs.
            var descendantKBs = knowledgeService.GetChildKBs(kb.Id, false);
            // For wikis the user needs Wiki_Create on the base itself or on at least one child.
            if (type == TenantTypeIds.Instance().Wiki())
            {
                if (!Authorizer.Instance().Wiki_Create(kb))
                {
                    // The loop does not stop at the first match, but the result is the same since
                    // the flag is only ever set to true.
                    foreach (KnowledgeBase knowledgeBase in descendantKBs)
                    {
                        if (Authorizer.Instance().Wiki_Create(knowledgeBase))
                        {
                            isHasPermited = true;
                        }
                    }
                }
                else
                {
                    isHasPermited = true;
                }
            }
            else if (type == TenantTypeIds.Instance().Attachment())
            {
                // For attachments the same rule applies with Attachment_Upload.
                if (!Authorizer.Instance().Attachment_Upload(kb))
                {
                    foreach (KnowledgeBase knowledgeBase in descendantKBs)
                    {
                        if (Authorizer.Instance().Attachment_Upload(knowledgeBase))
                        {
                            isHasPermited = true;
                        }
                    }
                }
                else
                {
                    isHasPermited = true;
                }
            }
            else
            {
                // For any other type, the base itself is checked only for Attachment_Upload, while
                // a child counts if it allows either upload or wiki creation.
                if (!Authorizer.Instance().Attachment_Upload(kb))
                {
                    foreach (KnowledgeBase knowledgeBase in descendantKBs)
                    {
                        if (Authorizer.Instance().Attachment_Upload(knowledgeBase) || Authorizer.Instance().Wiki_Create(knowledgeBase))
                        {
                            isHasPermited = true;
                        }
                    }
                }
                else
                {
                    isHasPermited = true;
                }
            }
            ViewData["isHasPermited"] = isHasPermited;
            ViewData["type"] = type;
            ViewData["ownerId"] = ownerId;
            ViewData["tenantTypeId"] = tenantTypeId;
            ViewData["selectedKBId"] = selectedKBId;
            return View(kb);
        }
    }
}
