/*
 * Registers the KB area's routes. Its Area value also builds the script template path used by the
 * activity providers, which gives ~/Applications/Brivivel.KB/Scripts/AcitivityTemplate.js.
 */
using System.Web.Mvc;
using Brivivel.Core;

namespace Brivivel.KB
{
    /// <summary>
    /// Registers the knowledge-base area routes under the "Brivivel.KB" area name.
    /// </summary>
    public class RouteRegistration : AreaRegistration
    {
        public static readonly string Area = "Brivivel.KB";
        public override string AreaName
        {
            get
            {
                return Area;
            }
        }

        public override void RegisterArea(AreaRegistrationContext context)
        {
            context.MapRoute("Brivivel.KB.Index", "KB", new { area = "KB", controller = "KB", action = "KnowledgeBase" });//知识库首页
            context.MapRoute("Brivivel.KB.Directory2", "KB", new { area = "KB", controller = "KB", action = "KnowledgeBase" });
            // Routes are tried in order, so the numeric id routes must come before KB/{action}.
            // KB/42 or KB/{42} match here, while KB/s-7 fails the digit constraint and falls to
            // the subject route.
            context.MapRoute("Brivivel.KB.Directory", "KB/{kbId}", new { area = "KB", controller = "KB", action = "KnowledgeBase" }, new { kbId = "(\\d+)|(\\{\\d+\\})" });//知识库
            context.MapRoute("Brivivel.KB.Subject", "KB/s-{tagId}", new { area = "KB", controller = "KB", action = "Subject" }, new { tagId = "(\\d+)|(\\{\\d+\\})" });//专题
            // This mobile wiki detail route targets the Mobile controller and accepts only digit
            // ids, such as M/Wiki/15.
            context.MapRoute("Brivivel.Mobile.Wiki.Detail", "M/Wiki/{wikiId}", new { area = "Mobile", controller = "Mobile", action = "WikiDetailData" }, new { wikiId = @"\d+" });
            context.MapRoute("Brivivel.KB.Default1", "KB/{action}",new { area="KB", controller = "KB" });
            context.MapRoute("Brivivel.KB.Default2", "KB/{controller}/{action}");
        }
    }
}
