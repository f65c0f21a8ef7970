/*
 * Answers yes-or-no authorization questions, mostly for the current user taken from
 * UserContext.CurrentUser, about profiles, follow groups, comments, teams, organizations,
 * knowledge bases, wikis, attachments, messages and requests. It is a lazily created singleton,
 * and its fields resolve the services once from DIContainer when it is built. Most checks try
 * cheap identity tests first (author, creator, modifier, owner). They then fall to
 * checkKBPermission or checkKnowledgePermission, which call PermissionService.CheckUserPermission,
 * and usually end with the administrator test. A wiki or attachment whose ReferenceId is above 0
 * is treated as a copy, and its check can recurse to the referenced original.
 */
using System;
using System.Linq;
using Brivivel.Core.Components.Categories;
using Brivivel.Core.Components.Comments;
using Brivivel.Core.Components.Following;
using Brivivel.Core.Components.KnowledgeManagement;
using Brivivel.Core.Components.KnowledgeManagement.Models;
using Brivivel.Core.Components.Organizations;
using Brivivel.Core.Components.Permissions;
using Brivivel.Core.Components.SiteSetting;
using Brivivel.Core.Components.Teams;
using Brivivel.Core.Components.Users;
using Brivivel.Core.Components.Wikies;
using Brivivel.Core.Components.Attachments;
using Brivivel.Core.TenantTypes;
using Brivivel.Environment;
using Brivivel.Search;
using Brivivel.Core.Components.Requests;

namespace Brivivel.Core.Security.Authorize
{
    /// <summary>
    /// 权限判断类
    /// 基本上是简单依赖 PermissionService 类来实现的。
    /// 少部分依赖画面或者 DB 设定值来实现。
    /// </summary>
    public class Authorizer
    {
        /// <summary>
        /// Holds the single instance. volatile stops a thread that skips the lock from seeing a
        /// half-built object.
        /// </summary>
        private static volatile Authorizer _instance = null;
        private static readonly object lockObject = new object();

        /// <summary>
        /// The outer null check avoids locking once the instance exists. The inner check under the
        /// lock stops two threads that both passed the outer check from creating two instances.
        /// </summary>
        public static Authorizer Instance()
        {
            if (_instance == null)
            {
                lock (lockObject)
                {
                    if (_instance == null)
                    {
                        _instance = new Authorizer();
                    }
                }
            }
            return _instance;
        }

        /// <summary>
        /// These initializers run once, when the singleton is constructed, so every later check
        /// reuses the same service objects.
        /// </summary>
        private CommentService commentService = DIContainer.Resolve<CommentService>();
        private UserService userService = DIContainer.Resolve<UserService>();
        private PermissionService permissionService = DIContainer.Resolve<PermissionService>();
        private OrganizationService organizationService = DIContainer.Resolve<OrganizationService>();
        private FollowService followService = DIContainer.Resolve<FollowService>();
        private KnowledgeService knowledgeService = DIContainer.Resolve<KnowledgeService>();
        private WikiService wikiService = DIContainer.Resolve<WikiService>();
        private AttachmentService attachmentService = DIContainer.Resolve<AttachmentService>();
        /// <summary>
        /// SiteSettings is fetched once at construction. Comment_Create reads EnableComment from
        /// this object.
        /// </summary>
        private SiteSettings settings = DIContainer.Resolve<ISettingsManager<SiteSettings>>().Get();
        private RequestService reqService = DIContainer.Resolve<RequestService>();

        /// <summary>
        /// The constructor is private, so Instance is the only way to obtain an Authorizer.
        /// </summary>
        private Authorizer()
        {
        }

        /// <summary>
        /// 管理者判断处理
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public bool IsAdministrator(long userId)
        {
            return permissionService.IsAdministrator(userId);
        }

        /// <summary>
        /// 个人资料 编辑、修改 权限判断
        /// 1、仅个人（修改自己的资料）
        /// 2、管理者
        /// </summary>
        public bool UserProfile_Edit(long userId)
        {
            // Example: a current user with id 5 asking to edit profile 5 gets true from the first
            // test, with no administrator lookup.
            var user = UserContext.CurrentUser;
            //当前用户是否个人
            if (user.UserId == userId)
            {
                return true;
            }
            //当前用户是否管理者
            if (permissionService.IsAdministrator(user.UserId))
            {
                return true;
            }
            return false;
        }

