/*
 * Supplies fixed category labels for knowledge bases, attachments and wikis through one shared,
 * lazily created instance.
 */
namespace Brivivel.Core.Components.Permissions
{
    public class PermissionCategories
    {
        /// <summary>
        /// The volatile field and the lock give double-checked creation, so at most one instance is
        /// built.
        /// </summary>
        private static volatile PermissionCategories _instance = null;
        private static readonly object lockObject = new object();

        public static PermissionCategories Instance()
        {
            if (_instance == null)
            {
                lock (lockObject)
                {
                    if (_instance == null)
                    {
                        _instance = new PermissionCategories(); 
                    }
                }
            }
            return _instance;
        }
        
        public string KnowledgeBase()
        {
            return "文库";
        }
        
        public string Attachment()
        {
            return "文档";
        }

        public string Wiki()
        {
            return "文章";
        }
    }
}
