/*
 * Serves the generated API help pages from a Web API HttpConfiguration. The parameterless
 * constructor uses the global configuration, and the other accepts any configuration. Index lists
 * every ApiDescription from the API explorer and passes the documentation provider through
 * ViewBag. Api looks up one help model by id and renders it.
 */
using System.Web.Mvc;
using Brivivel.OpenApi.Extensions;
using Brivivel.OpenApi.Models;
using System.Web.Http;

namespace Brivivel.OpenApi.Controllers
{
    public class HelpController : Controller
    {
        public HelpController()
            : this(GlobalConfiguration.Configuration)
        {
        }

        public HelpController(HttpConfiguration config)
        {
            Configuration = config;
        }

        public HttpConfiguration Configuration { get; private set; }

        public ActionResult Index()
        {
            ViewBag.DocumentationProvider = Configuration.Services.GetDocumentationProvider();
            return View(Configuration.Services.GetApiExplorer().ApiDescriptions);
        }

        public ActionResult Api(string apiId)
        {
            // A null or empty id and an id with no matching model both render the Error view.
            if (!string.IsNullOrEmpty(apiId))
            {
                HelpPageApiModel apiModel = Configuration.GetHelpPageApiModel(apiId);
                if (apiModel != null)
                {
                    return View(apiModel);
                }
            }

            return View("Error");
        }
    }
}
