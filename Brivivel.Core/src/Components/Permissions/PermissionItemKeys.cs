/*
 * Exposes a single shared instance that is created lazily on first use.
 */
namespace Brivivel.Core.Components.Permissions
{
    public class PermissionItemKeys
    {
        /// <summary>
        /// The volatile field keeps the unlocked first check in Instance from returning a partly
        /// constructed object.
        /// </summary>
        private static volatile PermissionItemKeys _instance = null;
        private static readonly object lockObject = new object();

        public static PermissionItemKeys Instance()
        {
            if (_instance == null)
            {
                lock (lockObject)
                {
                    if (_instance == null)
                    {
                        _instance = new PermissionItemKeys();
                    }
                }
            }
            return _instance;
        }
    }
}
