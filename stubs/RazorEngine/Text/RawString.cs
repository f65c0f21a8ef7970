// Replacement written for this project for RazorEngine, which no registry here serves: templates are
// turned into C# by System.Web.Razor 3 and compiled by the C# compiler (CodeDom).

namespace RazorEngine.Text
{
    /// <summary>
    /// Text that a template writes as it is, without HTML encoding.
    /// </summary>
    public class RawString
    {
        private readonly string value;

        public RawString(string value)
        {
            this.value = value;
        }

        public override string ToString()
        {
            return value ?? string.Empty;
        }
    }
}
