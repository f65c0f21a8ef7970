/*
 * Turns a template name and a model into a ready MailMessage. One shared instance holds the
 * template table. Resolve looks up the subject and body pair and flattens the model into a
 * case-insensitive name-to-value map with ToDictionary. It then runs Fill over the subject without
 * encoding and over the body with HTML encoding, because the message is sent as HTML.
 */
using System;
using System.Collections.Generic;
using System.Net.Mail;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;

namespace Brivivel.Core.Components.Email
{
    /// <summary>
    /// Builds mails from the named templates: {Name} in a template's subject and body is replaced
    /// by the model's value of that name (HTML-encoded in the body).
    /// </summary>
    public class EmailBuilder
    {
        private static readonly EmailBuilder instance = new EmailBuilder();

        /// <summary>
        /// 模板：名称 → 主题、正文（HTML）
        /// </summary>
        private readonly Dictionary<string, KeyValuePair<string, string>> templates = new Dictionary<string, KeyValuePair<string, string>>(StringComparer.OrdinalIgnoreCase)
        {
            {
                EmailTemplates.Instance().FindPassword(),
                new KeyValuePair<string, string>(
                    "{SiteName} 找回密码",
                    "<p>您好：</p><p>您在 {SiteName} 申请了找回密码，验证码为：<strong>{VerifyCode}</strong></p><p>请在找回密码页面输入该验证码以设置新密码。如非本人操作，请忽略本邮件。</p><p>{SiteName}<br/>{DateTime}</p>")
            }
        };

        private EmailBuilder()
        {
        }

        public static EmailBuilder Instance()
        {
            return instance;
        }

        /// <summary>
        /// 按模板生成发给 to 的邮件
        /// </summary>
        /// <param name="templateName">模板名称（EmailTemplates）</param>
        /// <param name="model">模板中的变量（ExpandoObject 或普通对象）</param>
        /// <param name="to">收件人地址</param>
        public MailMessage Resolve(string templateName, object model, string to)
        {
            KeyValuePair<string, string> template;
            // Template names compare ignoring case, so "findpassword" finds the same template; an
            // unknown name throws ArgumentException with the name in the message.
            if (!templates.TryGetValue(templateName, out template))
            {
                throw new ArgumentException("未知的邮件模板：" + templateName, "templateName");
            }
            IDictionary<string, object> values = ToDictionary(model);
            var message = new MailMessage();
            message.To.Add(to);
            // The subject is not HTML, so values go in unencoded: a SiteName of "A&B" stays "A&B"
            // here but becomes "A&amp;B" in the body.
            message.Subject = Fill(template.Key, values, false);
            message.Body = Fill(template.Value, values, true);
            message.IsBodyHtml = true;
            message.SubjectEncoding = Encoding.UTF8;
            message.BodyEncoding = Encoding.UTF8;
            return message;
        }

        private static string Fill(string text, IDictionary<string, object> values, bool htmlEncode)
        {
            // Only placeholders made of word characters match, so "{Site Name}" stays as literal
            // text; a name missing from the model or mapped to null becomes an empty string.
            return Regex.Replace(text, @"\{(\w+)\}", match =>
            {
                object value;
                if (!values.TryGetValue(match.Groups[1].Value, out value) || value == null)
                {
                    return string.Empty;
                }
                return htmlEncode ? HttpUtility.HtmlEncode(value.ToString()) : value.ToString();
            });
        }

        private static IDictionary<string, object> ToDictionary(object model)
        {
            // An ExpandoObject implements IDictionary<string, object>, so its entries are copied
            // directly. The copy ignores case, so two keys that differ only in case make the
            // constructor throw.
            var expando = model as IDictionary<string, object>;
            if (expando != null)
            {
                return new Dictionary<string, object>(expando, StringComparer.OrdinalIgnoreCase);
            }
            // Any other object contributes each public property by name; a null model gives an
            // empty map, which blanks every placeholder.
            var values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            if (model != null)
            {
                foreach (var property in model.GetType().GetProperties())
                {
                    values[property.Name] = property.GetValue(model, null);
                }
            }
            return values;
        }
    }
}
