/*
 * Adds an organization group to the admin menu at position 6, with a sitemap icon. It has three
 * entries, ordered 1 to 3, that link to the OrganizationAdmin actions for departments and users,
 * roles and positions.
 */
using Brivivel.Core.UI;
using Brivivel.UI.Navigations;
using System.Web.Routing;

namespace Brivivel.Organization.Providers
{
    public class AdminMenuNavigationProvider : INavigationProvider
    {
        public string MenuName { get { return MenuNames.Instance().AdminMenu(); } }

        public void BuildMenu(NavigationBuilder builder, RouteValueDictionary routeValues = null)
        {
            builder.Add("组织", 6, item => item
                .Icon("icon-sitemap")
            .Add("部门与用户", 1, menu => menu.Action("OrganizationManage", "OrganizationAdmin", RouteRegistration.Area))
            .Add("角色管理", 2, menu => menu.Action("RolesManage", "OrganizationAdmin", RouteRegistration.Area))
            .Add("职位管理", 3, menu => menu.Action("ManagePositions", "OrganizationAdmin", RouteRegistration.Area)));
        }
    }
}
