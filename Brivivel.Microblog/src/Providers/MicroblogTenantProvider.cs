/*
 * Describes microblog posts as a tenant type: its id, display name, backing table and key column,
 * and per-post link, name, logo and display settings. The mobile subclass inherits all of these
 * and adds a hash-route link for the mobile client.
 */
using Brivivel.Core;
using Brivivel.Core.Components.Users;
using Brivivel.Core.TenantTypes;
using Brivivel.Microblog.Extensions;
using Brivivel.Microblog.Services;

namespace Brivivel.Microblog.Providers
{
    /// <summary>
    /// Tenant metadata for posts; table and key column names must match the database schema.
    /// </summary>
    public class MicroblogTenantProvider : ITenantProvider
    {
        public string TenantTypeId
        {
            get { return TenantTypeIds.Instance().Microblog(); }
        }

        public string TenantTypeName
        {
            get { return "微博"; }
        }

        public string TenantTableName
        {
            get { return "Microblog"; }
        }

        public string TenantTableId
        {
            get { return "Id"; }
        }

        /// <summary>
        /// No per-post name or logo is supplied; both this and TenantLogo return an empty string
        /// for any id.
        /// </summary>
        public string TenantName(long objectId)
        {
            return string.Empty;
        }

        public string TenantUrl(long objectId)
        {
            return SiteUrls.Instance().MicroblogDetail(objectId);
        }

        public string TenantLogo(long objectId)
        {
            return string.Empty;
        }

        /// <summary>
        /// Every post gets the Blank page target and a fixed width of 580, whatever the id.
        /// </summary>
        public PageTarget PageTarget(long objectId)
        {
            return Brivivel.Core.TenantTypes.PageTarget.Blank;
        }

        public int PageWidth(long objectId)
        {
            return 580;
        }
    }

    /// <summary>
    /// Mobile links use a client-side hash route rather than a server URL.
    /// </summary>
    public class MicroblogMobileTenantProvider : MicroblogTenantProvider, IMobileTenantProvider
    {
        public string MobileTenantUrl(long tenantId)
        {
            // For id 42 this gives /mobile#/MicroblogDetail/42.
            return string.Format("/mobile#/MicroblogDetail/{0}", tenantId);
        }
    }
}
