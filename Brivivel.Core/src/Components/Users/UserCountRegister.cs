/*
 * Declares counting for the user tenant type: reputation-point counts tracked over a single 30-day
 * stage, with each property building its value on every read.
 */
using Brivivel.Core.Components.Points;
using Brivivel.Core.TenantTypes;

namespace Brivivel.Core.Components.Users
{
    public class UserCountRegister : Counting.ICountRegister
    {
        public string TenantTypeId
        {
            get { return TenantTypeIdsExtensions.User(TenantTypeIds.Instance()); }
        }

        public string CountType
        {
            get { return Counting.CountTypes.Instance().ReputationPointCount(); }
        }

        public int[] StageDays
        {
            get { return new int[] { 30 }; }
        }
    }
}
