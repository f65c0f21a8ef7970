/*
 * Describes projects as a tenant type: a fixed display name, the backing table Project with key
 * column Id, and per-project name, URL and logo. Name and logo are looked up through the injected
 * project service. A missing project yields an empty string for name and logo instead of throwing.
 * Every project opens in the portal target and reports a page width of 0.
 */
using Brivivel.Core;
using Brivivel.Core.TenantTypes;
using Brivivel.Project.Extensions;
using Brivivel.Project.Models;
using Brivivel.Project.Services;

namespace Brivivel.Project.Providers
{
    public class ProjectTenantProvider : ITenantProvider
    {
        public ProjectService projectService { get; set; }

        public string TenantTypeId
        {
            get { return TenantTypeIds.Instance().Project(); }
        }

        public string TenantTypeName
        {
            get { return "项目"; }
        }

        public string TenantTableName
        {
            // Table and key names must agree with the TableName and PrimaryKey mapping on
            // ProjectEntity.
            get { return "Project"; }
        }

        public string TenantTableId
        {
            get { return "Id"; }
        }

        public string TenantName(long objectId)
        {
            var project = projectService.Get(objectId);
            if (project == null)
            {
                return string.Empty;
            }
            return project.Name;
        }

        public string TenantUrl(long objectId)
        {
            return SiteUrls.Instance().ProjectHome(objectId);
        }

        public string TenantLogo(long objectId)
        {
            var project = projectService.Get(objectId);
            if (project == null)
            {
                return string.Empty;
            }
            // The logo URL is built from the project's stored Logo value, not from objectId.
            return SiteUrls.Instance().ProjectLogo(project.Logo);
        }

        public PageTarget PageTarget(long objectId)
        {
            return Brivivel.Core.TenantTypes.PageTarget.Portal;
        }

        public int PageWidth(long objectId)
        {
            return 0;
        }
    }
}
