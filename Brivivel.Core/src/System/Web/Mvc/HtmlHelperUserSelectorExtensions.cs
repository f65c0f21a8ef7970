/*
 * Builds a person and department picker: it loads the users and organizations that are already
 * selected through services resolved from the DI container, turns them into JSON and renders the
 * "UserSelector" editor template. UserSelector and TeamSelector both delegate to UserTeamSelector
 * with includeAll set to false, so the selector type alone decides what gets loaded. Settings
 * reach the template through the helper's ViewData, and the selected items reach it through an
 * orgUsers entry of additional view data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Helpers;
using System.Web.Mvc.Html;
using Brivivel.Core.Components.Users;

namespace System.Web.Mvc
{
    /// <summary>
    /// 选择人员或部门的控件
    /// </summary>
    public static class HtmlHelperUserSelectorExtensions
    {
        /// <summary>
        /// 用户选择控件
        /// </summary>
        /// <param name="htmlHelper"></param>
        /// <param name="name">name</param>
        /// <param name="width">控件宽度</param>
        /// <param name="topNumber">可选择的数量,大于0则为可以选择多个，0则为可选择任意多个</param>
        /// <param name="selectedUserIds">已经选中的人员Id</param>
        /// <returns></returns>
        public static MvcHtmlString UserSelector(this HtmlHelper htmlHelper, string name, int width = 400, int topNumber = 1, params long[] selectedUserIds)
        {
            // With includeAll false and type User, only users are loaded. topNumber defaults to 1
            // here, unlike the 0 default of UserTeamSelector.
            return UserTeamSelector(htmlHelper, name, topNumber, selectedUserIds, null, false, width, SelectorType.User);
        }

        /// <summary>
        /// 部门选择控件
        /// </summary>
        /// <param name="htmlHelper"></param>
        /// <param name="name">name</param>
        /// <param name="width">控件宽度</param>
        /// <param name="topNumber">可选择的数量,大于0则为可以选择多个，0则为可选择任意多个</param>
        /// <param name="selectedOrganizationIds">已选择的部门Id</param>
        /// <param name="selectorType">选择类型</param>
        /// <returns></returns>
        public static MvcHtmlString TeamSelector(this HtmlHelper htmlHelper, string name,
            IEnumerable<long> selectedOrganizationIds = null, int width = 300,
            SelectorType selectorType = SelectorType.Team, int topNumber = 1)
        {
            // With includeAll false, organizations load only for the Team or Organization types.
            // Passing User loads users instead and leaves selectedOrganizationIds unused.
            return UserTeamSelector(htmlHelper, name, topNumber, null, selectedOrganizationIds, false, width, selectorType);
        }

        /// <summary>
        /// 人员、部门选择控件
        /// </summary>
        /// <param name="htmlHelper"></param>
        /// <param name="name">name</param>
        /// <param name="width">控件宽度</param>
        /// <param name="topNumber">可选择的数量,大于0则为可以选择多个，0则为可选择任意多个</param>
        /// <param name="selectedUserIds">已经选中的人员Id</param>
        /// <param name="selectedOrganizationIds">已经选中的部门Id</param>
        /// <param name="includeAll">是否包括人员和部门，如果该项为false，则专用于为选择部门</param>
        /// <param name="selectorType">选择类型</param>
        /// <returns></returns>
        public static MvcHtmlString UserTeamSelector(this HtmlHelper htmlHelper, string name, int topNumber = 0,
            IEnumerable<long> selectedUserIds = null, IEnumerable<long> selectedOrganizationIds = null,
            bool includeAll = true, int width = 400, SelectorType selectorType = SelectorType.Team)
        {
            // Null lists become empty so that the service calls below get a sequence rather than
            // null.
            if (selectedUserIds == null)
            {
                selectedUserIds = new List<long>();
            }

            if (selectedOrganizationIds == null)
            {
                selectedOrganizationIds = new List<long>();
            }

            var userService = Brivivel.Environment.DIContainer.Resolve<UserService>();
            var source = new List<object>();
            // For example, the defaults (includeAll true, Team) load both users and organizations,
            // while UserSelector's arguments (false, User) run only this branch.
            if (includeAll || selectorType == SelectorType.User)
            {
                // User items and organization items carry different property names in the JSON
                // (UserId/TrueName versus Id/Name), and the template tells them apart by the type
                // field.
                source.AddRange(userService.GetUsers(selectedUserIds).Select(n => new { n.UserId, n.TrueName, type = "user" }));
            }

            if (includeAll || selectorType != SelectorType.User)
            {
                // Even with includeAll true, the User type fails this test, so no organizations
                // are added. Any type other than Team or Organization adds none.
                if (selectorType == SelectorType.Team || selectorType == SelectorType.Organization)
                {
                    var organizationService = Brivivel.Environment.DIContainer.Resolve<Brivivel.Core.Components.Organizations.OrganizationService>();
                    source.AddRange(organizationService.Gets(selectedOrganizationIds).Select(n => new { n.Id, n.Name, type = "organization" }));
                }
            }

            // These entries are written to the helper's shared ViewData before rendering so that
            // the template can read them, and they replace any existing values under the same
            // keys.
            htmlHelper.ViewData["name"] = name;
            htmlHelper.ViewData["topNumber"] = topNumber;
            htmlHelper.ViewData["width"] = width;
            htmlHelper.ViewData["selectorType"] = selectorType;
            htmlHelper.ViewData["includeAll"] = includeAll;
            // The selected items travel as a single JSON string under orgUsers in the additional
            // view data.
            return EditorExtensions.EditorForModel(htmlHelper, "UserSelector",
                new
                {
                    orgUsers = Json.Encode(source)
                });
        }
    }
}
