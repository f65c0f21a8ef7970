/*
 * Adds report permission checks to Authorizer, used by the report controllers before viewing or
 * changing a report. Creating is open to anyone, updating to the author alone, and deleting to the
 * author or an administrator. Viewing is open to the author, the auditor, any receiver, any
 * userShip parent of the author, or an administrator.
 */
using System.Linq;
using Brivivel.Core.Security.Authorize;
using Brivivel.Report.Models;
using Brivivel.Report.Services;
using Brivivel.Environment;
using Brivivel.Core.Components.UserShip;
using Brivivel.Core.Components.Users;
namespace Brivivel.Report.Extensions
{
    public static class AuthorizerExtensions
    {
        public static bool Report_Create(this Authorizer authorizer, long userId)
        {
            return true;
        }
        public static bool Report_Delete(this Authorizer authorizer, ReportEntity report, long userId)
        {
            if (userId == report.AuthorId)
            {
                return true;
            }
            if (authorizer.IsAdministrator(userId))
            {
                return true;
            }
            return false;
        }

        public static bool Report_Update(this Authorizer authorizer, ReportEntity report, long userId)
        {
            if (userId == report.AuthorId)
            {
                return true;
            }
            return false;
        }
        public static bool Report_View(this Authorizer authorizer, ReportEntity report, long userId)
        {
            // A static extension has no injected properties, so both services are resolved from
            // DIContainer on each call. Checks run from plain id comparisons to service lookups
            // and return true on the first match, so an auditor passes before IsReceiver is
            // queried.
            var reportService = DIContainer.Resolve<ReportService>();
            var userShipService = DIContainer.Resolve<UserShipService>();
            if (userId == report.AuthorId)
            {
                return true;
            }
            if (userId == report.AuditorId)
            {
                return true;
            }
            if (reportService.IsReceiver(report.Id, userId))
            {
                return true;
            }
            var parents = userShipService.GetParents(report.AuthorId);
            if (parents != null && parents.Any())
            {
                if (parents.Where(p => p.UserId == userId).Any())
                {
                    return true;
                }
            }
            if (authorizer.IsAdministrator(userId))
            {
                return true;
            }
            return false;
        }
    }
}
