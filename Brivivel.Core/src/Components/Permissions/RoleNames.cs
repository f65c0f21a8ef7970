/*
 * Supplies the fixed role names that the permission checks compare stored role rows against,
 * through one lazily created shared instance.
 */
namespace Brivivel.Core.Components.Permissions
{
    public class RoleNames
    {
        private static volatile RoleNames _instance = null;

        private static readonly object lockObject = new object();

        /// <summary>
        /// Uses double-checked locking: the volatile field lets later calls skip the lock, and the
        /// second null test inside the lock stops two threads that both saw null from creating two
        /// instances.
        /// </summary>
        public static RoleNames Instance()
        {
            if (_instance == null)
            {
                lock (lockObject)
                {
                    if (_instance == null)
                    {
                        _instance = new RoleNames();
                    }
                }
            }
            return _instance;
        }

        public string Administrator()
        {
            return "Administrator";
        }

        public string RegistedUser()
        {
            return "RegistedUser";
        }

        public string TeamMember()
        {
            return "TeamMember";
        }

        public string DemoUser()
        {
            return "DemoUser";
        }
    }
}
