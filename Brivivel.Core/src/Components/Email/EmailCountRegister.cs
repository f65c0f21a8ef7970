/*
 * Registers one counter for the email tenant type: the outbox use count, kept for a single stage
 * of one day.
 */
using Brivivel.Core.Components.Counting;
using Brivivel.Core.TenantTypes;

namespace Brivivel.Core.Components.Email
{
    /// <summary>
    /// 邮箱文件夹计数。
    /// </summary>
    public class EmailCountRegister : ICountRegister
    {
        /// <summary>
        /// 租户类型ID
        /// </summary>
        public string TenantTypeId
        {
            get { return TenantTypeIds.Instance().Email(); }
        }

        /// <summary>
        /// 计数类型
        /// </summary>
        public string CountType
        {
            get { return CountTypes.Instance().EmailOutboxUseCount(); }
        }

        /// <summary>
        /// 需要记录的天数。
        /// </summary>
        public int[] StageDays
        {
            get 
            {
                // A new one-element array is built on each read, so a caller that changes it does
                // not affect later reads.
                return new int[] { 1 };            
            }
        }
    }
}
