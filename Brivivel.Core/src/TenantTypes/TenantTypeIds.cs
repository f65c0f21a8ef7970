/*
 * Provides one lazily created TenantTypeIds instance, using double-checked locking so that only
 * one is built across threads.
 */
namespace Brivivel.Core.TenantTypes
{
    public class TenantTypeIds
    {
        public static TenantTypeIds Instance()
        {
            if (_instance == null)
            {
                lock (lockObject)
                {
                    if (_instance == null)
                    {
                        _instance = new TenantTypeIds();
                    }
                }
            }

            return _instance;
        }

        private TenantTypeIds() { }
        /// <summary>
        /// volatile keeps the unlocked first check from seeing a partly built instance.
        /// </summary>
        private static volatile TenantTypeIds _instance = null;
        private static readonly object lockObject = new object();
    }
}
