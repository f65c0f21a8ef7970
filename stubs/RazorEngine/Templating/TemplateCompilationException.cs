// Replacement written for this project for RazorEngine, which no registry here serves: templates are
// turned into C# by System.Web.Razor 3 and compiled by the C# compiler (CodeDom).
using System;

namespace RazorEngine.Templating
{
    /// <summary>
    /// A template that does not parse or does not compile; the message lists the errors.
    /// </summary>
    public class TemplateCompilationException : Exception
    {
        public TemplateCompilationException(string message)
            : base(message)
        {
        }
    }
}
