/*
 * Supplies, through one shared instance, the template names that EmailBuilder keys its template
 * table by.
 */
namespace Brivivel.Core.Components.Email
{
    /// <summary>
    /// 邮件模板的名称，EmailBuilder 按名称取模板
    /// </summary>
    public class EmailTemplates
    {
        private static readonly EmailTemplates instance = new EmailTemplates();

        private EmailTemplates()
        {
        }

        public static EmailTemplates Instance()
        {
            return instance;
        }

        /// <summary>
        /// 找回密码（模型：VerifyCode、SiteName、DateTime）
        /// </summary>
        public string FindPassword()
        {
            // This name must match a key in EmailBuilder's table, though that lookup ignores case.
            return "FindPassword";
        }
    }
}
