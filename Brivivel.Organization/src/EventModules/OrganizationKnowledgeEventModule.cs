/*
 * Keeps an organization's team knowledge base in step with the organization after an update or
 * delete. RegisterEventHandler hooks Organization_After onto the organization event bus. The
 * handler finds the team base by organization id and stops when there is none. Updates grant or
 * revoke registered-user access to match the public flag. Deletes drop the organization's
 * permissions, then archive a non-empty base under the parent's base or delete an empty one.
 */
using Brivivel.Core.Components.KnowledgeManagement;
using Brivivel.Core.Components.KnowledgeManagement.Models;
using Brivivel.Core.Components.Organizations;
using Brivivel.Core.Components.Permissions;
using Brivivel.Core.Components.Permissions.Models;
using Brivivel.Core.TenantTypes;
using Brivivel.Environment;
using Brivivel.Events;
using System.Linq;
using System.Web;

using Brivivel.Core.Components.Attachments;
using Brivivel.Core.Components.Wikies;

namespace Brivivel.Organization.EventModules
{
    public class OrganizationKnowledgeEventModule : IEventModule
    {
        public KnowledgeService knowledgeService
        {
            get;
            set;
        }

        public PermissionService permissionService
        {
            get;
            set;
        }

        public OrganizationService organizationService
        {
            get;
            set;
        }

        public void RegisterEventHandler()
        {
            // Runs after each organization operation; operation types other than update and delete
            // match neither branch and are ignored.
            EventBus<Core.Components.Organizations.Organization>.Instance().After += new CommonEventHandler<Core.Components.Organizations.Organization, CommonEventArgs>(Organization_After);
        }

        private void Organization_After(Core.Components.Organizations.Organization org, CommonEventArgs eventArgs)
        {

            if (eventArgs.EventOperationType == EventOperationType.Instance().Update())
            {
                var kb = this.knowledgeService.GetTeamKB(org.Id, TenantTypeIds.Instance().Organization());
                if (kb == null)
                    return;
                if (org.IsPublic)
                {
                    this.AddPublicRole(kb.Id);
                }
                else
                {
                    // Private organization: removes the registered-user role's permissions on the
                    // base.
                    this.permissionService.RemovePermissionInRole(RoleNames.Instance().RegistedUser(), kb.Id, TenantTypeIds.Instance().KnowledgeBase());
                }
            }
            else if (eventArgs.EventOperationType == EventOperationType.Instance().Delete())
            {
                var kb = this.knowledgeService.GetTeamKB(org.Id, TenantTypeIds.Instance().Organization());
                if (kb == null)
                    return;
                //只删除PermissionInOwner与PermissionInRole里的权限，PermissionInKB里的权限不用删除
                this.permissionService.RemovePermissionInOwner(org.Id);
                this.permissionService.RemovePermissionInRole(org.Id, TenantTypeIds.Instance().Organization());
                // Any knowledge item or direct child base keeps the base as an archive. For
                // example, 0 items and 2 child bases still archives it, and only 0 and 0 deletes
                // it.
                var kCount = this.knowledgeService.GetKnowledgeInBaseByKBId(kb.Id, null).Count();
                var kbCount = this.knowledgeService.GetChildKBs(kb.Id, false).Count();
                if (kCount > 0 || kbCount > 0)
                {
                    // Adds a fixed archive prefix to the name and makes the base inherit
                    // permissions and no longer built in, so its access follows wherever it is
                    // moved.
                    kb.Name = "文库存档-" + kb.Name;
                    kb.InheritPermission = true;
                    kb.IsBuiltIn = false;
                    this.knowledgeService.UpdateKB(kb);
                    // The true flag, unlike the false used for counting above, selects the child
                    // bases that are switched to inherited permissions here.
                    var childKBs = this.knowledgeService.GetChildKBs(kb.Id, true);
                    foreach (var childKB in childKBs)
                    {
                        childKB.InheritPermission = true;
                        this.knowledgeService.UpdateKB(childKB);
                    }
                    // Moves the archive under the parent organization's team base only if that
                    // base exists; otherwise the archive stays in place.
                    var parentKB = this.knowledgeService.GetTeamKB(org.ParentId, TenantTypeIds.Instance().Organization());
                    if (parentKB != null)
                        this.knowledgeService.MoveKB(kb.Id, parentKB.Id);
                }
                else
                {
                    this.knowledgeService.DeleteKB(kb, false);
                }
            }
        }

        /// <summary>
        /// Grants the registered-user role four permissions on the given base: knowledge base view,
        /// attachment view, attachment download and wiki view, with one AddPermissionInRole call
        /// per key.
        /// </summary>
        private void AddPublicRole(long kbId)
        {
            PermissionInRole perm;
            var itemKeys = new string[] { 
                PermissionItemKeys.Instance().KB_View(), 
                PermissionItemKeys.Instance().Attachment_View(),
                PermissionItemKeys.Instance().Attachment_Download(),
                PermissionItemKeys.Instance().Wiki_View()
            };
            foreach (var key in itemKeys)
            {
                perm = new PermissionInRole
                {
                    PermissionItemKey = key,
                    ReferenceId = kbId,
                    ReferenceTenantTypeId = TenantTypeIds.Instance().KnowledgeBase(),
                    RoleName = RoleNames.Instance().RegistedUser()
                };
                this.permissionService.AddPermissionInRole(perm);
            }
        }
    }
}
