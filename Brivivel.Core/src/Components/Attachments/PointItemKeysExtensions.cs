/*
 * Supplies the two point item keys used by the attachment modules as extension methods on
 * PointItemKeys. Each returns a fixed string and never reads its argument.
 */
using Brivivel.Core.Components.Points;

namespace Brivivel.Core.Components.Attachments
{
    public static class PointItemKeysExtensions
    {
        public static string UploadAttachment(this PointItemKeys pointItemKeys)
        {
            return "UploadAttachment";
        }

        public static string DeleteAttachment(this PointItemKeys pointItemKeys)
        {
            return "DeleteAttachment";
        }
    }
}
