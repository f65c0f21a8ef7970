using System.Collections.Generic;

namespace System.Web.Mvc
{
    /// <summary>
    /// How a form opened by BeginAjaxForm posts by script: the answer's type, the script functions
    /// called before and after, and the element the answer replaces. They become data-ajax-*
    /// attributes of the form.
    /// </summary>
    public class AjaxFormOptions
    {
        public AjaxFormOptions()
        {
            DataType = AjaxDataType.Json;
        }

        /// <summary>
        /// The type of the answer the form expects.
        /// </summary>
        public AjaxDataType DataType { get; set; }

        /// <summary>
        /// Name of the script function called before posting; returning false stops the post.
        /// </summary>
        public string OnBeginCallBack { get; set; }

        /// <summary>
        /// Name of the script function called with the answer.
        /// </summary>
        public string OnSuccessCallBack { get; set; }

        /// <summary>
        /// Name of the script function called when the post fails.
        /// </summary>
        public string OnErrorCallBack { get; set; }

        /// <summary>
        /// Id of the element whose content the answer replaces, or null.
        /// </summary>
        public string UpdateTargetId { get; set; }

        /// <summary>
        /// The options as form attributes; unset ones are left out.
        /// </summary>
        public IDictionary<string, object> ToHtmlAttributes()
        {
            Dictionary<string, object> attributes = new Dictionary<string, object>();
            attributes["data-ajax"] = "true";
            attributes["data-ajax-datatype"] = DataType.ToString().ToLowerInvariant();
            AddIfSet(attributes, "data-ajax-begin", OnBeginCallBack);
            AddIfSet(attributes, "data-ajax-success", OnSuccessCallBack);
            AddIfSet(attributes, "data-ajax-failure", OnErrorCallBack);
            AddIfSet(attributes, "data-ajax-update", string.IsNullOrEmpty(UpdateTargetId) ? null : "#" + UpdateTargetId);
            return attributes;
        }

        private static void AddIfSet(IDictionary<string, object> attributes, string name, string value)
        {
            if (!string.IsNullOrEmpty(value))
            {
                attributes[name] = value;
            }
        }
    }
}
