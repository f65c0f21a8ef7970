/*
 * Keeps the permissions on a project's team knowledge base in step with the project, using event
 * bus handlers attached in RegisterEventHandler. After an update, a public project grants the
 * registered-user role view and download items on the knowledge base, and a private one has that
 * role's permissions on it removed. After a deletion, permissions tied to the project are removed
 * and the knowledge base is deleted. Both handlers return early when the project has no team
 * knowledge base.
 */
using Brivivel.Core.Components.Attachments;
using Brivivel.Core.Components.KnowledgeManagement;
using Brivivel.Core.Components.Permissions;
using Brivivel.Core.Components.Wikies;
using Brivivel.Core.TenantTypes;
using Brivivel.Events;
using Brivivel.Project.Models;
using Brivivel.Project.Extensions;

namespace Brivivel.Projects.EventModules
{
    public class ProjectKnowledgeEventModule : IEventModule
    {
        public KnowledgeService knowledgeService { get; set; }
        public PermissionService permissionService { get; set; }

        /// <summary>
        /// Each call attaches the handlers again, so calling it twice would run every handler twice
        /// per event.
        /// </summary>
        public void RegisterEventHandler()
        {
            //项目删除时的事件
            EventBus<ProjectEntity, ProjectDeleteEventArgs>.Instance().After += ProjectDelete_After;
            //项目更新时的事件
            EventBus<ProjectEntity, ProjectUpdateEventArgs>.Instance().After += ProjectUpdate_After;
        }

        private void ProjectUpdate_After(ProjectEntity project, ProjectUpdateEventArgs projectEventArgs)
        {
            var kb = knowledgeService.GetTeamKB(project.Id, TenantTypeIds.Instance().Project());
            if (kb == null)
            {
                return;
            }
            if (project.IsPublic)
            {
                // Runs on every update of a public project, not only when visibility changes, so
                // the grants are requested again each time.
                AddPublicRole(kb.Id);
            }
            else //项目为私有时，移除registeruser角色下的知识库权限
            {
                permissionService.RemovePermissionInRole(RoleNames.Instance().RegistedUser(), kb.Id, TenantTypeIds.Instance().KnowledgeBase());
            }
        }

        private void ProjectDelete_After(ProjectEntity project, ProjectDeleteEventArgs projectEventArgs)
        {
            var kb = knowledgeService.GetTeamKB(project.Id, TenantTypeIds.Instance().Project());
            if (kb == null)
            {
                return;
            }
            // Permissions keyed on the project id are removed first; the knowledge base itself is
            // deleted last.
            permissionService.RemovePermissionInOwner(project.Id);
            permissionService.RemovePermissionInRole(project.Id, TenantTypeIds.Instance().Project());
            knowledgeService.DeleteKB(kb, true);
        }

        private void AddPublicRole(long kbId)
        {
            // The four items the registered-user role receives on a public project's knowledge
            // base. The private branch removes that role's permissions on the same knowledge base.
            var permissionItemKeys = new string[] { 
                    PermissionItemKeys.Instance().KB_View(),
                    PermissionItemKeys.Instance().Wiki_View(),
                    PermissionItemKeys.Instance().Attachment_View(),
                    PermissionItemKeys.Instance().Attachment_Download()
                };
            foreach (string itemKey in permissionItemKeys)
            {
                Brivivel.Core.Components.Permissions.Models.PermissionInRole permissionInRole = new Brivivel.Core.Components.Permissions.Models.PermissionInRole
                {
                    PermissionItemKey = itemKey,
                    ReferenceId = kbId,
                    ReferenceTenantTypeId = TenantTypeIds.Instance().KnowledgeBase(),
                    RoleName = RoleNames.Instance().RegistedUser()
                };
                permissionService.AddPermissionInRole(permissionInRole);
            }
        }
    }
}
