/*
 * Renders a user-and-team selector by putting its options into the helper's ViewData and then
 * rendering the editor template named UserAndTeamSelector for the current model.
 */
using System.Web.Mvc.Html;

namespace System.Web.Mvc
{
    /// <summary>HTML辅助类扩展，用户和团队选择器
    /// </summary>
    public static class HtmlHelperUserAndTeamExtensions
    {
        /// <summary>用户和团队选择器控件</summary>
        /// <param name="htmlHelper">HTML辅助类</param>
        /// <param name="elementId">元素控件的Id</param>
        /// <param name="callback">回调方法，将一个对象传给Callback方法。如果不给该参数赋值，则表示将返回值回调给输入框。</param>
        /// <param name="iconSize">呈现的图标大小。默认2（大图），可选值1（中图）3（小图）</param>
        /// <param name="showTeam">是否显示团队。如果共享是个人，则不显示团队。</param>
        /// <returns>返回HTML标签</returns>
        public static MvcHtmlString UserAndTeamSelector(this HtmlHelper htmlHelper, string elementId, string callback = null, int iconSize = 2, bool showTeam = true)
        {
            // The four keys live on the view's shared ViewData, so a later call replaces them, and
            // the template must read them while this call renders.
            htmlHelper.ViewData["callback"] = callback;
            htmlHelper.ViewData["elementId"] = elementId;
            htmlHelper.ViewData["iconSize"] = iconSize;
            htmlHelper.ViewData["showTeam"] = showTeam;

            return htmlHelper.EditorForModel("UserAndTeamSelector");
        }
    }
}
