/*
 * Registers the vote module's client script with ASP.NET bundling, so pages reference a single
 * bundle path instead of the raw script file.
 */
using Brivivel.Core.Data;
using Brivivel.Core.TenantTypes;
using Brivivel.Environment;
using Brivivel.UI;
using System.Web.Optimization;
using Brivivel.Core.Components.Users;
using Brivivel.Core.Security.Authorize;
using Brivivel.Events;
using Brivivel.Vote.Extensions;
using Brivivel.Vote.Controllers;
using Brivivel.Vote.Models;
using Brivivel.Vote.Services;
using Brivivel.Core.Components.Organizations;
using Brivivel.Core.Components.Activities;
using Brivivel.Core.Components.Notices;
using System.Web;

namespace Brivivel.Vote
{
    #region IBundleRegister
    public class BundleRegister : IBundleRegister
    {
        public void Register(BundleCollection bundles)
        {
            // Views request the virtual path ~/Bundle/Scripts/Vote. The included file path is
            // built from RouteRegistration.Area, so the script folder under Applications has to
            // match that area name.
            bundles.Add(new ScriptBundle("~/Bundle/Scripts/Vote")
				          .Include("~/Applications/" + RouteRegistration.Area + "/Scripts/Vote.js"));
                                  
        }	
	}
    #endregion
}
