// Plain stand-in written for this project for the maker's licence library (Brivivel.License),
// which can't be had. The licence check stays in force: this stand-in holds no licence, reads no
// key and no setting, and so refuses every check. It does not validate real licences.

namespace Brivivel.License
{
    /// <summary>
    /// The site's licence: answers the checks that the licence filters make. No licence is
    /// installed, so every check is refused.
    /// </summary>
    public sealed class LicenseManager
    {
        private static readonly LicenseManager instance = new LicenseManager();

        private LicenseManager()
        {
        }

        /// <summary>
        /// The one licence of the site.
        /// </summary>
        public static LicenseManager Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// Whether the licence allows <paramref name="userCount"/> users. Without a licence no
        /// count is allowed, so the answer is always false.
        /// </summary>
        public bool ValidateUserCount(int userCount)
        {
            return false;
        }
    }
}
