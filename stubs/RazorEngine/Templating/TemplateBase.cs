// Replacement written for this project for RazorEngine, which no registry here serves: templates are
// turned into C# by System.Web.Razor 3 and compiled by the C# compiler (CodeDom).
using System;
using System.IO;
using System.Net;
using System.Text;
using RazorEngine.Text;

namespace RazorEngine.Templating
{
    /// <summary>
    /// Base class of the compiled templates: the model, and the writing of literal text and of
    /// (HTML-encoded) values that the generated Execute method calls.
    /// </summary>
    public abstract class TemplateBase<T>
    {
        private StringBuilder output;

        /// <summary>
        /// The model that the template renders.
        /// </summary>
        public T Model { get; set; }

        /// <summary>
        /// Writes the template's content; generated from the template text.
        /// </summary>
        public abstract void Execute();

        /// <summary>
        /// Renders the template and returns its text.
        /// </summary>
        public string Run()
        {
            output = new StringBuilder();
            Execute();
            return output.ToString();
        }

        /// <summary>
        /// Marks <paramref name="value"/> to be written without HTML encoding.
        /// </summary>
        public RawString Raw(string value)
        {
            return new RawString(value);
        }

        public void Write(object value)
        {
            WriteTo(null, value);
        }

        public void WriteLiteral(string literal)
        {
            WriteLiteralTo(null, literal);
        }

        public void WriteTo(TextWriter writer, object value)
        {
            WriteLiteralTo(writer, Encode(value));
        }

        public void WriteLiteralTo(TextWriter writer, string literal)
        {
            if (writer != null)
            {
                writer.Write(literal);
            }
            else
            {
                output.Append(literal);
            }
        }

        /// <summary>
        /// Writes an attribute whose value holds code: a part whose value is null or false is left
        /// out, an attribute all of whose parts are left out is not written, and a part that is
        /// true writes the attribute's name (as HTML's boolean attributes want).
        /// </summary>
        public void WriteAttribute(string name, Tuple<string, int> prefix, Tuple<string, int> suffix, params AttributeValue[] values)
        {
            bool started = false;
            if (values.Length == 0)
            {
                WriteLiteral(prefix.Item1);
                started = true;
            }
            foreach (var part in values)
            {
                object value = part.Value;
                if (value == null || (value is bool && !(bool)value))
                {
                    continue;
                }
                if (!started)
                {
                    WriteLiteral(prefix.Item1);
                    started = true;
                }
                WriteLiteral(part.Prefix);
                if (value is bool)
                {
                    WriteLiteral(name);
                }
                else if (part.Literal)
                {
                    WriteLiteral(Convert.ToString(value));
                }
                else
                {
                    Write(value);
                }
            }
            if (started)
            {
                WriteLiteral(suffix.Item1);
            }
        }

        private static string Encode(object value)
        {
            if (value == null)
            {
                return string.Empty;
            }
            if (value is RawString)
            {
                return value.ToString();
            }
            return WebUtility.HtmlEncode(Convert.ToString(value));
        }
    }
}
