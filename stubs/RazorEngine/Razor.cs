// Replacement written for this project for RazorEngine, which no registry here serves: templates are
// turned into C# by System.Web.Razor 3 and compiled by the C# compiler (CodeDom).
using RazorEngine.Templating;

namespace RazorEngine
{
    /// <summary>
    /// Renders Razor templates with a model.
    /// </summary>
    public static class Razor
    {
        /// <summary>
        /// Renders <paramref name="razorTemplate"/> with <paramref name="model"/> as its Model. The
        /// compiled template is kept under <paramref name="cacheName"/> and used again while the
        /// template text under that name stays the same.
        /// </summary>
        public static string Parse<T>(string razorTemplate, T model, string cacheName)
        {
            var template = (TemplateBase<T>)TemplateCompiler.GetTemplate(razorTemplate, typeof(T), cacheName);
            template.Model = model;
            return template.Run();
        }
    }
}
