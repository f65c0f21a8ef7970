/*
 * Supplies activity item keys for knowledge-base and tag activities by adding extension methods to
 * ActivityItemKeys. Each method ignores its receiver and returns a fixed string that matches the
 * method's own name.
 */
using Brivivel.Core.Components.Activities;

namespace Brivivel.KB.Extensions
{
    public static class ActivityItemKeysExtensions
    {
        /// <summary>
        /// Callers write ActivityItemKeys.Instance().CreateWikiInKB(), so the key is read like the
        /// built-in keys. The string is also what activity records and notices store.
        /// </summary>
        public static string CreateWikiInKB(this ActivityItemKeys activityItemKeys)
        {
            return "CreateWikiInKB";
        }
        public static string CreateAttachmentInKB(this ActivityItemKeys activityItemKeys)
        {
            return "CreateAttachmentInKB";
        }
        public static string UpdateWikiInKB(this ActivityItemKeys activityItemKeys)
        {
            return "UpdateWikiInKB";
        }
        public static string UpdateAttachmentInKB(this ActivityItemKeys activityItemKeys)
        {
            return "UpdateAttachmentInKB";
        }

        public static string CreateWikiInTag(this ActivityItemKeys activityItemKeys)
        {
            return "CreateWikiInTag";
        }
        public static string CreateAttachmentInTag(this ActivityItemKeys activityItemKeys)
        {
            return "CreateAttachmentInTag";
        }
    }
}
