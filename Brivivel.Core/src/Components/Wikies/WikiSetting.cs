
/*
 * Fixed wiki timing values; GetLock compares lock age in seconds with Interval_ReleaseLock.
 */
namespace Brivivel.Core.Components.Wikies {
    public static class WikiSetting {
        public static readonly int Interval_GetLock = 50;
        public static readonly int Interval_ReleaseLock = 60;
        public static readonly int Interval_SaveDraft = 30;
    }
}