        #region 个人关注



        /// <summary>
        /// 关注分组的 编辑、修改 权限判断
        /// 1、分组创建者
        /// 2、管理者
        /// </summary>
        /// <param name="group">关注分组</param>
        public bool FollowGroup_Edit(Category group)
        {
            // Category.UserId is compared as the group's creator. That check runs before the
            // administrator check, which needs a service call.
            var userId = UserContext.CurrentUser.UserId;
            //当前用户是否分组的创建者
            if (group.UserId == userId)
            {
                return true;
            }
            //当前用户是否管理者
            if (IsAdministrator(userId))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 关注分组的 编辑、修改 权限判断
        /// 1、分组创建者
        /// 2、管理者
        /// </summary>
        /// <param name="group">关注分组</param>
        public bool FollowGroup_Delete(Category group)
        {
            // Deleting a group uses exactly the same rule as editing it: creator or administrator.
            return FollowGroup_Edit(group);
        }

        #endregion


        #region 评论及讨论

        /// <summary>
        /// 评论及讨论的 创建 判断
        /// 在讨论流程的任何阶段，任何人均可创建新评论
        /// </summary>
        public bool Comment_Create()
        {
            // Creating a comment depends only on the site-wide EnableComment switch. The current
            // user plays no part.
            return settings.EnableComment;
        }

        /// <summary>
        /// 评论及讨论的 删除 判断
        /// 评论被删除的条件是：
        /// 1、评论创建者自己
        /// 2、会话创建者
        /// 3、管理者
        /// </summary>
        /// <param name="comment"></param>
        public bool Comment_Delete(Comment comment)
        {
            var userId = UserContext.CurrentUser.UserId;

            // There are three ways to be allowed: author of the comment, owner of the commented
            // object (ReferenceOwnerId), or administrator. || short-circuits, so the administrator
            // lookup runs only when neither id matches.
            if (comment.UserId == userId || comment.ReferenceOwnerId == userId || permissionService.IsAdministrator(userId))
                return true;

            return false;
        }

        public bool Comment_Delete(long commentId)
        {
            // If the id is unknown, the null check on the next line returns false instead of
            // handing null to the other overload.
            var comment = commentService.Get(commentId);

            return comment != null && Comment_Delete(comment);
            
        }
        
        #endregion

        #region 团队

        /// <summary>
        /// 团队中的内容查看权限
        /// 满足下列任意条件
        /// 1：若团队设置成 公开 状态则可查看
        /// 2：成员可查看
        /// 3：公司领导可查看
        /// 4：管理员
        /// </summary>
        /// <param name="team">待查看的团队</param>
        /// <returns></returns>
        public bool Team_View(Team team)
        {
            //找出登录会话中的userId
            var userId = UserContext.CurrentUser.UserId;

            //判断要查看的是组还是公司
            if (team is Organization)
            {
                // An Organization is also a Team. It is routed to Organization_View, which adds
                // the organization-hierarchy rules. Plain teams are checked in order: public, then
                // member, then administrator.
                return Organization_View(team);
            }

            //是否为公开团队
            if (team.IsPublic)
            {
                return true;
            }

            //若当前用户 是团队的成员，则有查看权限
            if (userService.IsTeamMember(userId, team.Id))
            {
                return true;
            }

            //若当前用户是 系统管理者，则有查看权限
            if (permissionService.IsAdministrator(userId))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 团队设置 管理权限
        /// 1、拥有组管理员权限的人员
        /// 2、具有组管理员权限的人员的直属领导
        /// 3、管理员
        /// </summary>
        /// <param name="teamId">团队id</param>
        /// <param name="tenantTypeId">租户类型</param>
        public bool Team_Manage(long teamId, string tenantTypeId)
        {
            // Only the organization tenant type is handled. Any other tenantTypeId yields false
            // for every user, administrators included.
            if (tenantTypeId == TenantTypeIds.Instance().Organization())
            {
                return Organization_Manage(teamId);
            }
            
            return false;
        }


        /// <summary>
        /// 团队设置 高级管理权限
        /// 1、组织负责人
        /// 2、具有组织负责人权限的人员的直属领导
        /// 3、管理员
        /// </summary>
        /// <param name="teamId">团队id</param>
        /// <param name="tenantTypeId">租户类型</param>
        public bool Team_SeniorManage(long teamId, string tenantTypeId)
        {
            // As in Team_Manage, only organizations are handled, and every other tenant type
            // returns false.
            if (tenantTypeId == TenantTypeIds.Instance().Organization())
            {
                return Organization_SeniorManage(teamId);
            }

            return false;
        }

        #endregion

        #region 组织

        /// <summary>
        /// 公司中的内容查看权限
        /// 满足下列任意条件
        /// 1：若公司设置成 公开 状态则可查看
        /// 2：成员可查看
        /// 3：公司领导可查看
        /// 4：管理员
        /// </summary>
        /// <param name="team">待查看的组织</param>
        /// <returns></returns>
        public bool Organization_View(Team team)
        {
            //找出登录会话中的userId
            var userId = UserContext.CurrentUser.UserId;
            
            //是否为公开公司
            if (team.IsPublic)
            {
                // A public team or organization is visible to everyone, with no further lookups.
                return true;
            }

            //若当前用户 是公司的成员，则有查看权限
            if (userService.IsTeamMember(userId,team.Id))
            {
                // Membership is tested on the target itself; membership of a sub-organization is
                // handled below.
                return true;
            }

            //是否是公司领导
            if (team is Organization)
            {
                //若要查看的是公司
                var organization = team as Organization;
                //找出用户所属组织
                var userOrg = organizationService.GetOrganizationByUserId(userId);
                //如果当前用户所在组织是该公司的下属组织，则有查看权限
                if (organizationService.GetChildOrganizations(organization).Where(n=>n.Id == userOrg.Id).Count() > 0)
                {
                    // The user's own organization is looked up and matched by Id against the
                    // target's child organizations. Example: a user in organization 12 may view a
                    // company whose children include 12.
                    return true;
                }

                    //遍历所有父级公司
                foreach (var org in organizationService.GetParentOrganizations(organization))
                {
                    //判断当前用户是否为负责人
                    if (userService.IsTeamManager(userId, org.Id))//都采用userId
                    {
                        // A manager of any parent organization of the target also gets view
                        // rights.
                        return true;
                    }
                }
                
            }

            //若当前用户是 系统管理者，则有查看权限
            if (permissionService.IsAdministrator(userId))
            {
                // The administrator test is the last resort for teams and organizations alike.
                return true;
            }
            return false;
        }

        /// <summary>
        /// 团队设置 管理权限
        /// 满足下列任意条件
        /// 1、拥有组管理员权限的人员
        /// 2、具有组管理员权限的人员的直属领导
        /// 3、管理员
        /// </summary>
        /// <param name="organizationId">要执行操作的目标公司</param>
        /// <returns></returns>
        public bool Organization_Manage(long organizationId)
        {
            var userId = UserContext.CurrentUser.UserId;

            //判断拥有组管理员权限
            if(IsOrganizationOrParentOrganizationManager(organizationId))
            {
                return true;
            }

            //当前是是否是系统管理者
            if (permissionService.IsAdministrator(userId))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 团队设置 高级管理权限
        /// 满足下列任意条件
        /// 1、组织负责人
        /// 2、具有组织负责人权限的人员的直属领导
        /// 3、管理员
        /// </summary>
        /// <param name="organizationId">要执行操作的目标公司</param>
        /// <returns></returns>
        public bool Organization_SeniorManage(long organizationId)
        {
            var userId = UserContext.CurrentUser.UserId;
            // The organization is fetched and UserInCharge is read directly, so organizationId
            // must name an existing organization.
            var organization = organizationService.Get(organizationId);
            //判断是否拥有组织负责人权限
            if (organization.UserInCharge==userId)
            {
                // Only the target's own person in charge passes here. Unlike Organization_Manage,
                // its managers do not.
                return true;
            }
            //判断是否是具有组织负责人权限人的直属领导
            foreach (var org in organizationService.GetParentOrganizations(organizationId))
            {
                //判断当前用户是否为领导
                if (userService.IsTeamLeader(userId, org.Id))//都采用userId
                {
                    // Parent organizations are tested with IsTeamLeader, whereas the manage checks
                    // use IsTeamManager.
                    return true;
                }
            }
            //当前是是否是系统管理者
            if (permissionService.IsAdministrator(userId))
            {
                return true;
            }
            return false;
        }

        #endregion

        #region 文库管理

        /// <summary>
        /// 检查是否拥有管理指定文库的权限
        /// </summary>
        /// <param name="kb"></param>
        /// <returns></returns>
        public bool KB_Manage(KnowledgeBase kb)
        {
            // Managing a knowledge base is a knowledge-base-level check with the manage permission
            // key.
            return checkKBPermission(kb, PermissionItemKeys.Instance().KB_Manage());
        }

        /// <summary>
        /// 检查是否拥有管理指定文库的权限
        /// </summary>
        /// <param name="kb"></param>
        /// <returns></returns>
        public bool KB_Manage(long kbId)
        {
            // The fetched knowledge base is passed on unchecked. checkKBPermission reads its
            // fields, so the id must exist.
            var kb = knowledgeService.GetKB(kbId);
            return KB_Manage(kb);
        }

        #endregion

        #region 文库
        /// <summary>
        /// 检查是否拥有查看指定文库的权限
        /// </summary>
        /// <param name="kb"></param>
        /// <returns></returns>
        public bool KB_View(KnowledgeBase kb)
        {
            return checkKBPermission(kb, PermissionItemKeys.Instance().KB_View());
        }

        /// <summary>
        /// 检查是否拥有查看指定文库的权限
        /// </summary>
        /// <param name="kb"></param>
        /// <returns></returns>
        public bool KB_View(long kbId)
        {
            var kb = knowledgeService.GetKB(kbId);
            // This gives the same result as KB_View(kb), since both overloads call
            // checkKBPermission with the view key.
            return checkKBPermission(kb, PermissionItemKeys.Instance().KB_View());
        }
        #endregion

        #region 文章

        /// <summary>
        /// 检查是否具有查看知识的权限
        /// </summary>
        /// <param name="knowledge"></param>
        /// <returns></returns>
        public bool Knowledge_View(Knowledge knowledge)
        {
            // The current user's id is filled in, and the check goes to the two-argument overload.
            return Knowledge_View(knowledge, UserContext.CurrentUser.UserId);
        }

        /// <summary>
        /// 检查是否具有查看知识的权限
        /// </summary>
        /// <param name="knowledge"></param>
        /// <returns></returns>
        public bool Knowledge_View(Knowledge knowledge,long userId)
        {
            // The result depends on the runtime type: attachments and wikis each have their own
            // rule, and any other Knowledge subtype returns false.
            if (knowledge is Attachment)
            {
                return Attachment_View(knowledge as Attachment, userId);
            }
            else if (knowledge is Wiki)
            {
                return Wiki_View(knowledge as Wiki, userId);
            }
            return false;
        }

        /// <summary>
        /// 检查是否具有设定指定知识权限的权限
        /// </summary>
        /// <param name="knowledgeId"></param>
        /// <returns></returns>
        public bool Knowledge_SetPermission(long knowledgeId)
        {
            var kib = knowledgeService.GetKnowledgeInBaseByKnowledgeId(knowledgeId);
            // Knowledge not placed in any knowledge base can never have its permissions set.
            if (kib == null) return false;
            var kb = knowledgeService.GetKB(kib.KBId);
            // Knowledge in a user-owned knowledge base returns false before KB_Manage runs, so
            // even its owner or an administrator is refused.
            if (kb.TenantTypeId == TenantTypeIds.Instance().User()) return false;
            // Otherwise, permission to manage the containing knowledge base decides.
            return KB_Manage(kb);
        }
        #endregion

        #region 附件

        /// <summary>
        /// 查看附件的权限
        /// </summary>
        /// <returns></returns>
        public bool Attachment_View(long attachmentId, long userId = 0)
        {
            // A userId of 0 is passed on unchanged, and the other overload turns it into the
            // current user.
            var att = attachmentService.Get(attachmentId);
            if (att == null) return false;

            // A missing attachment returns false on the line before, so the overload below always
            // receives an object.
            return Attachment_View(att, userId);
        }

        /// <summary>
        /// 查看附件的权限
        /// </summary>
        /// <returns></returns>
        public bool Attachment_View(Attachment attachment, long userId = 0 )
        {
            // 0 is the sentinel for "current user". An explicit id lets callers check on behalf of
            // another user.
            if (userId == 0) userId = UserContext.CurrentUser.UserId;
            //跳过转移的附件
            if (attachment.ReferenceId > 0)
            {
                //贡献者，创建者自动拥有原附件的查看权限
                if (attachment.UserModified == userId || attachment.UserCreated == userId)
                {
                    return true;
                }
                //判断原附件是否有查看权限
                var att = attachmentService.Get(attachment.ReferenceId);
                // The check recurses to the original, keeping the same userId, until it hits a
                // match, a missing record (false), or an attachment with ReferenceId 0.
                return att != null && Attachment_View(att, userId);
            }
            //检查权限（附件类型是最底层的，因为附件一定会在任意一个知识库中）
            return checkKnowledgePermission(
                attachment, 
                TenantTypeIds.Instance().Attachment(),
                PermissionItemKeys.Instance().Attachment_View(),
                userId
                );
        }

        /// <summary>
        /// 上传附件的权限
        /// </summary>
        /// <returns></returns>
        public bool Attachment_Upload(KnowledgeBase kb)
        {
            // Upload is checked against the target knowledge base, because the attachment does not
            // exist yet.
            return checkKBPermission(kb, PermissionItemKeys.Instance().Attachment_Upload());
        }

        /// <summary>
        /// 上传附件的权限
        /// </summary>
        /// <returns></returns>
        public bool Attachment_Upload(long kbId)
        {
            var kb = knowledgeService.GetKB(kbId);
            return Attachment_Upload(kb);
        }

        /// <summary>
        /// 下载附件的权限
        /// </summary>
        /// <returns></returns>
        public bool Attachment_Download(Attachment attachment)
        {
            //跳过转移的附件
            if (attachment.ReferenceId > 0)
            {
                //贡献者，创建者自动拥有原附件的下载权限
                long userId = UserContext.CurrentUser.UserId;
                // Download follows the same copy rule as viewing, but always for the current user,
                // because this method has no userId parameter.
                if (attachment.UserModified == userId || attachment.UserCreated == userId)
                {
                    return true;
                }
                //判断原附件是否有下载权限
                var att = attachmentService.Get(attachment.ReferenceId);
                // Download rights of a copy follow those of its original, recursively.
                return att != null && Attachment_Download(att);
            }
            //检查权限（附件类型是最底层的，因为附件一定会在任意一个知识库中）
            return checkKnowledgePermission(
                attachment,
                TenantTypeIds.Instance().Attachment(),
                PermissionItemKeys.Instance().Attachment_Download()
                );
        }

        /// <summary>
        /// 删除附件的权限
        /// 1.创建人或管理员
        /// 2.知识有管理或编辑权限
        /// </summary>
        /// <returns></returns>
        public bool Attachment_Delete(Attachment attachment)
        {
            //跳过转移的附件
            if (attachment.ReferenceId > 0)
            {
                //贡献者，创建者自动拥有原附件的删除权限
                long userId = UserContext.CurrentUser.UserId;
                // Delete uses the same copy handling: a copy's creator or modifier passes, and
                // otherwise the original decides.
                if (attachment.UserModified == userId || attachment.UserCreated == userId)
                {
                    return true;
                }
                //判断原附件是否有删除权限
                var att = attachmentService.Get(attachment.ReferenceId);
                return att != null && Attachment_Delete(att);
            }
            //检查权限（附件类型是最底层的，因为附件一定会在任意一个知识库中）
            return checkKnowledgePermission(
                attachment,
                TenantTypeIds.Instance().Attachment(),
                PermissionItemKeys.Instance().Attachment_Delete()
                );
        }

        /// <summary>
        /// 删除附件的权限
        /// 1.创建人或管理员
        /// 2.知识有管理或编辑权限
        /// </summary>
        /// <returns></returns>
        public bool Attachment_Delete(long attachmentId)
        {
            var att = attachmentService.Get(attachmentId);
            // A missing attachment cannot be deleted, so the result is false.
            return att != null && Attachment_Delete(att);
        }

        /// <summary>
        /// 更新附件的权限（与删除附件的权限相同）
        /// </summary>
        public bool Attachment_Update(Attachment attachment)
        {
            // Updating is allowed exactly when deleting is.
            return Attachment_Delete(attachment);
        }

        #endregion

        #region 文章
        /// <summary>
        /// 检查是否具有查看文章的权限
        /// </summary>
        /// <returns></returns>
        public bool Wiki_View(long wikiId, long userId=0)
        {
             // A missing wiki returns false. userId 0 is resolved to the current user in the other
             // overload.
             Wiki wiki = wikiService.Get(wikiId);
             if (wiki == null) return false;
             return Wiki_View(wiki,userId);
        }

        /// <summary>
        /// 检查是否具有查看文章的权限
        /// </summary>
        /// <returns></returns>
        public bool Wiki_View(Wiki wiki, long userId=0)
        {
            // 0 means "current user", as in Attachment_View.
            if (userId == 0) userId = UserContext.CurrentUser.UserId;
            //贡献者、创建者拥有查看权限
            if (wiki.UserModified == userId || wiki.UserCreated == userId)
            {
                // Unlike Attachment_View, this creator/modifier test runs before the ReferenceId
                // branch, so it grants access to originals as well. Example: user 7, creator of
                // wiki 30 with ReferenceId 0, gets true with no knowledge base lookup.
                return true;
            }
            if (wiki.ReferenceId > 0)
            {
                
                //判断原文章是否有查看权限
                var temp = wikiService.Get(wiki.ReferenceId);
                // A copy that the user did not author is visible only if its original is, checked
                // recursively with the same userId.
                return temp != null && Wiki_View(temp, userId);
            }
            //检查权限（文章类型是最底层的，因为文章一定会在任意一个知识库中）
            return checkKnowledgePermission(
                wiki, 
                TenantTypeIds.Instance().Wiki(),
                PermissionItemKeys.Instance().Wiki_View(),
                userId
                );
        }

        /// <summary>
        /// 检查是否具有创建文章的权限
        /// </summary>
        /// <returns></returns>
        public bool Wiki_Create(KnowledgeBase kb)
        {
            // Creation is checked on the knowledge base that will hold the wiki.
            return checkKBPermission(kb, PermissionItemKeys.Instance().Wiki_Create());
        }

        /// <summary>
        /// 检查是否具有创建文章的权限
        /// </summary>
        /// <returns></returns>
        public bool Wiki_Create(long kbId)
        {
            var kb = knowledgeService.GetKB(kbId);
            return Wiki_Create(kb);
        }


        /// <summary>
        /// 检查是否具有编辑文章的权限
        /// </summary>
        /// <returns></returns>
        public bool Wiki_Edit(Wiki wiki)
        {
            // Edit checks the current user only. The creator/modifier shortcut applies to both
            // copies and originals.
            var userId = UserContext.CurrentUser.UserId;
            //跳过转移的文章 贡献者、所有者拥有原文章的编辑权限
            if (wiki.UserModified == userId || wiki.UserCreated == userId)
            {
                return true;
            }
            if (wiki.ReferenceId > 0)
            {
                var temp = wikiService.Get(wiki.ReferenceId);
                // A copy's edit right follows its original, recursively.
                return temp != null && Wiki_Edit(temp);
            }

            //检查权限（文章类型是最底层的，因为文章一定会在任意一个知识库中）
            return checkKnowledgePermission(
                wiki,
                TenantTypeIds.Instance().Wiki(),
                PermissionItemKeys.Instance().Wiki_Edit()
                );
        }

        /// <summary>
        /// 检查是否有删除文章的权限
        /// </summary>
        /// <param name="wikiId"></param>
        /// <returns></returns>
        public bool Wiki_Delete(long wikiId)
        {
            var wiki = wikiService.Get(wikiId);
            // Deleting an unknown wiki id returns false.
            return wiki != null && Wiki_Delete(wiki);
        }

        /// <summary>
        /// 检查是否具有删除文章的权限
        /// </summary>
        /// <param name="wiki"></param>
        /// <returns></returns>
        public bool Wiki_Delete(Wiki wiki)
        {
            //跳过转移的文章 贡献者、所有者拥有原文章的删除权限
            if (wiki.ReferenceId > 0)
            {
                var currentUserId = UserContext.CurrentUser.UserId;
                if (wiki.UserModified == currentUserId || wiki.UserCreated == currentUserId)
                {
                    return true;
                }

                var temp = wikiService.Get(wiki.ReferenceId);
                return temp != null && Wiki_Delete(temp);
            }

            //检查权限（文章类型是最底层的，因为文章一定会在任意一个知识库中）
            return checkKnowledgePermission(
                wiki,
                TenantTypeIds.Instance().Wiki(),
                PermissionItemKeys.Instance().Wiki_Delete()
                );
        }

        #endregion


        #region 私有方法

        /// <summary>
        /// 检查知识库权限
        /// </summary>
        /// <param name="kb"></param>
        /// <param name="permissionItemKey"></param>
        /// <returns></returns>
        private bool checkKBPermission(KnowledgeBase kb, string permissionItemKey)
        {
            // Always evaluated for the current user, even when the caller started from an explicit
            // userId.
            var currentUserId = UserContext.CurrentUser.UserId;
            if (kb.TenantTypeId == TenantTypeIds.Instance().User())
            {
                // In a user-owned knowledge base, only the owner passes here. Everyone else falls
                // through to the administrator test.
                if (kb.OwnerId == currentUserId)
                {
                    return true;
                }
            }
            else
            {
                //组织的文库如果是当前用户所属组织，那么无论是否设置权限，该用户都拥有对文库的所有权限
                if (permissionService.CheckUserPermission(
                        currentUserId,
                        permissionItemKey,
                        kb.Id,
                        TenantTypeIds.Instance().KnowledgeBase(),
                        () => userService.IsTeamMember(currentUserId, kb.OwnerId)
                    ))
                {
                    return true;
                }

                //判断当前用户是否为负责人
                if (userService.IsTeamManager(currentUserId, kb.OwnerId))
                {
                    // A manager of the owning team passes even without a configured permission.
                    return true;
                }

                // Leadership is decided by KnowledgeService.IsKBLeader, using the knowledge base's
                // tenant type and owner.
                if (isKBLeader(kb))
                {
                    return true;
                }
            }
            // The final fallback: an administrator passes every knowledge base check, and anyone
            // else is refused.
            return permissionService.IsAdministrator(currentUserId);
        }

        /// <summary>
        /// 检查当前用户是否有指定知识（无论是文件夹还是文章）的权限
        /// </summary>
        /// <param name="knowledge"></param>
        /// <param name="permissionItemKey"></param>
        /// <returns></returns>
        private bool checkKnowledgePermission(Knowledge knowledge,string tenantTypeId, string permissionItemKey, long userId = 0)
        {
            // 0 resolves to the current user, so callers may omit userId.
            if (userId == 0) userId = UserContext.CurrentUser.UserId;

            //查看知识所在知识库
            var kib = knowledgeService.GetKnowledgeInBaseByKnowledgeId(knowledge.Id);
            if (kib == null)
            {
                // Knowledge placed in no knowledge base is available only to its creator or an
                // administrator.
                return knowledge.UserCreated == userId || permissionService.IsAdministrator(userId);
            }
            var kb = knowledgeService.GetKB(kib.KBId);
            if (kb == null)
            {
                // If the linked knowledge base record is missing, the result is false, even for
                // administrators and creators.
                return false;
            }

            if (knowledge.UserCreated == userId)
            {
                // The creator of the item passes for every permission key.
                return true;
            }

            //用户文库时自动拥有所有文章权限
            if (kb.TenantTypeId == TenantTypeIds.Instance().User())
            {
                // In a user-owned knowledge base, the wiki-view, attachment-view and
                // attachment-download keys are granted to any user. Other keys go to the owner
                // only, then to administrators. Example: user 4 asking to edit a wiki in user 9's
                // knowledge base, without having created it, gets false unless an administrator.
                if (
                    permissionItemKey == PermissionItemKeys.Instance().Wiki_View() ||
                    permissionItemKey == PermissionItemKeys.Instance().Attachment_View() ||
                    permissionItemKey == PermissionItemKeys.Instance().Attachment_Download()
                    )
                {
                    return true;
                }
                else
                {
                    //文库创建人
                    if (kb.OwnerId == userId)
                    {
                        return true;
                    }
                }
            }
            else
            {
                //如果拥有基础权限或者是当前团队成员，那么拥有所有权限
                if (this.permissionService.CheckUserPermission(userId, permissionItemKey, knowledge.Id, tenantTypeId,()=>userService.IsTeamMember(userId, kb.OwnerId)))
                {
                    return true;
                }

                // A leader of the knowledge base's owner passes, using the same userId rather than
                // the current user.
                if (this.isKBLeader(kb, userId))
                {
                    return true;
                }
            }
            // Everything else comes down to the administrator test for userId.
            return permissionService.IsAdministrator(userId);
        }

        private bool isKBLeader(KnowledgeBase kb)
        {
            // A convenience overload for the current user, used by checkKBPermission.
            return isKBLeader(kb, UserContext.CurrentUser.UserId);
        }

        private bool isKBLeader(KnowledgeBase kb,long userId)
        {
            // KnowledgeService is resolved from the container on each call instead of using the
            // knowledgeService field.
            return DIContainer.Resolve<KnowledgeService>().IsKBLeader(kb.TenantTypeId, kb.OwnerId, userId);
        }
        #endregion

        #region 消息
        /// <summary>
        /// 个人消息相关权限
        /// 当前登录用户只能查看或编辑其个人消息 
        /// </summary>
        public bool MessageCenter_Common(long ownerId)
        {
            // Only the owner of the messages passes. Administrators get no exception here.
            var user = UserContext.CurrentUser;

            if (user.UserId == ownerId)
                return true;

            return false;
        }
        #endregion

        /// <summary>
        /// This is true when the current user is the person in charge or a manager of the
        /// organization, or of any of its parent organizations. Example: a manager of parent
        /// organization 3 passes for organization 10 inside the loop.
        /// </summary>
        public bool IsOrganizationOrParentOrganizationManager(long organizationId)
        {
            var userId = UserContext.CurrentUser.UserId;
            // UserInCharge is read from the fetched organization directly, so organizationId must
            // exist.
            var organization = organizationService.Get(organizationId);
            //判断是否拥有组管理员权限
            if (organization.UserInCharge == userId)
            {
                return true;
            }
            //判断当前用户是否为负责人
            if (userService.IsTeamManager(userId, organizationId))//都采用userId
            {
                return true;
            }
            //遍历所有父亲部门是否有组管理员权限
            foreach (var org in organizationService.GetParentOrganizations(organizationId))
            {
                //判断是否拥有组管理员权限
                if (org.UserInCharge == userId)
                {
                    return true;
                }
                //判断当前用户是否为负责人
                if (userService.IsTeamManager(userId, org.Id))//都采用userId
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Managing a request is allowed only to its receivers. Administrators are not granted it
        /// here.
        /// </summary>
        public bool Request_Manage(long requestId)
        {
            var requestEntity = reqService.GetRequest(requestId);
            // A request with a null RequestReceivers list returns false. The current user's id is
            // compared against each receiver's UserId.
            if (requestEntity.RequestReceivers != null)
            {
                if (requestEntity.RequestReceivers.Any(n => n.UserId == UserContext.CurrentUser.UserId))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
