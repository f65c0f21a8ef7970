/*
 * Describes organizations as a tenant type for the core tenant system: type id, display name,
 * backing table and key column, plus a per-object name, URL and logo. Name and logo load the
 * organization and return an empty string when none exists. The URL is built from the id without a
 * lookup. Page target and width are fixed values.
 */
using Brivivel.Core.TenantTypes;
using Brivivel.Mvc.Routes;
using System.Web.Routing;
using Brivivel.Core.Components.Organizations;

namespace Brivivel.Organization.Providers
{
    public class OrganizationTenantProvider : ITenantProvider
    {
        public OrganizationService organizationService
        {
            get;
            set;
        }
        public string TenantTypeId
        {
            get { return TenantTypeIds.Instance().Organization(); }
        }

        public string TenantTypeName
        {
            get { return "部门"; }
        }

        /// <summary>
        /// Table and key column where organization tenants are stored: table Organization, column
        /// Id.
        /// </summary>
        public string TenantTableName
        {
            get { return "Organization"; }
        }

        public string TenantTableId
        {
            get { return "Id"; }
        }

        public string TenantName(long objectId)
        {
            Core.Components.Organizations.Organization organization = this.organizationService.Get(objectId);
            if (organization == null)
            {
                return string.Empty;
            }
            return organization.Name;
        }

        public string TenantUrl(long objectId)
        {
            return CachedUrlHelper.Action("Home", "Organization", RouteRegistration.Area, new RouteValueDictionary { { "id", objectId } });
        }

        public string TenantLogo(long objectId)
        {
            Core.Components.Organizations.Organization organization = this.organizationService.Get(objectId);
            if (organization == null)
            {
                return string.Empty;
            }
            return Core.SiteUrls.Instance().OrganizationLogo(organization.Logo, true);
        }

        public PageTarget PageTarget(long objectId)
        {
            // Returns PageTarget.None here, and a width of 0 below, for every organization
            // regardless of the id.
            return Core.TenantTypes.PageTarget.None;
        }

        public int PageWidth(long objectId)
        {
            return 0;
        }
    }
}
