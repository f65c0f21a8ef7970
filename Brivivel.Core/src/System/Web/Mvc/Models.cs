/*
 * Display-option enums declared in the System.Web.Mvc namespace, so views that import it see them
 * without another using; every value is set explicitly.
 */
namespace System.Web.Mvc
{
    public enum SelectorType
    {
        User = 0,

        Team = 1,

        /// <summary>
        /// Set to 10, which leaves 2 through 9 unused.
        /// </summary>
        Organization = 10
    }

    public enum HtmlEditorMode
    {
        Basic = 0,

        Standard = 1,

        Advanced = 2,

        Inline = 3
    }

    public enum AjaxDataType
    {
        Html = 0,

        Xml = 1,

        Json = 2,

        Script = 3
    }

    public enum AlertType
    {
        Warning = 0,
        Error = 1,
        Success = 2,
        Info = 3
    }

    public enum FollowButtonStyle
    {
        Button = 0,
        Hover = 1,
        Icon = 2
    }

    public enum PaginationMode
    {
        NextPrevious = 0,
        NextPreviousFirstLast = 1,
        NumericNextPrevious = 2
    }
}
