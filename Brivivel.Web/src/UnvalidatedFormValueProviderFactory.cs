using System;
using System.Collections.Specialized;
using System.Globalization;
using System.Web;
using System.Web.Mvc;
using Microsoft.Web.Infrastructure.DynamicValidationHelper;

namespace Brivivel.Web
{
    /// <summary>
    /// The posted form as MVC's FormValueProviderFactory gives it, for Mono: there reading
    /// Request.Form checks every field at once and Request.Unvalidated.Form hands back the checking
    /// collection, so a field marked [AllowHtml] (WikiVM.Body, ...) is refused before the binder
    /// asks for it unchecked. Here each field is checked when it is read, and the binder reads the
    /// [AllowHtml] ones from the unchecked collection. It stands in for FormValueProviderFactory
    /// and (jQuery's "a[b]" names turned into "a.b") for JQueryFormValueProviderFactory.
    /// </summary>
    public class UnvalidatedFormValueProviderFactory : ValueProviderFactory
    {
        private readonly bool jQueryToMvcRequestNormalizationRequired;

        public UnvalidatedFormValueProviderFactory(bool jQueryToMvcRequestNormalizationRequired)
        {
            this.jQueryToMvcRequestNormalizationRequired = jQueryToMvcRequestNormalizationRequired;
        }

        public override IValueProvider GetValueProvider(ControllerContext controllerContext)
        {
            if (controllerContext == null)
            {
                throw new ArgumentNullException("controllerContext");
            }
            Func<NameValueCollection> formGetter;
            Func<NameValueCollection> queryStringGetter;
            ValidationUtility.GetUnvalidatedCollections(HttpContext.Current, out formGetter, out queryStringGetter);
            HttpRequestBase request = controllerContext.HttpContext.Request;
            return new NameValueCollectionValueProvider(request.Unvalidated.Form, formGetter() ?? request.Unvalidated.Form, CultureInfo.CurrentCulture, jQueryToMvcRequestNormalizationRequired);
        }
    }
}
