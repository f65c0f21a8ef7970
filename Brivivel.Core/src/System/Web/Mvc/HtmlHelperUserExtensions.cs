/*
 * Provides user display helpers: a name shortener and an avatar renderer. The id overload of
 * UserAvatar loads the user and hands it to the User overload. That overload asks UserService for
 * the image URL and maps the size to a CSS class. It then writes the user, image URL, class and
 * bubble flag into the caller's ViewData before rendering the UserAvatar display template.
 */
using System;
using System.Web;
using System.Web.Mvc;
using System.Web.Mvc.Html;
using System.Web.Routing;
using Brivivel.Core.Components.KnowledgeManagement.Models;
using Brivivel.Core.Components.Users;
using Brivivel.Environment;
using Brivivel.Utilities;

namespace System.Web.Mvc
{
    public static class HtmlHelperUserExtensions
    {
        /// <summary>
        /// Returns a plain string, so Razor output of it is HTML-encoded; the shortening itself
        /// comes from the Trim(charLimit) extension.
        /// </summary>
        public static string ShowUserTrueName(this HtmlHelper htmlHelper, string displayName,int charLimit = 5)
        {
            return displayName.Trim(charLimit);
        }

        public static MvcHtmlString UserAvatar(this HtmlHelper htmlHelper, long userId, AvatarSizeType avatarSizeType = AvatarSizeType.Mini, bool showBubble = false)
        {
            var userService = DIContainer.Resolve<UserService>();
            //获取用户对象
            User user = userService.GetUser(userId);
            return UserAvatar(htmlHelper, user, avatarSizeType, showBubble);
        }

        public static MvcHtmlString UserAvatar(this HtmlHelper htmlHelper, User user, AvatarSizeType avatarSizeType = AvatarSizeType.Mini, bool showBubble = false)
        { 
            var userService = DIContainer.Resolve<UserService>();
            string img_src = userService.GetAvatarDirectlyUrl(user, avatarSizeType);

            string div_class=string.Empty;
            // Small maps to the unsuffixed "avatar" class, and a size value not listed here leaves
            // div_class empty.
            switch (avatarSizeType)
            { 
                case AvatarSizeType.Large:
                    div_class = "avatar-large";
                    break;
                case AvatarSizeType.Big:
                    div_class = "avatar-big";
                    break;
                case AvatarSizeType.Medium:
                    div_class = "avatar-medium";
                    break;
                case AvatarSizeType.Small:
                    div_class = "avatar";
                    break;
                case AvatarSizeType.Mini:
                    div_class = "avatar-mini";
                    break;
            }

            // These keys stay in the view's ViewData after the call, so later avatars rendered in
            // the same view replace them.
            htmlHelper.ViewData["user"] = user;
            htmlHelper.ViewData["img_src"] = img_src;
            htmlHelper.ViewData["div_class"] = div_class;
            htmlHelper.ViewData["showBubble"] = showBubble;

            return htmlHelper.DisplayForModel("UserAvatar");
        }
    }
}
