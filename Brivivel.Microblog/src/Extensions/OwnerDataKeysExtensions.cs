/*
 * Adds a fixed owner data key string, MicroblogCount, to OwnerDataKeys for microblog counts.
 */
using Brivivel.Core.Components.OwnerDatas;
using Brivivel.Core.TenantTypes;
using Brivivel.Microblog.Extensions;

namespace Brivivel.Microblog.Extensions
{
   public static class OwnerDataKeysExtensions
    {
        public static string MicroblogCount(this OwnerDataKeys ownerDataKeys)
        {
            return "MicroblogCount";
        }
    }
}
