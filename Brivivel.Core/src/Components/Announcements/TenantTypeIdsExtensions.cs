/*
 * Extension method on TenantTypeIds giving the fixed tenant type string "Announcement" used by
 * announcement counting.
 */
using Brivivel.Core.TenantTypes;

namespace Brivivel.Core.Components.Announcements
{
    public static class TenantTypeIdsExtensions
    {
        public static string Announcement(this TenantTypeIds tenantTypeIds)
        {
            return "Announcement";
        }
    }
}
