/*
 * Builds a readable id for a Web API description from its HTTP method, its path and its query
 * keys. Slashes in the path become dashes, and braces are removed. For example, GET
 * "api/Team/GetOrganization?organizationId={organizationId}" gives
 * "GET-api-Team-GetOrganization_organizationId".
 */
using System.Web.Http.Description;

namespace Brivivel.OpenApi.Extensions
{
    public static class ApiDescriptionExtensions 
    {
        /// <summary>
        /// Gets the friendly identifier for the description, built from the HTTP method, the relative path
        /// and the query parameter names.
        /// </summary>
        public static string GetFriendlyId(this ApiDescription description)
        {
            string path = description.RelativePath;
            // Only the text before the first '?' and the text after it are used.
            string[] urlParts = path.Split('?');
            string localPath = urlParts[0];
            string queryKeyString = null;
            if (urlParts.Length > 1)
            {
                string query = urlParts[1];
                string[] queryKeys = System.Web.HttpUtility.ParseQueryString(query).AllKeys;
                // Several query keys are joined with underscores, so "a=1&b=2" contributes "a_b".
                queryKeyString = string.Join("_", queryKeys);
            }

            System.Text.StringBuilder friendlyPath = new System.Text.StringBuilder();
            friendlyPath.AppendFormat("{0}-{1}", description.HttpMethod.Method, localPath.Replace("/", "-").Replace("{", string.Empty).Replace("}", string.Empty));
            // Without a query string, no trailing underscore is added, so a path like "api/x/{id}"
            // gives "GET-api-x-id".
            if (queryKeyString != null)
            {
                friendlyPath.AppendFormat("_{0}", queryKeyString);
            }
            return friendlyPath.ToString();
        }
    }
}
