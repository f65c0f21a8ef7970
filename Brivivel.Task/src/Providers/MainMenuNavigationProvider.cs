/*
 * Registers one main-menu entry, 任务, that links to UserCalendarTasks on the Task controller in
 * this area with the icon-signup icon. MenuName ties it to MenuNames.Instance().MainMenu(), and
 * routeValues is not read.
 */
using Brivivel.Core.UI;
using Brivivel.UI.Navigations;
using System.Web.Routing;

namespace Brivivel.Task.Providers
{
    public class MainMenuNavigationProvider : INavigationProvider
    {
        public string MenuName
        {
            get
            {
                return MenuNames.Instance().MainMenu();
            }
        }

        public void BuildMenu(NavigationBuilder builder, RouteValueDictionary routeValues = null)
        {
            builder.Add("任务", 1, item => item
                    .Action("UserCalendarTasks", "Task", RouteRegistration.Area)
                    .Icon("icon-signup")
                );
        }
    }
}
