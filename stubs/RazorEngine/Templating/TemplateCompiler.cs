// Replacement written for this project for RazorEngine, which no registry here serves: templates are
// turned into C# by System.Web.Razor 3 and compiled by the C# compiler (CodeDom).
using System;
using System.CodeDom.Compiler;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Web.Razor;
using System.Web.Razor.Generator;
using Microsoft.CSharp;

namespace RazorEngine.Templating
{
    /// <summary>
    /// Turns template text into a compiled template class (a TemplateBase of the model type) and
    /// keeps the compiled classes by cache name.
    /// </summary>
    internal static class TemplateCompiler
    {
        private const string TemplateNamespace = "RazorEngine.Dynamic";

        private static readonly ConcurrentDictionary<string, CachedTemplate> cache = new ConcurrentDictionary<string, CachedTemplate>();

        /// <summary>
        /// A new instance of the template class for the text, compiled now or taken from the cache
        /// when the cache name holds the same text for the same model type.
        /// </summary>
        public static object GetTemplate(string templateText, Type modelType, string cacheName)
        {
            CachedTemplate cached;
            Type templateType;
            if (cacheName != null && cache.TryGetValue(cacheName, out cached)
                && cached.Text == templateText && cached.ModelType == modelType)
            {
                templateType = cached.TemplateType;
            }
            else
            {
                templateType = Compile(templateText, modelType);
                if (cacheName != null)
                {
                    cache[cacheName] = new CachedTemplate { Text = templateText, ModelType = modelType, TemplateType = templateType };
                }
            }
            return Activator.CreateInstance(templateType);
        }

        private static Type Compile(string templateText, Type modelType)
        {
            string className = "Template_" + Guid.NewGuid().ToString("N");
            var host = new RazorEngineHost(new CSharpRazorCodeLanguage())
            {
                DefaultBaseClass = "RazorEngine.Templating.TemplateBase<" + CSharpName(modelType) + ">",
                DefaultNamespace = TemplateNamespace,
                DefaultClassName = className,
                GeneratedClassContext = new GeneratedClassContext("Execute", "Write", "WriteLiteral", "WriteTo", "WriteLiteralTo", null)
            };
            host.NamespaceImports.Add("System");
            host.NamespaceImports.Add("System.Collections.Generic");
            host.NamespaceImports.Add("System.Linq");

            GeneratorResults razorResult;
            using (var reader = new StringReader(templateText ?? string.Empty))
            {
                razorResult = new RazorTemplateEngine(host).GenerateCode(reader, className, TemplateNamespace, null);
            }
            if (!razorResult.Success)
            {
                throw new TemplateCompilationException(string.Join(System.Environment.NewLine,
                    razorResult.ParserErrors.Select(e => e.Location + ": " + e.Message)));
            }

            var parameters = new CompilerParameters
            {
                GenerateInMemory = true,
                GenerateExecutable = false,
                IncludeDebugInformation = false
            };
            foreach (string location in ReferencedAssemblies(modelType))
            {
                parameters.ReferencedAssemblies.Add(location);
            }

            CompilerResults results;
            using (var provider = new CSharpCodeProvider())
            {
                results = provider.CompileAssemblyFromDom(parameters, razorResult.GeneratedCode);
            }
            if (results.Errors.HasErrors)
            {
                var message = new StringBuilder("The template does not compile:");
                foreach (CompilerError error in results.Errors)
                {
                    if (!error.IsWarning)
                    {
                        message.AppendLine().Append(error.Line).Append(": ").Append(error.ErrorText);
                    }
                }
                // Here the exception carries the errors only as message text. RazorEngine's
                // TemplateCompilationException also keeps the compiler errors in its Errors
                // property.
                throw new TemplateCompilationException(message.ToString());
            }
            return results.CompiledAssembly.GetType(TemplateNamespace + "." + className, true);
        }

        /// <summary>
        /// The files of the assemblies loaded now (one for each name), this one and the model's.
        /// </summary>
        private static IEnumerable<string> ReferencedAssemblies(Type modelType)
        {
            var byName = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            var assemblies = AppDomain.CurrentDomain.GetAssemblies().ToList();
            assemblies.Add(typeof(TemplateCompiler).Assembly);
            assemblies.Add(modelType.Assembly);
            assemblies.Add(typeof(System.Runtime.CompilerServices.DynamicAttribute).Assembly);
            foreach (var assembly in assemblies)
            {
                if (assembly.IsDynamic || string.IsNullOrEmpty(assembly.Location))
                {
                    continue;
                }
                string name = assembly.GetName().Name;
                if (!byName.ContainsKey(name))
                {
                    byName.Add(name, assembly.Location);
                }
            }
            return byName.Values;
        }

        /// <summary>
        /// The name of a type as C# writes it, with nested and generic types.
        /// </summary>
        private static string CSharpName(Type type)
        {
            if (type.IsArray)
            {
                return CSharpName(type.GetElementType()) + "[" + new string(',', type.GetArrayRank() - 1) + "]";
            }
            string name = "global::" + (type.Namespace == null ? "" : type.Namespace + ".") + NestedName(type);
            if (!type.IsGenericType)
            {
                return name;
            }
            return name.Substring(0, name.IndexOf('`')) + "<" + string.Join(", ", type.GetGenericArguments().Select(CSharpName)) + ">";
        }

        private static string NestedName(Type type)
        {
            return type.IsNested ? NestedName(type.DeclaringType).Split('`')[0] + "." + type.Name : type.Name;
        }

        private class CachedTemplate
        {
            public string Text;
            public Type ModelType;
            public Type TemplateType;
        }
    }
}
