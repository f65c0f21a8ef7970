using System.Collections.Generic;

namespace System.Web.Mvc
{
    /// <summary>
    /// The settings of a rich text editor made by HtmlEditor: its mode, its id and further
    /// editor options. They become attributes of the text area that the page's script turns
    /// into the editor.
    /// </summary>
    public class HtmlEditorOptions
    {
        public HtmlEditorOptions(HtmlEditorMode mode, Dictionary<string, string> additionalOptions)
        {
            Mode = mode;
            AdditionalOptions = additionalOptions ?? new Dictionary<string, string>();
        }

        public HtmlEditorMode Mode { get; private set; }

        /// <summary>
        /// The editor's id, the text area's name.
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Further options by name, each written as a data- attribute.
        /// </summary>
        public Dictionary<string, string> AdditionalOptions { get; private set; }

        /// <summary>
        /// The settings as text area attributes: id, class "html-editor", data-editor-mode and one
        /// data-{name} attribute for each further option.
        /// </summary>
        public IDictionary<string, object> ToHtmlAttributes()
        {
            Dictionary<string, object> attributes = new Dictionary<string, object>();
            attributes["id"] = Id;
            attributes["class"] = "html-editor";
            attributes["data-editor-mode"] = Mode.ToString().ToLowerInvariant();
            foreach (KeyValuePair<string, string> option in AdditionalOptions)
            {
                attributes["data-" + option.Key] = option.Value;
            }

            return attributes;
        }
    }
}
