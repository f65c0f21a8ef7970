/*
 * Propagates permission changes made on a knowledge base to the objects inside it. After an
 * UpdatePermissionEventArgs event for a KnowledgeBase reference, it reads that base's current role
 * or owner permissions once. It writes the same set onto each knowledge item in the base and each
 * child base returned by GetChildKBs, skipping any that have InheritPermission off. Events for
 * other tenant types, and operations other than the two handled names, do nothing.
 */
using Brivivel.Core.Components.Attachments;
using Brivivel.Core.Components.KnowledgeManagement;
using Brivivel.Core.Components.Organizations;
using Brivivel.Core.Components.Permissions;
using Brivivel.Core.Components.Wikies;
using Brivivel.Core.TenantTypes;
using Brivivel.Events;

namespace Brivivel.Core.Components.KnowledgeManagement.EventModules
{
    public class KnowledgePermissionEventModule : IEventModule
    {
        public KnowledgeService knowledgeService { get; set; }

        public PermissionService permissionService { get; set; }
        public OrganizationService organizationService { get; set; }
        public WikiService wikiService { get; set; }
        public AttachmentService attachmentService { get; set; }

        #region IEventModule 成员

        public void RegisterEventHandler()
        {

            EventBus<string, Permissions.UpdatePermissionEventArgs>
                .Instance()
                .After += UpdateReferencePermission;

        }

        /// <summary>
        /// 知识库的权限变更之后，将知识库内其他对象的权限也做变更
        /// </summary>
        /// <param name="operation"></param>
        /// <param name="eventArgs"></param>
        private void UpdateReferencePermission(string operation, Permissions.UpdatePermissionEventArgs eventArgs)
        {
            // Only knowledge bases propagate; the base is loaded for the id used to find its items
            // and children.
            if (eventArgs.ReferenceTenantTypeId == TenantTypeIds.Instance().KnowledgeBase())
            {
                var kb = knowledgeService.GetKB(eventArgs.ReferenceId);
                if (operation == "UpdatePermissionInRole")
                {
                    // The role permissions are read from the base after its change, then reused
                    // unchanged for every inheriting target.
                    var permissionsInRole = permissionService.GetPermissionInRoles(referenceId: eventArgs.ReferenceId, referencetenantTypeId: eventArgs.ReferenceTenantTypeId);

                    //更新平铺知识
                    var items = knowledgeService.GetKnowledgeInBaseByKBId(kb.Id);
                    foreach (var item in items)
                    {
                        // Items with InheritPermission false keep their own role permissions; each
                        // target is updated under its own KnowledgeId and TenantTypeId.
                        if (item.InheritPermission)
                        {
                            permissionService.UpdatePermissionInRole(item.KnowledgeId, item.TenantTypeId, permissionsInRole);
                        }
                    }
                    //更新下级知识库
                    var childKBs = knowledgeService.GetChildKBs(kb.Id, false);
                    foreach (var childKB in childKBs)
                    {
                        if (childKB.InheritPermission)
                        {
                            // Child bases are updated under the KnowledgeBase tenant type.
                            permissionService.UpdatePermissionInRole(childKB.Id, TenantTypeIds.Instance().KnowledgeBase(), permissionsInRole);
                        }
                    }

                }
                else if (operation == "UpdatePermissionInOwner")
                {
                    // Same flow as the role branch, but owner permissions are read with
                    // GetPermissionInOwners and written with UpdatePermissionInOwner.
                    var permissionsInOwner = permissionService.GetPermissionInOwners( referenceId: eventArgs.ReferenceId, referencetenantTypeId: eventArgs.ReferenceTenantTypeId);

                    //更新平铺知识
                    var items = knowledgeService.GetKnowledgeInBaseByKBId(kb.Id);
                    foreach (var item in items)
                    {
                        if (item.InheritPermission)
                        {
                            permissionService.UpdatePermissionInOwner(item.KnowledgeId, item.TenantTypeId, permissionsInOwner);
                        }
                    }
                    //更新下级知识库
                    var childKBs = knowledgeService.GetChildKBs(kb.Id, false);
                    foreach (var childKB in childKBs)
                    {
                        if (childKB.InheritPermission)
                        {
                            permissionService.UpdatePermissionInOwner(childKB.Id, TenantTypeIds.Instance().KnowledgeBase(), permissionsInOwner);
                        }
                    }
                }
            }
        }




        #endregion
    }
}
