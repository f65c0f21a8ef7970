/*
 * Registers the Attachment tenant type with the counting component, for every count type and with
 * no stage days.
 */
using Brivivel.Core.Components.Counting;

namespace Brivivel.Core.Components.Attachments {
    public class AttachmentCountRegister : ICountRegister {
        public string TenantTypeId {
            get { return TenantTypeIdsExtensions.Attachment(TenantTypes.TenantTypeIds.Instance()); }
        }

        public string CountType {
            get { return null; }//此处返回null，表示对应于TenantTypeId中的任意CountType
        }

        public int[] StageDays {
            get { return null; }//此处返回null，表示无阶梯
        }
    }
}
