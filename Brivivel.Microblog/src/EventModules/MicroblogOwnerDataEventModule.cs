/*
 * Listens on the post event bus and keeps a per-owner post counter in owner data in step with
 * posts. A create adds one to the author's count under the user tenant type. When the post's
 * tenant type is not the user type, it also adds one under that tenant type and OwnerId. A delete
 * applies the same two steps with -1, and other operation types change nothing. Counts move only
 * for events raised after RegisterEventHandler has attached the handler.
 */
using Brivivel.Core.Components.OwnerDatas;
using Brivivel.Events;
using Brivivel.Microblog.Extensions;
using Brivivel.Microblog.Models;
using Brivivel.Core.Components.Users;

namespace Brivivel.Microblog.EventModules
{
    /// <summary>
    /// Keeps the post count in step: one for the author and, for team posts, one for the owning
    /// team.
    /// </summary>
    public class MicroblogOwnerDataEventModule : IEventModule
    {
       public OwnerDataService  ownerDataService{get;set;}

        public void RegisterEventHandler()
        {
            EventBus<MicroblogEntity>.Instance().After += new CommonEventHandler<MicroblogEntity,CommonEventArgs>(MicroblogOwnerDataModule_After);
        }
        private void MicroblogOwnerDataModule_After(MicroblogEntity microblog, CommonEventArgs eventArgs)
        {
            if (eventArgs.EventOperationType == EventOperationType.Instance().Create())
            {
                this.ownerDataService.AddLong(microblog.UserId, Core.Components.Users.TenantTypeIdsExtensions.User(Core.TenantTypes.TenantTypeIds.Instance()),
                    OwnerDataKeysExtensions.MicroblogCount(Core.Components.OwnerDatas.OwnerDataKeys.Instance()), 1);

                // For user-owned posts the owner is the author, so a second increment would count
                // the post twice.
                if (microblog.TenantTypeId != Core.Components.Users.TenantTypeIdsExtensions.User(Core.TenantTypes.TenantTypeIds.Instance()))
                {
                    this.ownerDataService.AddLong(microblog.OwnerId, microblog.TenantTypeId,
                        OwnerDataKeysExtensions.MicroblogCount(Core.Components.OwnerDatas.OwnerDataKeys.Instance()), 1);
                }
            }
            else if (eventArgs.EventOperationType == EventOperationType.Instance().Delete())
            {
                // Delete mirrors create step for step, so a post that is created and later deleted
                // leaves both counters where they started.
                this.ownerDataService.AddLong(microblog.UserId, Core.Components.Users.TenantTypeIdsExtensions.User(Core.TenantTypes.TenantTypeIds.Instance()),
                    OwnerDataKeysExtensions.MicroblogCount(Core.Components.OwnerDatas.OwnerDataKeys.Instance()), -1);

                // This is the same test as on create, read from the deleted entity, so the -1
                // lands on the same owner counter that the +1 did only if TenantTypeId and OwnerId
                // are unchanged.
                if (microblog.TenantTypeId != Core.Components.Users.TenantTypeIdsExtensions.User(Core.TenantTypes.TenantTypeIds.Instance()))
                {
                    this.ownerDataService.AddLong(microblog.OwnerId, microblog.TenantTypeId,
                        OwnerDataKeysExtensions.MicroblogCount(Core.Components.OwnerDatas.OwnerDataKeys.Instance()), -1);
                }
            }
        }
    }
}
