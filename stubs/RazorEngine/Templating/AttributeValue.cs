// Replacement written for this project for RazorEngine, which no registry here serves: templates are
// turned into C# by System.Web.Razor 3 and compiled by the C# compiler (CodeDom).
using System;

namespace RazorEngine.Templating
{
    /// <summary>
    /// One part of an HTML attribute's value as Razor generates it: the text before it, the value
    /// (literal text or the result of code) and whether it is literal.
    /// </summary>
    public class AttributeValue
    {
        public AttributeValue(string prefix, object value, bool literal)
        {
            Prefix = prefix;
            Value = value;
            Literal = literal;
        }

        public string Prefix { get; private set; }

        public object Value { get; private set; }

        public bool Literal { get; private set; }

        public static implicit operator AttributeValue(Tuple<Tuple<string, int>, Tuple<object, int>, bool> value)
        {
            return new AttributeValue(value.Item1.Item1, value.Item2.Item1, value.Item3);
        }

        public static implicit operator AttributeValue(Tuple<Tuple<string, int>, Tuple<string, int>, bool> value)
        {
            return new AttributeValue(value.Item1.Item1, value.Item2.Item1, value.Item3);
        }
    }
}
