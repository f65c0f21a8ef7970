/*
 * Manages knowledge categories (a tree of KnowledgeBase records that carry Path and Depth), the
 * link rows (KnowledgeInBase) that place wiki pages and attachments into a category, category
 * managers and experts, templates and report counts. Each create, update, delete or move writes
 * through a repository, then copies or removes permission grants through PermissionService, then
 * raises an EventBus "after" event for the record it touched. Grants flow downward: a new category
 * below a parent copies the parent's role and owner grants, and a newly placed item copies its
 * category's grants, except for personal (User tenant type) categories. Per-tenant-type providers,
 * looked up through a dictionary built on first use, supply category URLs and leader checks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brivivel.Core.Components.Attachments;
using Brivivel.Core.Components.KnowledgeManagement.Models;
using Brivivel.Core.Components.KnowledgeManagement.Repositories;
using Brivivel.Core.Components.Organizations;
using Brivivel.Core.Components.Permissions;
using Brivivel.Core.Components.Permissions.Models;
using Brivivel.Core.Components.Tags;
using Brivivel.Core.Components.Users;
using Brivivel.Core.Components.Wikies;
using Brivivel.Core.Data;
using Brivivel.Core.Security.Authorize;
using Brivivel.Core.TenantTypes;
using Brivivel.Events;
using Brivivel.Exceptions;
using Brivivel.Search;

namespace Brivivel.Core.Components.KnowledgeManagement
{
    /// <summary>
    /// Every collaborator is a public settable property that is not checked for null here, so each
    /// one must be assigned before any method that uses it is called.
    /// </summary>
    public class KnowledgeService : IDeleteDataService
    {
        #region Fields

        /// <summary>
        /// Built from providers on the first GetProvider call and keyed by each provider's
        /// TenantTypeId. ToDictionary throws if two providers share a tenant type id, and changes
        /// to providers after that first call are not seen.
        /// </summary>
        private Dictionary<string, IKnowledgeBaseProvider> providerDic;

        #endregion

        #region Properties

        public IKnowledgeBaseRepository knowledgeBaseRepository { get; set; }

        public IKnowledgeInBaseRepository knowledgeInBaseRepository { get; set; }

        public IKnowledgeBaseMemberRepository knowledgeBaseMemberRepository { get; set; }

        public IKnowledgeTemplateRepository knowledgeTemplateRepository { get; set; }

        public OrganizationService organizationService { get; set; }

        public TagService tagService { get; set; }

        public UserService userService { get; set; }

        public PermissionService permissionService { get; set; }

        public WikiService wikiService { get; set; }

        public AttachmentService attachmentService { get; set; }

        /// <summary>
        /// Read only once, when GetProvider first fills providerDic.
        /// </summary>
        public IEnumerable<IKnowledgeBaseProvider> providers { get; set; }

        #endregion

        #region Methods

        #region Knowledge

        /// <summary>
        /// Looks only at links placed directly in kbId, not in its descendants. Wiki links and
        /// attachment links are fetched separately, each loaded through its own service and
        /// converted to Knowledge, then the merged list is filtered by media type and sorted.
        /// </summary>
        public IEnumerable<Knowledge> GetKnowledgeList(long kbId, MediaType mediaType = MediaType.All,
            OrderBy orderBy = OrderBy.ByDateModifiedDesc)
        {
            var list = new List<Knowledge>();

            //取知识分类下的百科
            var knowledgeIds = knowledgeInBaseRepository.GetByKBId(kbId, TenantTypeIds.Instance().Wiki())
                .Select(n => n.KnowledgeId);
            // Skips the wiki service call when the category holds no wiki links.
            if (knowledgeIds != null && knowledgeIds.Any())
            {
                var wikies = wikiService.Gets(knowledgeIds);
                foreach (var wiki in wikies)
                {
                    // Uses the conversion from the wiki type to Knowledge; the hit count shown
                    // comes from the wiki itself, not from the link row's HitCount.
                    Knowledge knowledge = wiki;
                    knowledge.KnowledgeHitCount = wiki.HitCount;
                    list.Add(knowledge);
                }
            }
            //取知识分类下的附件
            knowledgeIds = knowledgeInBaseRepository.GetByKBId(kbId, TenantTypeIds.Instance().Attachment())
                .Select(n => n.KnowledgeId);
            // Same pattern as the wiki branch, for attachment links.
            if (knowledgeIds != null && knowledgeIds.Any())
            {
                var attchments = attachmentService.Gets(knowledgeIds);
                foreach (var attachment in attchments)
                {
                    Knowledge knowledge = attachment;
                    knowledge.KnowledgeHitCount = attachment.HitCount;
                    list.Add(knowledge);
                }
            }

            // All and Other leave the list unfiltered. Wiki and Image match exactly, Document
            // groups Text, PDF and Office, and Multimedia groups Audio and Video. For example,
            // with items of type Text, Image and PDF, Document keeps the Text and PDF items.
            if (mediaType != MediaType.All && mediaType != MediaType.Other)
            {
                if (mediaType == MediaType.Wiki)
                {
                    list = list.Where(n => n.MediaType == mediaType).ToList();
                }
                else if (mediaType == MediaType.Document)
                {
                    list = list.Where(n => n.MediaType == MediaType.Text || n.MediaType == MediaType.PDF ||
                                           n.MediaType == MediaType.Office)
                        .ToList();
                } else if (mediaType == MediaType.Image)
                {
                    list = list.Where(n => n.MediaType == mediaType).ToList();
                } else if (mediaType == MediaType.Multimedia)
                {
                    list = list.Where(n => n.MediaType == MediaType.Audio || n.MediaType == MediaType.Video).ToList();
                }
            }

            // Any value not listed falls back to newest modified first. ByName uses the default
            // string comparer, which is culture-sensitive.
            switch (orderBy)
            {
                case OrderBy.ByDateModifiedDesc:
                    list = list.OrderByDescending(n => n.DateModified).ToList();
                    break;
                case OrderBy.ByHitCountDesc:
                    list = list.OrderByDescending(n => n.KnowledgeHitCount).ToList();
                    break;
                case OrderBy.ByName:
                    list = list.OrderBy(n => n.Name).ToList();
                    break;
                default:
                    list = list.OrderByDescending(n => n.DateModified).ToList();
                    break;
            }
            return list;
        }

        #endregion

        #region KnowledgeBase

        /// <summary>
        /// Every new category starts out inheriting. InitKBPermisssion copies the parent's grants
        /// onto kb.Id, so it runs after the insert. The id is returned from the repository's object
        /// result through Convert.ToInt64.
        /// </summary>
        public long CreateKB(KnowledgeBase kb)
        {
            kb.InheritPermission = true;
            object kbId = knowledgeBaseRepository.Insert(kb);
            InitKBPermisssion(kb);
            EventBus<KnowledgeBase>.Instance().OnAfter(kb, new CommonEventArgs(EventOperationType.Instance().Create()));
            return Convert.ToInt64(kbId);
        }

        public void UpdateKB(KnowledgeBase kb)
        {
            knowledgeBaseRepository.Update(kb);
            EventBus<KnowledgeBase>.Instance().OnAfter(kb, new CommonEventArgs(EventOperationType.Instance().Update()));
        }

        /// <summary>
        /// Loads the category and hands it to the overload below.
        /// </summary>
        public void DeleteKB(long kbId, bool force = false)
        {
            DeleteKB(GetKB(kbId), force);
        }

        /// <summary>
        /// Without force, the category must have no links and no direct children, or
        /// ExceptionFacade is thrown. With force, every descendant (includeDescendant is true) has
        /// its links removed and is deleted with a delete event, and then this category's own links
        /// are removed. The category row is deleted last, and its grants are removed and its event
        /// raised only when the repository reports at least one deleted row.
        /// </summary>
        public void DeleteKB(KnowledgeBase kb, bool force = false)
        {
            if (force)
            {
                var childKBs = GetChildKBs(kb.Id, true);
                foreach (var childKB in childKBs)
                {
                    //a.删除知识分类下的知识
                    //b.根据知识类型(百科，附件)，删除对应的权限
                    DeleteKnowledgesInKB(childKB.Id);

                    // A delete event is raised only if the repository reports that a row was
                    // removed.
                    if (knowledgeBaseRepository.Delete(childKB) > 0)
                        EventBus<KnowledgeBase>.Instance().OnAfter(childKB,
                            new CommonEventArgs(EventOperationType.Instance().Delete()));
                }
                //a.删除知识分类下的知识
                //b.根据知识类型(百科，附件)，删除对应的权限
                DeleteKnowledgesInKB(kb.Id);
            }
            else
            {
                // Checks both links and direct child categories; either one being present blocks a
                // non-forced delete.
                if (GetKnowledgeInBaseByKBId(kb.Id).Count() > 0 || GetChildKBs(kb.Id).Count() > 0)
                    throw new ExceptionFacade("不能删除非空的知识分类！");
            }


            if (knowledgeBaseRepository.Delete(kb) > 0)
            {
                RemoveKBPermission(kb);

                EventBus<KnowledgeBase>.Instance().OnAfter(kb,
                    new CommonEventArgs(EventOperationType.Instance().Delete()));
            }
        }

        /// <summary>
        /// Checks run in this order: moving onto itself, already being under the target, moving
        /// into its own subtree (kb appears among the target's ancestors), and a name clash among
        /// the target's direct children. Each failure throws before anything is written.
        /// </summary>
        public void MoveKB(long kbId, long targetKbId)
        {
            if (kbId == targetKbId)
                throw new Exception("目标知识分类就是当前分类！");

            var kb = GetKB(kbId);
            if (kb.ParentId == targetKbId)
                throw new Exception("该知识分类已经属于目标分类！");

            // If kb is an ancestor of the target, the target lies inside kb's subtree, and the
            // move would create a cycle.
            var ancestorKBs = GetAncestorKBs(targetKbId);
            if (ancestorKBs.Where(n => n.Id == kb.Id).Count() > 0)
                throw new Exception("无法把父级分类移动到子级！");

            var childKBs = GetChildKBs(targetKbId);
            if (childKBs.Where(n => n.Name == kb.Name).Count() > 0)
                throw new Exception("目标分类中已经存在相同名称的分类！");

            // Descendants are read before kb changes because their new Depth and Path are computed
            // from kb's old values.
            var targetKB = GetKB(targetKbId);
            var children = GetChildKBs(kbId, true);

            // The old depth and path are kept because the loop below rebases each descendant
            // against them.
            var kbDepth = kb.Depth;
            var kbPath = kb.Path;

            UpdateKB(kb);
            // Takes parent, depth, path, owner and tenant type from the target. For example, a
            // target with Id 7, Depth 1 and Path "0/3/" gives kb Depth 2 and Path "0/3/7/".
            kb.ParentId = targetKbId;
            kb.Depth = targetKB.Depth + 1;
            kb.Path = targetKB.Path + targetKbId + "/";
            kb.OwnerId = targetKB.OwnerId;
            kb.TenantTypeId = targetKB.TenantTypeId;
            UpdateKB(kb);
            // Raises update events for the items in the moved category so subscribers see their
            // new location.
            var knowledgeInBables = GetKnowledgeInBaseByKBId(kb.Id);
            foreach (var kib in knowledgeInBables)
            {
                EventBus<KnowledgeInBase>.Instance().OnAfter(kib,
                    new CommonEventArgs(EventOperationType.Instance().Update()));
            }

            foreach (var child in children)
            {
                // Rebases each descendant by swapping kb's old path prefix for kb's new path and
                // shifting depth by the same amount. Example: kb moves from Depth 3, Path "0/1/2/"
                // to Depth 2, Path "0/3/7/", and child Depth 5, Path "0/1/2/9/11/" becomes Depth
                // 4, Path "0/3/7/9/11/". Replace removes every occurrence of the old path string.
                child.Depth = kb.Depth + child.Depth - kbDepth;
                child.Path = kb.Path + child.Path.Replace(kbPath, "");
                child.OwnerId = targetKB.OwnerId;
                child.TenantTypeId = targetKB.TenantTypeId;
                UpdateKB(child);
                knowledgeInBables = GetKnowledgeInBaseByKBId(child.Id);
                foreach (var kib in knowledgeInBables)
                {
                    EventBus<KnowledgeInBase>.Instance().OnAfter(kib,
                        new CommonEventArgs(EventOperationType.Instance().Update()));
                }
            }

            // The target's role and owner grants are read with a null first argument and applied
            // to kb.Id through the Update calls on PermissionService.
            if (kb.InheritPermission)
            {
                //给移动后的知识分类赋予新角色的权限
                var roles = permissionService.GetPermissionInRoles(null, targetKbId,
                    TenantTypeIds.Instance().KnowledgeBase());
                permissionService.UpdatePermissionInRole(kb.Id, TenantTypeIds.Instance().KnowledgeBase(), roles);

                //给移动后的知识分类赋予新成员的权限
                var owners = permissionService.GetPermissionInOwners(null, targetKbId,
                    TenantTypeIds.Instance().KnowledgeBase());
                permissionService.UpdatePermissionInOwner(kb.Id, TenantTypeIds.Instance().KnowledgeBase(), owners);
            }
        }

        public KnowledgeBase GetKB(long kbId)
        {
            return knowledgeBaseRepository.Get(kbId);
        }

        /// <summary>
        /// A personal category is found by the user id as owner together with the User tenant type.
        /// </summary>
        public KnowledgeBase GetUserKB(long userId)
        {
            return knowledgeBaseRepository.GetOwnerKB(userId, TenantTypeIds.Instance().User());
        }

        public IEnumerable<long> GetUserKBIds()
        {
            return knowledgeBaseRepository.GetUserKBIds();
        }

        public KnowledgeBase GetTeamKB(long teamId, string tenantTypeId)
        {
            return knowledgeBaseRepository.GetOwnerKB(teamId, tenantTypeId);
        }

        /// <summary>
        /// The company category is owned by the company organization's id under the Organization
        /// tenant type.
        /// </summary>
        public KnowledgeBase GetCompanyKB()
        {
            var company = organizationService.GetCompany();

            return knowledgeBaseRepository.GetOwnerKB(company.Id, TenantTypeIds.Instance().Organization());
        }

        public IEnumerable<KnowledgeBase> GetChildKBs(long kbId, bool includeDescendant = false)
        {
            return knowledgeBaseRepository.GetChildKBs(kbId, includeDescendant);
        }

        /// <summary>
        /// Looks only at direct children. The rules apply in order: personal categories are visible
        /// only to their creator or an administrator; managers of the owning team get every other
        /// child; KB_AddKnowledge passes if the user may upload attachments or create wikis there;
        /// any other key is checked as given. Each permission check also passes a callback that
        /// tests whether the user is a member of the owner team.
        /// </summary>
        public IEnumerable<KnowledgeBase> GetPermitedChildKBs(long kbId, string permissionItemKey, long userId)
        {
            var kbs = GetChildKBs(kbId);
            var permitedKbs = new List<KnowledgeBase>();
            var currentUser = userService.GetUser(userId);
            foreach (var childKB in kbs)
            {
                if (childKB.TenantTypeId == TenantTypeIds.Instance().User())
                {
                    if (childKB.UserCreated == currentUser.UserId || Authorizer.Instance().IsAdministrator(
                            currentUser.UserId))
                        permitedKbs.Add(childKB);
                }
                else if (userService.IsTeamManager(currentUser.UserId, childKB.OwnerId))
                {
                    permitedKbs.Add(childKB);
                } else if (permissionItemKey == PermissionItemKeys.Instance().KB_AddKnowledge())
                {
                    // The child is skipped only when the user has neither the upload permission
                    // nor the wiki-create permission.
                    if (!permissionService.CheckUserPermission(userId,
                            PermissionItemKeys.Instance().Attachment_Upload(), childKB.Id,
                            TenantTypeIds.Instance().KnowledgeBase(),
                            () => userService.IsTeamMember(currentUser.UserId, childKB.OwnerId))
                        && !permissionService.CheckUserPermission(userId, PermissionItemKeys.Instance().Wiki_Create(),
                            childKB.Id, TenantTypeIds.Instance().KnowledgeBase(),
                            () => userService.IsTeamMember(currentUser.UserId, childKB.OwnerId)))
                        continue;
                    permitedKbs.Add(childKB);
                }
                else if (permissionService.CheckUserPermission(userId, permissionItemKey, childKB.Id,
                    TenantTypeIds.Instance().KnowledgeBase(),
                    () => userService.IsTeamMember(currentUser.UserId, childKB.OwnerId)))
                {
                    permitedKbs.Add(childKB);
                }
            }
            return permitedKbs;
        }

        public IEnumerable<KnowledgeBase> GetAncestorKBs(long kbId)
        {
            return knowledgeBaseRepository.GetAncestorKBs(kbId);
        }

        public IEnumerable<KnowledgeBase> GetKBTree(long kbId)
        {
            return knowledgeBaseRepository.GetKBTree(kbId);
        }

        /// <summary>
        /// A new link always inherits and starts with zero hits. The insert comes first, then the
        /// category's grants are copied onto the item, then the create event is raised.
        /// </summary>
        public void AddKnowledge(long knowledgeId, string tenantTypeId, long kbId)
        {
            var kib = new KnowledgeInBase
            {
                KBId = kbId,
                KnowledgeId = knowledgeId,
                TenantTypeId = tenantTypeId,
                InheritPermission = true,
                HitCount = 0
            };
            knowledgeInBaseRepository.Insert(kib);
            InitKnowledgePermission(kib);
            EventBus<KnowledgeInBase>.Instance().OnAfter(kib, new CommonEventArgs(EventOperationType.Instance().Create()));
        }

        /// <summary>
        /// Finds the item's link by knowledge id alone, so this lookup returns one link per item.
        /// RemoviKnowledgePermission reads KBId from the in-memory link, so it still works after
        /// the row is deleted.
        /// </summary>
        public void DeleteKnowledge(long knowledgeId)
        {
            var knowledgeInbase = GetKnowledgeInBaseByKnowledgeId(knowledgeId);
            knowledgeInBaseRepository.Delete(knowledgeInbase);
            RemoviKnowledgePermission(knowledgeInbase);
            EventBus<KnowledgeInBase>.Instance().OnAfter(knowledgeInbase,
                new CommonEventArgs(EventOperationType.Instance().Delete()));
        }

        public void DeleteKnowledgesInKB(long kbId)
        {
            // An empty category does nothing and raises no events.
            var knowledgesInBase = GetKnowledgeInBaseByKBId(kbId);
            if (knowledgesInBase != null && knowledgesInBase.Any())
            {
                foreach (var kib in knowledgesInBase)
                {
                    knowledgeInBaseRepository.Delete(kib);
                    RemoviKnowledgePermission(kib);
                    EventBus<KnowledgeInBase>.Instance().OnAfter(kib,
                        new CommonEventArgs(EventOperationType.Instance().Delete()));
                }
            }
        }

        /// <summary>
        /// Rejects a move into the current category. For attachments, it also rejects a move when
        /// an attachment loaded from the target's link ids has the same FullTrueName.
        /// </summary>
        public void MoveKnowledge(long knowledgeId, long kbId)
        {
            var knowledgeInBase = GetKnowledgeInBaseByKnowledgeId(knowledgeId);
            if(knowledgeInBase.KBId == kbId)
                throw new Exception("该文件已经属于目标分类！");

            if (knowledgeInBase.TenantTypeId == TenantTypeIds.Instance().Attachment())
            {
                var attachment = attachmentService.Get(knowledgeId);
                var knowledgeInBases = GetKnowledgeInBaseByKBId(kbId);
                if (knowledgeInBases != null && knowledgeInBases.Count() > 0)
                {
                    var attachments = attachmentService.Gets(knowledgeInBases.Select(n => n.KnowledgeId));
                    if(attachments.Count(n=>n.FullTrueName==attachment.FullTrueName) > 0)
                        throw new Exception("目标分类中已有同名的文件！");
                }
            }

            // Old grants are removed while KBId still points at the old category, because
            // RemoviKnowledgePermission checks that category's tenant type to decide whether any
            // grants exist.
            RemoviKnowledgePermission(knowledgeInBase);
            knowledgeInBase.KBId = kbId;
            // A moved item goes back to inheriting, and the target category's permissions are
            // copied onto it. Permissions it held from the old category are removed first.
            knowledgeInBase.InheritPermission = true;
            knowledgeInBaseRepository.Update(knowledgeInBase);
            InitKnowledgePermission(knowledgeInBase);
            EventBus<KnowledgeInBase>.Instance().OnAfter(knowledgeInBase,
                new CommonEventArgs(EventOperationType.Instance().Update()));
        }

        public void UpdateKnowledgeInBase(KnowledgeInBase kib)
        {
            knowledgeInBaseRepository.Update(kib);
            EventBus<KnowledgeInBase>.Instance().OnAfter(kib, new CommonEventArgs(EventOperationType.Instance().Update()));
        }

        public KnowledgeInBase GetKnowledgeInBaseByKnowledgeId(long knowledgeId)
        {
            return knowledgeInBaseRepository.GetByKnowledgeId(knowledgeId);
        }

        public IEnumerable<KnowledgeInBase> GetKnowledgeInBaseByKBId(long kbId, string tenantTypeId = null)
        {
            return knowledgeInBaseRepository.GetByKBId(kbId, tenantTypeId);
        }

        public void AddKnowledgeHitCount(long knowledgeId)
        {
            // Increments in the repository first, then reloads the row so the update event carries
            // the new count.
            knowledgeInBaseRepository.AddKnowledgeHitCount(knowledgeId);
            var kib = knowledgeInBaseRepository.GetByKnowledgeId(knowledgeId);
            EventBus<KnowledgeInBase>.Instance().OnAfter(kib, new CommonEventArgs(EventOperationType.Instance().Update()));
        }

        /// <summary>
        /// Returns 0 when the item is not placed in any category.
        /// </summary>
        public long GetKBId(Knowledge knowledge)
        {
            long kbId = 0;
            KnowledgeInBase kib = GetKnowledgeInBaseByKnowledgeId(knowledge.Id);
            if (kib != null)
                kbId = kib.KBId;
            return kbId;
        }

        #endregion

        #region Experts

        public void AddManager(long kbId, long userId)
        {
            knowledgeBaseMemberRepository.AddManager(kbId, userId);
        }

        public void RemoveManager(long kbId, long userId)
        {
            knowledgeBaseMemberRepository.RemoveManager(kbId, userId);
        }

        public void AddExpert(long kbId, long userId)
        {
            knowledgeBaseMemberRepository.AddExpert(kbId, userId);
        }

        public void RemoveExpert(long kbId, long userId)
        {
            knowledgeBaseMemberRepository.RemoveExpert(kbId, userId);
        }

        /// <summary>
        /// Maps manager member rows to user ids and loads the users in one call.
        /// </summary>
        public IEnumerable<User> GetManagers(long kbId)
        {
            var managers = knowledgeBaseMemberRepository.GetManagers(kbId);
            var userIds = managers.Select(n => n.UserId);
            return userService.GetUsers(userIds);
        }

        /// <summary>
        /// Same mapping as GetManagers, for expert member rows.
        /// </summary>
        public IEnumerable<User> GetExperts(long kbId)
        {
            var experts = knowledgeBaseMemberRepository.GetExperts(kbId);
            var userIds = experts.Select(n => n.UserId);
            return userService.GetUsers(userIds);
        }

        /// <summary>
        /// 获取知识分类下“人才”
        /// </summary>
        /// <param name="kbId">知识分类ID</param>
        /// <param name="topNumber">排名前几</param>
        /// <returns></returns>
        public IEnumerable<User> GetTalents(long kbId, int topNumber)
        {
            // Returns null, not an empty list, when the category has no tags. Otherwise users are
            // ranked by how often they reference the category's tags, and each Key of the ranking
            // is used as a user id.
            var tagReferences = tagService.GetTagReferences(kbId, TenantTypeIds.Instance().KnowledgeBase());
            if (tagReferences == null || tagReferences.Count() == 0)
                return null;

            var tagIds = tagReferences.Select(n => n.TagId).ToArray();
            var topTalents = tagService.GetTopReferenceIds(topNumber, TenantTypeIds.Instance().User(), tagIds);
            var users = userService.GetUsers(topTalents.Select(n => n.Key));
            return users;
        }

        /// <summary>
        /// 以标签搜索专家
        /// </summary>
        /// <param name="tagName"></param>
        /// <returns></returns>
        public IEnumerable<User> GetExpertsOfTags(string tagName)
        {
            // Matching by tag name is done entirely in the repository.
            var experts = knowledgeBaseMemberRepository.GetExpertsOfTag(tagName);
            return experts;
        }

        /// <summary>
        /// 以标签搜索人才
        /// </summary>
        /// <param name="tagId"></param>
        /// <param name="topNumber"></param>
        /// <returns></returns>
        public IEnumerable<User> GetTalentsOfTags(long tagId, int topNumber)
        {
            // Single-tag form of GetTalents; there is no empty-tag check, because the one tag id
            // is always passed.
            var topTalents = tagService.GetTopReferenceIds(topNumber, TenantTypeIds.Instance().User(), new long[] { tagId });
            var users = userService.GetUsers(topTalents.Select(n => n.Key));
            return users;
        }

        #endregion

        #region Template

        public void CreateKnowledgeTemplate(KnowledgeTemplate knowledgeTemplate)
        {
            knowledgeTemplateRepository.Insert(knowledgeTemplate);
        }

        public void UpdateKnowledgeTemplate(KnowledgeTemplate knowledgeTemplate)
        {
            knowledgeTemplateRepository.Update(knowledgeTemplate);
        }

        public void DeleteKnowledgeTemplate(long knowledgeTemplateId)
        {
            knowledgeTemplateRepository.Delete(GetKnowledgeTemplate(knowledgeTemplateId));
        }

        public void DeleteKnowledgeTemplate(KnowledgeTemplate knowledgeTemplate)
        {
            knowledgeTemplateRepository.Delete(knowledgeTemplate);
        }

        public KnowledgeTemplate GetKnowledgeTemplate(long knowledgeTemplateId)
        {
            return knowledgeTemplateRepository.Get(knowledgeTemplateId);
        }

        public IEnumerable<KnowledgeTemplate> GetKnowledgeTemplates()
        {
            return knowledgeTemplateRepository.GetAll();
        }

        /// <summary>
        /// Writes only when the stored flag differs from the requested one.
        /// </summary>
        public void SetKnowledgeTemplateStatus(long knowledgeTemplateId, bool isEnable)
        {
            var template = knowledgeTemplateRepository.Get(knowledgeTemplateId);
            if (template.IsEnabled != isEnable)
            {
                template.IsEnabled = isEnable;
                knowledgeTemplateRepository.Update(template);
            }
        }

        #endregion

        #region Take over user data

        public void DeleteUselessData()
        {
        }

        #endregion

        #region Delete user data

        /// <summary>
        /// Force-deletes the user's personal category together with every descendant category and
        /// all of their items.
        /// </summary>
        public void DeleteUserData(long userId)
        {
            var kb = GetUserKB(userId);
            DeleteKB(kb, true);
        }

        #endregion

        #region Takeover user data

        /// <summary>
        /// Renames the source category by appending a suffix and saves it, then moves it under the
        /// receiving user's category. Because of this order, MoveKB's duplicate-name check compares
        /// the suffixed name, and the moved tree takes the receiver's owner and tenant type.
        /// </summary>
        public void TakeoverUserData(long fromUserId, long toUserId)
        {
            var fromKB = GetUserKB(fromUserId);
            var toKB = GetUserKB(toUserId);
            fromKB.Name = fromKB.Name + "转交的文档";
            UpdateKB(fromKB);
            MoveKB(fromKB.Id, toKB.Id);
        }

        #endregion

        #region Report

        /// <summary>
        /// The meaning of datetime for these counts is decided by the repository.
        /// </summary>
        public int GetCompanyKnowledgeCount(DateTime datetime)
        {
            return knowledgeInBaseRepository.GetCompanyKnowledgeCount(datetime);
        }

        public int GetPersonalKnowledgeCount(DateTime datetime)
        {
            return knowledgeInBaseRepository.GetPersonalKnowledgeCount(datetime);
        }

        public int GetKnowledgeCount(DateTime datetime)
        {
            return knowledgeInBaseRepository.GetKnowledgeCount(datetime);
        }

        public int GetWikiCount(DateTime datetime)
        {
            return knowledgeInBaseRepository.GetWikiCount(datetime);
        }

        public int GetAttachmentCount(DateTime datetime)
        {
            return knowledgeInBaseRepository.GetAttachmentCount(datetime);
        }

        #endregion

        #region Logic

        #region Permissions

        /// <summary>
        /// Only categories that are not personal and have a parent (ParentId &gt; 0) copy grants;
        /// root categories and personal categories get none here.
        /// </summary>
        protected void InitKBPermisssion(KnowledgeBase kb)
        {
            if (kb.TenantTypeId != TenantTypeIds.Instance().User() && kb.ParentId > 0)
            {
                var parentKB = GetKB(kb.ParentId);
                InheritKBPermission(kb, parentKB);
            }
        }

        /// <summary>
        /// Uses the same personal-category exclusion as InitKBPermisssion and removes both role and
        /// owner grants keyed by the KnowledgeBase tenant type.
        /// </summary>
        public void RemoveKBPermission(KnowledgeBase kb)
        {
            if (kb.TenantTypeId != TenantTypeIds.Instance().User())
            {
                permissionService.RemovePermissionInRole(kb.Id, TenantTypeIds.Instance().KnowledgeBase());
                permissionService.RemovePermissionInOwner(kb.Id, TenantTypeIds.Instance().KnowledgeBase());
            }
        }

        /// <summary>
        /// Reads the parent's role and owner grants, points each one at the child by setting
        /// ReferenceId, and adds it again.
        /// </summary>
        private void InheritKBPermission(KnowledgeBase kb, KnowledgeBase parentKB)
        {
            var rolePermissions = permissionService.GetPermissionInRoles(null, parentKB.Id,
                TenantTypeIds.Instance().KnowledgeBase());

            foreach (var rp in rolePermissions)
            {
                rp.ReferenceId = kb.Id;
                permissionService.AddPermissionInRole(rp);
            }

            var ownerPermissions = permissionService.GetPermissionInOwners(null, parentKB.Id,
                TenantTypeIds.Instance().KnowledgeBase());
            foreach (var op in ownerPermissions)
            {
                op.ReferenceId = kb.Id;
                permissionService.AddPermissionInOwner(op);
            }
        }

        /// <summary>
        /// Skips wiki drafts, and any wiki or attachment whose ReferenceId is above zero. Items in
        /// personal categories get no grants. Copied grants take both the item's id and its tenant
        /// type, so they are keyed by item type rather than by the KnowledgeBase type.
        /// </summary>
        protected void InitKnowledgePermission(KnowledgeInBase kib)
        {
            if (kib.TenantTypeId == TenantTypeIds.Instance().Wiki())
            {
                var wiki = wikiService.Get(kib.KnowledgeId);
                if (wiki.IsDraft || wiki.ReferenceId > 0L)
                    return;
            }
            else if (kib.TenantTypeId == TenantTypeIds.Instance().Attachment())
            {
                var attachment = attachmentService.Get(kib.KnowledgeId);
                if (attachment.ReferenceId > 0L)
                    return;
            }
            var kb = GetKB(kib.KBId);
            if (kb.TenantTypeId != TenantTypeIds.Instance().User())
            {
                var rolePermissions = permissionService.GetPermissionInRoles(null, kb.Id,
                    TenantTypeIds.Instance().KnowledgeBase());

                foreach (var rp in rolePermissions)
                {
                    rp.ReferenceId = kib.KnowledgeId;
                    rp.ReferenceTenantTypeId = kib.TenantTypeId;
                    permissionService.AddPermissionInRole(rp);
                }

                var ownerPermissions = permissionService.GetPermissionInOwners(null, kb.Id,
                    TenantTypeIds.Instance().KnowledgeBase());
                foreach (var op in ownerPermissions)
                {
                    op.ReferenceId = kib.KnowledgeId;
                    op.ReferenceTenantTypeId = kib.TenantTypeId;
                    permissionService.AddPermissionInOwner(op);
                }
            }
        }

        /// <summary>
        /// Removal is keyed by the item's id and tenant type, which matches how
        /// InitKnowledgePermission stores the grants; items in personal categories are skipped.
        /// </summary>
        protected void RemoviKnowledgePermission(KnowledgeInBase kib)
        {
            var kb = GetKB(kib.KBId);
            if (kb.TenantTypeId != TenantTypeIds.Instance().User())
            {
                permissionService.RemovePermissionInRole(kib.KnowledgeId, kib.TenantTypeId);
                permissionService.RemovePermissionInOwner(kib.KnowledgeId, kib.TenantTypeId);
            }
        }
        #endregion

        #region Custom KB

        /// <summary>
        /// The company's own organization uses the provider registered under the KnowledgeBase
        /// tenant type; every other owner uses the provider for its own tenant type. Without a
        /// provider, a do-nothing "javascript:;" link is returned.
        /// </summary>
        public string GetKbUrl(string tenantTypeId, long ownerId, long? kbId = null)
        {
            IKnowledgeBaseProvider provider = null;
            if (tenantTypeId == TenantTypeIds.Instance().Organization() && ownerId == organizationService.GetCompanyId())
                provider = GetProvider(TenantTypeIds.Instance().KnowledgeBase());
            else
                provider = GetProvider(tenantTypeId);
            if (provider != null)
                return provider.KbUrl(ownerId, kbId);
            return "javascript:;";
        }

        /// <summary>
        /// Returns false when no provider is registered for the tenant type.
        /// </summary>
        public bool IsKBLeader(string tenantTypeId, long ownerId, long userId)
        {
            var provider = GetProvider(tenantTypeId);
            return provider != null && provider.IsKBLeader(ownerId, userId);
        }

        /// <summary>
        /// An unknown tenant type gives null instead of throwing, because TryGetValue leaves
        /// provider unset.
        /// </summary>
        private IKnowledgeBaseProvider GetProvider(string tenantTypeId)
        {
            if (providerDic == null)
                providerDic = providers.ToDictionary(n => n.TenantTypeId);
            IKnowledgeBaseProvider provider = null;
            providerDic.TryGetValue(tenantTypeId, out provider);
            return provider;
        }
        #endregion
        #endregion
        #endregion
    }
}
