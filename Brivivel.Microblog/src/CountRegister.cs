/*
 * Registers the microblog tenant type with the counting component; CountType and StageDays both
 * return null, so no count type and no stage-day windows are supplied for it.
 */
using Brivivel.Core.Components.Counting;
using Brivivel.Microblog.Extensions;
using Brivivel.Core.TenantTypes;

namespace Brivivel.Microblog
{
    public class CountRegister : ICountRegister
    {
        public string TenantTypeId
        {
            get
            {
                return TenantTypeIdsExtensions.Microblog(TenantTypeIds.Instance());
            }
        }

        public string CountType
        {
            get
            {
                return null;
            }
        }

        public int[] StageDays
        {
            get
            {
                return null;
            }
        }
    }
}
