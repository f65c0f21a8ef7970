using System.Web;
using System.Web.Util;

namespace Brivivel.Web
{
    /// <summary>
    /// Request validation as Web.config sets it out (requestValidationMode 2.0, pages not
    /// validated). Under Mono, HttpRequest.Form checks every posted field as soon as the form is
    /// read, so the fields marked [AllowHtml] (WikiVM.Body and the like) never reach the model
    /// binder; posted form fields pass here, query strings, cookies and headers keep the default
    /// check.
    /// </summary>
    public class FormRequestValidator : RequestValidator
    {
        protected override bool IsValidRequestString(HttpContext context, string value, RequestValidationSource requestValidationSource, string collectionKey, out int validationFailureIndex)
        {
            if (requestValidationSource == RequestValidationSource.Form)
            {
                validationFailureIndex = 0;
                return true;
            }
            return base.IsValidRequestString(context, value, requestValidationSource, collectionKey, out validationFailureIndex);
        }
    }
}
