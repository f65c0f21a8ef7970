namespace Brivivel.Core.UI
{
    /// <summary>
    /// The names of the site's menus: a navigation provider builds into the menu whose name it
    /// gives, and a page builds a menu by the same name.
    /// </summary>
    public class MenuNames
    {
        private static readonly MenuNames instance = new MenuNames();

        private MenuNames()
        {
        }

        public static MenuNames Instance()
        {
            return instance;
        }

        /// <summary>主菜单</summary>
        public string MainMenu()
        {
            return "MainMenu";
        }

        /// <summary>后台管理菜单（后台导航与面包屑都由它构建）</summary>
        public string AdminMenu()
        {
            return "ControlPanel";
        }

        /// <summary>移动端菜单</summary>
        public string Mobile()
        {
            return "Mobile";
        }

        /// <summary>信息流菜单</summary>
        public string InformationFlow()
        {
            return "InformationFlow";
        }

        /// <summary>快速发布菜单</summary>
        public string QuickPublish()
        {
            return "QuickPublish";
        }

        /// <summary>快速搜索菜单</summary>
        public string QuickSearch()
        {
            return "QuickSearch";
        }
    }
}
