using System.Linq;
using System.Xml.Linq;

namespace Brivivel.Tests
{
    /// <summary>
    /// The tests' settings, read from Brivivel.Tests.dll.config itself: once the site's container
    /// has started System.Web in the test process, Mono's ConfigurationManager reads the web
    /// configuration instead.
    /// </summary>
    public static class TestSettings
    {
        private static readonly XDocument config = XDocument.Load(typeof(TestSettings).Assembly.Location + ".config");

        public static string AppSetting(string key)
        {
            return config.Descendants("add").Where(a => (string)a.Attribute("key") == key).Select(a => (string)a.Attribute("value")).FirstOrDefault();
        }

        public static string SiteUrl
        {
            get { return AppSetting("TestSiteUrl"); }
        }
    }
}
