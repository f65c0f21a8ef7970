/*
 * Adds the attachment permission keys as extension methods on PermissionItemKeys. Each one ignores
 * its receiver and returns a fixed string.
 */
using Brivivel.Core.Components.Permissions;

namespace Brivivel.Core.Components.Attachments
{
    /// <summary>
    /// 文档（附件）操作的权限项Key；值与库中的权限项对应，改名会使已有授权失效。
    /// </summary>
    public static class PermissionItemKeysExtensions
    {
        public static string Attachment_View(this PermissionItemKeys permissionItemKeys)
        {
            return "Attachment_View";
        }

        public static string Attachment_Upload(this PermissionItemKeys permissionItemKeys)
        {
            return "Attachment_Upload";
        }

        public static string Attachment_Download(this PermissionItemKeys permissionItemKeys)
        {
            return "Attachment_Download";
        }

        public static string Attachment_Delete(this PermissionItemKeys permissionItemKeys)
        {
            return "Attachment_Delete";
        }
    }
}
