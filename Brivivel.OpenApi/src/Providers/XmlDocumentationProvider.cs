using System.Linq;
using System.Web.Http.Controllers;
using System.Web.Http.Description;
using System.Xml.Linq;

namespace Brivivel.OpenApi.Providers
{
    /// <summary>
    /// The API's documentation from the XML documentation file that the compiler writes: the
    /// summary of each controller, action and parameter, and the returns of each action.
    /// </summary>
    public class XmlDocumentationProvider : IDocumentationProvider
    {
        private readonly XDocument document;

        public XmlDocumentationProvider(string documentPath)
        {
            document = System.IO.File.Exists(documentPath) ? XDocument.Load(documentPath) : new XDocument(new XElement("doc"));
        }

        public string GetDocumentation(HttpControllerDescriptor controllerDescriptor)
        {
            return Read("T:" + controllerDescriptor.ControllerType.FullName, "summary");
        }

        public string GetDocumentation(HttpActionDescriptor actionDescriptor)
        {
            return Read(MemberName(actionDescriptor), "summary");
        }

        public string GetDocumentation(HttpParameterDescriptor parameterDescriptor)
        {
            var member = Member(MemberName(parameterDescriptor.ActionDescriptor));
            var parameter = member == null ? null : member.Elements("param").FirstOrDefault(p => (string)p.Attribute("name") == parameterDescriptor.ParameterName);
            return parameter == null ? null : parameter.Value.Trim();
        }

        public string GetResponseDocumentation(HttpActionDescriptor actionDescriptor)
        {
            return Read(MemberName(actionDescriptor), "returns");
        }

        private string Read(string memberName, string element)
        {
            var member = Member(memberName);
            var node = member == null ? null : member.Element(element);
            return node == null ? null : node.Value.Trim();
        }

        private XElement Member(string memberName)
        {
            // The documented name of a method with parameters ends with its parameter types: match on the name before them.
            return document.Descendants("member").FirstOrDefault(m => ((string)m.Attribute("name")).Split('(')[0] == memberName);
        }

        private static string MemberName(HttpActionDescriptor actionDescriptor)
        {
            var reflected = actionDescriptor as ReflectedHttpActionDescriptor;
            return reflected == null ? null : "M:" + reflected.MethodInfo.DeclaringType.FullName + "." + reflected.MethodInfo.Name;
        }
    }
}
