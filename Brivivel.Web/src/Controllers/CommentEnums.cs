/*
 * Holds a two-value comment list style and a set of comment form actions that can be combined
 * bitwise.
 */
using System;

namespace Brivivel.Web.Controllers
{
    public enum CommentListStyle
    {
        SecondLevel = 0, // 二楼层
        FirstLevel = 1, // 一楼层
    }

    [Flags]
    public enum CommentFormAction
    {
        Emotion = 1,
        Atwho = 2,
        Attachment = 4
    }
}
