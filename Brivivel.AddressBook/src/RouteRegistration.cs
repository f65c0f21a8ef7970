/*
 * Registers the Brivivel.AddressBook area and its routes. The Area string is also used by the URL
 * helpers and menu providers to target this area.
 */
using System;
using System.Web.Mvc;
using Brivivel.Core;

namespace Brivivel.AddressBook
{
    public class RouteRegistration : AreaRegistration 
    {
        public static readonly string Area = "Brivivel.AddressBook";

        /// <summary>
        /// <see cref="Extensions.SiteUrlsExtensions" />添加了和路由相关的辅助方法
        /// </summary>
        public override string AreaName
        {
            get { return Area; }
        }

        public override void RegisterArea(AreaRegistrationContext context)
        {
            // Routes are tried in the order registered. The bare AddressBook path maps to Index. A
            // path such as AddressBook/SearchUsers matches the second route with the controller
            // defaulted. The third route needs both controller and action segments.
            context.MapRoute(
                "Brivivel.AddressBook.Index", 
                "AddressBook",
                new { controller = "AddressBook", action = "Index" }
                );

            context.MapRoute(
                "Brivivel.AddressBook.Default1",
                "AddressBook/{action}",
                new {controller = "AddressBook"}
                );

            context.MapRoute(
                "Brivivel.AddressBook.Default2",
                "AddressBook/{controller}/{action}");
        }
    }
}
