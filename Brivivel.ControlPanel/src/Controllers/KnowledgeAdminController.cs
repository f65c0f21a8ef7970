/*
 * Serves the control-panel pages and JSON endpoints for the knowledge area: the category tree,
 * knowledge search, knowledge templates, and the permission grants attached to the company
 * knowledge base. Every action gets its data through the service properties, which nothing in this
 * class assigns, so they must be populated before any action runs. The category tree always starts
 * from the company knowledge base returned by GetCompanyKB, and new categories copy their
 * placement fields from their parent. KnowledgePermission groups role grants and owner grants on
 * the company knowledge base into dictionaries for its view. The Permission POST rebuilds both
 * grant lists from form fields named after each role name or owner id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using Brivivel.Core;
using Brivivel.Core.Components.Attachments;
using Brivivel.Core.Components.KnowledgeManagement;
using Brivivel.Core.Components.KnowledgeManagement.Models;
using Brivivel.Core.Components.KnowledgeManagement.Search;
using Brivivel.Core.Components.Organizations;
using Brivivel.Core.Components.Permissions;
using Brivivel.Core.Components.Permissions.Models;
using Brivivel.Core.Components.Users;
using Brivivel.Core.TenantTypes;
using Brivivel.Core.ViewModels;
using Brivivel.Database.Paging;
using Brivivel.Exceptions;
using Brivivel.Mvc;
using Brivivel.Mvc.Page;
using Brivivel.Search;

namespace Brivivel.ControlPanel.Controllers
{
    [AdminAuthorize]
    [PageTitle("知识管理")]
    public class KnowledgeAdminController : Controller
    {
        /// <summary>
        /// Settable service dependencies shared by all actions; no constructor or action in this
        /// class sets them, so a null here fails at the first call that uses it.
        /// </summary>
        public KnowledgeService knowledgeService { get; set; }

        public PermissionService permissionService { get; set; }

        public OrganizationService organizationService { get; set; }

        public UserService userService { get; set; }

        public KnowledgeSearcher knowledgeSearcher { get; set; }

        #region 知识管理

        /// <summary>
        /// 知识分类
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        public ActionResult KnowledgeBase()
        {
            return View();
        }

        /// <summary>
        /// 知识分类查询
        /// </summary>
        /// <returns></returns>
        public JsonResult _KnowledgeBase(long kbId = 0L)
        {
            // Loads one level of the tree per request; with kbId 0 it returns the company root
            // plus its direct children, otherwise only the children of kbId.
            var list = new List<KnowledgeBase>();
            // On the first load the root itself is added, and kbId is switched to the root's Id so
            // its children follow it in the same list.
            if (kbId == 0L)
            {
                var companyKB = this.knowledgeService.GetCompanyKB();
                list.Add(companyKB);

                kbId = companyKB.Id;
            }

            list.AddRange(this.knowledgeService.GetChildKBs(kbId));

            // Every node is marked isParent so the tree shows an expander even on categories with
            // no children; the children are fetched later by calling this action again with that
            // node's id.
            var result = list.Select(n =>
            {
                var vm = new OrganizationZTreeVM
                {
                    id = n.Id.ToString(),
                    pId = n.ParentId.ToString(),
                    isParent = true,
                    name = n.Name
                };

                // Only depth-0 nodes, the root, are sent opened, so the first level below the root
                // shows without a click.
                if (n.Depth == 0)
                {
                    vm.open = true;
                }

                return vm;
            });
            // AllowGet is required because this JSON is served to GET requests, which MVC
            // otherwise rejects for JsonResult.
            return Json(result, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// 知识搜索
        /// </summary>
        /// <returns></returns>
        public ActionResult _KnowledgeSearch(string keyword, long kbId = 0L, MediaType mediaType = MediaType.All,
            int pageSize = 20, int pageIndex = 1)
        {
            PagingDataSet<Knowledge> result = null;

            // kbId 0 means search under the company knowledge base.
            if (kbId == 0L)
            {
                kbId = this.knowledgeService.GetCompanyKB().Id;
            }

            // With a keyword, the default OrderBy value is passed and the keyword goes as the last
            // argument; with no keyword, results are listed by last modify time.
            if (!keyword.IsNullOrEmpty())
            {
                result = this.knowledgeSearcher.Search(kbId, false, null, mediaType, default(KnowledgeSearchRange), default(OrderBy), pageSize, pageIndex,
                    keyword);
            }
            else
            {
                result = this.knowledgeSearcher.Search(kbId, false, null, mediaType, default(KnowledgeSearchRange), OrderBy.LastModifyTime,
                    pageSize, pageIndex);
            }

            // The keyword and media type are put back into ViewData so the partial view can read
            // the current filter values.
            ViewData["keyword"] = keyword;
            ViewData["mediaType"] = mediaType;

            return PartialView(result);
        }

        /// <summary>
        /// 编辑分类 
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        public ActionResult _EditKB(long kbId = 0L, long parentId = 0L)
        {
            KnowledgeBaseVM vm = null;
            // kbId above 0 edits an existing category; otherwise a blank model carrying only
            // ParentId is returned, and the POST uses that ParentId to locate the parent.
            if (kbId > 0L)
            {
                vm = this.knowledgeService.GetKB(kbId).AsViewModel();
            }
            else
            {
                vm = new KnowledgeBaseVM { ParentId = parentId };
            }
            return View(vm);
        }

        /// <summary>
        /// 编辑分类
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public JsonResult _EditKB(KnowledgeBaseVM vm)
        {
            KnowledgeBase kb = null;

            // An update copies only Name, Logo and Description; ParentId, Path, Depth and
            // permission inheritance keep their stored values.
            if (vm.Id > 0L)
            {
                kb = this.knowledgeService.GetKB(vm.Id);

                kb.Name = vm.Name;
                kb.Logo = vm.Logo;
                kb.Description = vm.Description;

                kb.UserModified = UserContext.CurrentUser.UserId;
                kb.DateModified = DateTime.UtcNow;

                this.knowledgeService.UpdateKB(kb);

                return Json(new SystemMessageData(SystemMessageType.Success, "编辑分类成功！"));
            }

            // A new category takes its owner and tenant type from the parent and sits one level
            // deeper; for example, a parent with Id 7, Depth 1 and Path "3/" gives a child with
            // Depth 2 and Path "3/7/".
            var parentKB = this.knowledgeService.GetKB(vm.ParentId);
            kb = new KnowledgeBase
            {
                ParentId = parentKB.Id,
                OwnerId = parentKB.OwnerId,
                Depth = parentKB.Depth + 1,
                Path = parentKB.Path + parentKB.Id + "/",
                TenantTypeId = parentKB.TenantTypeId,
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

            this.knowledgeService.CreateKB(kb);

            return Json(new SystemMessageData(SystemMessageType.Success, "新建分类成功！"));
        }

        /// <summary>
        /// 删除分类
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public JsonResult _DeleteKB(long kbId)
        {
            var kb = this.knowledgeService.GetKB(kbId);

            // Built-in categories are refused before the service is called.
            if (kb.IsBuiltIn)
            {
                return Json(new SystemMessageData(SystemMessageType.Error, "系统内置知识分类，不允许删除！"));
            }

            // A failure raised by DeleteKB as ExceptionFacade becomes an error message in the JSON
            // reply; any other exception type is not caught here.
            try
            {
                this.knowledgeService.DeleteKB(kbId);
            }
            catch (ExceptionFacade ex)
            {
                return Json(new SystemMessageData(SystemMessageType.Error, ex.Message));
            }

            return Json(new SystemMessageData(SystemMessageType.Success, "删除分类成功！"));
        }

        /// <summary>
        /// 管理分类权限
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        public ActionResult _EditKBPermission(long kbId)
        {
            return View();
        }

        #endregion

        #region 知识模板

        /// <summary>
        /// 模板列表
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        public ActionResult KnowledgeTemplate()
        {
            var list = this.knowledgeService.GetKnowledgeTemplates();
            return View(list);
        }

        /// <summary>
        /// 编辑模板
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        public ActionResult EditKnowledgeTemplate(long knowledgeTemplateId = 0L)
        {
            // A new template starts enabled; for an existing one, every field, IsEnabled included,
            // is overwritten from the stored template.
            var vm = new KnowledgeTemplateVM();
            vm.IsEnabled = true;
            if (knowledgeTemplateId > 0L)
            {
                var knowledgeTemplate = this.knowledgeService.GetKnowledgeTemplate(knowledgeTemplateId);

                vm.Id = knowledgeTemplate.Id;
                vm.Name = knowledgeTemplate.Name;
                vm.Body = knowledgeTemplate.Body;
                vm.Description = knowledgeTemplate.Description;
                vm.Logo = knowledgeTemplate.Logo;
                vm.IsEnabled = knowledgeTemplate.IsEnabled;
            }
            return View(vm);
        }

        /// <summary>
        /// 编辑模板
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public JsonResult EditKnowledgeTemplate(KnowledgeTemplateVM vm)
        {
            // The same model object serves both paths: a fresh one for creation, or the stored one
            // when vm.Id is above 0, and the fields from the form are copied onto it either way.
            var model = new KnowledgeTemplate();
            if (vm.Id > 0L)
            {
                model = this.knowledgeService.GetKnowledgeTemplate(vm.Id);
            }

            model.Name = vm.Name;
            model.Body = vm.Body;
            model.Description = vm.Description;
            model.Logo = vm.Logo;
            model.IsEnabled = vm.IsEnabled;

            model.UserModified = UserContext.CurrentUser.UserId;
            model.DateModified = DateTime.UtcNow;

            if (vm.Id > 0L)
            {
                this.knowledgeService.UpdateKnowledgeTemplate(model);

                return Json(new SystemMessageData(SystemMessageType.Success, "编辑成功"));
            }

            // Creation stamps are set only on this path, so editing never changes DateCreated or
            // UserCreated.
            model.DateCreated = DateTime.UtcNow;

            model.UserCreated = UserContext.CurrentUser.UserId;

            this.knowledgeService.CreateKnowledgeTemplate(model);

            return Json(new SystemMessageData(SystemMessageType.Success, "创建成功"));
        }

        /// <summary>
        /// 删除模板
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public JsonResult _DeleteKnowledgeTemplate(long knowledgeTemplateId)
        {
            this.knowledgeService.DeleteKnowledgeTemplate(knowledgeTemplateId);

            return Json(new SystemMessageData(SystemMessageType.Success, "删除成功"));
        }

        /// <summary>
        /// 设置模板状态
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public JsonResult _SetKnowledgeTempleStatus(long knowledgeTemplateId, bool isEnable)
        {
            // The stored status is set to the value of isEnable, so one endpoint both enables and
            // disables.
            this.knowledgeService.SetKnowledgeTemplateStatus(knowledgeTemplateId, isEnable);

            return Json(new SystemMessageData(SystemMessageType.Success, "操作成功"));
        }

        #endregion

        #region 个人知识

        /// <summary>
        /// 个人知识
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        public ActionResult UserKnowledge()
        {
            return View();
        }

        #endregion

        #region 小组知识

        /// <summary>
        /// 小组知识
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        public ActionResult TeamKnowledge()
        {
            return View();
        }

        #endregion

        #region 知识权限

        /// <summary>
        /// 知识权限设置
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        public ActionResult KnowledgePermission()
        {
            // Groups permission items by Category, and permissionCategories records each category
            // once, in the order it first appears, giving the view a fixed order to walk the
            // dictionary in.
            var permissionItems = this.permissionService.GetPermissionItems();
            var permissionCategories = new List<string>();
            var permissionItemDic = new Dictionary<string, List<PermissionItem>>();

            foreach (var item in permissionItems)
            {
                List<PermissionItem> items = null;

                // Because TryGetValue is checked first, the TryAdd below only runs for a category
                // not yet in the dictionary.
                if (permissionItemDic.TryGetValue(item.Category, out items))
                {
                    items.Add(item);
                    continue;
                }

                items = new List<PermissionItem> {item};
                permissionItemDic.TryAdd(item.Category, items);

                permissionCategories.Add(item.Category);
            }

            ViewData["permissionItems"] = permissionItems;
            ViewData["permissionItemDic"] = permissionItemDic;
            ViewData["permissionCategories"] = permissionCategories;

            //全局权限分配情况
            var desKB = this.knowledgeService.GetCompanyKB();
            // Role grants on the company knowledge base are grouped by role name, each mapped to
            // its list of permission item keys.
            var permissions = this.permissionService.GetPermissionInRoles(null, desKB.Id, TenantTypeIds.Instance().KnowledgeBase());
            var dic = new Dictionary<string, List<string>>();
            foreach (var permission in permissions)
            {
                List<string> keyList = null;

                if (dic.TryGetValue(permission.RoleName, out keyList))
                {
                    keyList.Add(permission.PermissionItemKey);
                    continue;
                }

                keyList = new List<string> {permission.PermissionItemKey};
                dic.TryAdd(permission.RoleName, keyList);
            }

            var roleDic = new Dictionary<string, string>();
            // Iterating over a ToList copy of the keys lets entries be removed from dic inside the
            // loop, which is not allowed while enumerating the dictionary itself.
            foreach (var roleName in dic.Keys.ToList())
            {
                var role = this.permissionService.GetRole(roleName);

                // Role names that GetRole cannot resolve are dropped from dic, so every role left
                // in the view has a display name in roleDic.
                if (role != null)
                {
                    roleDic.TryAdd(roleName, role.DisplayName);
                }
                else
                {
                    dic.Remove(roleName);
                }
            }
              
            ViewData["permissionInRoleDic"] = dic;
            ViewData["roleDic"] = roleDic;

            //个人权限分配情况
            var permissionInOwners = this.permissionService.GetPermissionInOwners(null, desKB.Id, TenantTypeIds.Instance().KnowledgeBase());
            // Owner grants are split into two groups: owners whose tenant type is User are grouped
            // here by user id, and all other owner types are grouped in the next block.
            var permissionInOwnerDic = new Dictionary<long, List<string>>();
            foreach (var permission in permissionInOwners.Where(n => n.OwnerTenantTypeId == TenantTypeIds.Instance().User()))
            {
                List<string> permissions1 = null;

                if (permissionInOwnerDic.TryGetValue(permission.OwnerId, out permissions1))
                {
                    permissions1.Add(permission.PermissionItemKey);
                    continue;
                }

                permissions1 = new List<string> { permission.PermissionItemKey };
                permissionInOwnerDic.TryAdd(permission.OwnerId, permissions1);
            }
            // User names are fetched in one call for all collected user ids and mapped from UserId
            // to TrueName for display.
            var users = userService.GetUsers(permissionInOwnerDic.Keys);
            var userDic = users.ToDictionary(n => n.UserId, n => n.TrueName);

            ViewData["permissionInUserDic"] = permissionInOwnerDic;
            ViewData["userDic"] = userDic;

            //小组权限分配情况
            var teamDic = new Dictionary<long, KeyValuePair<string, string>>();
            var permissionInTeamDic = new Dictionary<long, List<string>>();
            // Non-user owners are grouped the same way, and their ids share one dictionary
            // regardless of tenant type.
            foreach (var permission in permissionInOwners.Where(n => n.OwnerTenantTypeId != TenantTypeIds.Instance().User()))
            {
                List<string> permissions2 = null;

                if (permissionInTeamDic.TryGetValue(permission.OwnerId, out permissions2))
                {
                    permissions2.Add(permission.PermissionItemKey);
                    continue;
                }

                permissions2 = new List<string> { permission.PermissionItemKey };
                permissionInTeamDic.TryAdd(permission.OwnerId, permissions2);

                // A name is looked up only for Organization owners, and only on that owner's first
                // grant, because later grants take the continue branch; other non-user owner types
                // get permissions but no teamDic entry.
                if (permission.OwnerTenantTypeId == TenantTypeIds.Instance().Organization())
                {
                    var team = this.organizationService.Get(permission.OwnerId);
                    teamDic.TryAdd(permission.OwnerId, new KeyValuePair<string, string>(team.Name, permission.OwnerTenantTypeId));
                }
            }

            ViewData["teamDic"] = teamDic;
            ViewData["permissionInTeamDic"] = permissionInTeamDic;

            //角色下来列表
            var roles = this.permissionService.GetRoles();
            // The Administrator role is left out of the dropdown; the query runs when the view
            // enumerates it.
            var selectListItems =
                roles.Where(n => n.RoleName != RoleNames.Instance().Administrator())
                    .Select(n => new SelectListItem {Text = n.DisplayName, Value = n.RoleName});
            ViewData["selectListItems"] = selectListItems;

            return View();
        }

        /// <summary>
        /// 更新用户、小组权限列表
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public JsonResult Permission(IEnumerable<string> roleNames, IEnumerable<long> ownerIds)
        {
            // All grants are written against the company knowledge base with the KnowledgeBase
            // tenant type, the same target KnowledgePermission reads from.
            var desKB = this.knowledgeService.GetCompanyKB();

            var roleList = new List<PermissionInRole>();
            if (roleNames != null)
            {
                // For each posted role name, the form field "permissionItemKey_" plus that name
                // holds the selected keys; a role with no such field adds nothing, and a null
                // roleNames leaves the list empty.
                foreach (var roleName in roleNames)
                {
                    var permissionItemKeys = Request.Form.Gets<string>("permissionItemKey_" + roleName);
                    if (permissionItemKeys != null)
                    {
                        foreach (var permissionItemKey in permissionItemKeys)
                        {
                            var inRoles = new PermissionInRole
                            {
                                RoleName = roleName,
                                PermissionItemKey = permissionItemKey
                            };
                            roleList.Add(inRoles);
                        }
                    }
                }
            }
            // The full role list is handed over in one call, an empty list included, before owner
            // grants are handled.
            this.permissionService.UpdatePermissionInRole(desKB.Id, TenantTypeIds.Instance().KnowledgeBase(), roleList);

            var ownerList = new List<PermissionInOwner>();
            if (ownerIds != null)
            {
                foreach (var ownerId in ownerIds)
                {
                    // Each owner's tenant type comes from the field "tenantTypeId_" plus its id
                    // and is copied onto each of that owner's grants, so users and organizations
                    // are told apart by this value.
                    var retantTypeId = Request.Form.Get("tenantTypeId_" + ownerId);
                    var permissionItemKeys = Request.Form.Gets<string>("permissionItemKey_" + ownerId);
                    if (permissionItemKeys != null)
                    {
                        foreach (var permissionItemKey in permissionItemKeys)
                        {
                            var ownerInRoles = new PermissionInOwner
                            {
                                OwnerId = ownerId,
                                OwnerTenantTypeId = retantTypeId,
                                PermissionItemKey = permissionItemKey
                            };
                            ownerList.Add(ownerInRoles);
                        }
                    }
                }
            }
            // The collected owner grants are passed in a single call, again possibly as an empty
            // list when no owner ids or keys were posted.
            this.permissionService.UpdatePermissionInOwner(desKB.Id, TenantTypeIds.Instance().KnowledgeBase(), ownerList);

            return Json(new SystemMessageData(SystemMessageType.Success, "知识权限设置成功"));
        }


        #endregion
    }
}
