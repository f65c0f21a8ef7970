/*
 * Carries the reference id and tenant type id of a reference whose permission grants were updated;
 * the base receives an empty string.
 */
using Brivivel.Events;

namespace Brivivel.Core.Components.Permissions
{
    public class UpdatePermissionEventArgs: CommonEventArgs
    {
        public UpdatePermissionEventArgs(long referenceId, string referenceTenantTypeId)
            : base(string.Empty)
        {
            ReferenceId = referenceId;
            ReferenceTenantTypeId = referenceTenantTypeId;
        }

        public long ReferenceId { get; set; }

        public string ReferenceTenantTypeId { get; set; }
    }
}
