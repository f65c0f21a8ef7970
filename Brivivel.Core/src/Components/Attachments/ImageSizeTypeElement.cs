using System.Configuration;
using Brivivel.Imaging.Filters;

namespace Brivivel.Core.Components.Attachments
{
    /// <summary>
    /// One resized copy that is stored for every uploaded image: its key (Small, Medium, Big, ...),
    /// its width and height, and how the image is fitted into them.
    /// </summary>
    public class ImageSizeTypeElement : ConfigurationElement
    {
        [ConfigurationProperty("size", IsRequired = true, IsKey = true)]
        public string Size
        {
            get { return (string)this["size"]; }
        }

        [ConfigurationProperty("width", IsRequired = true)]
        public int Width
        {
            get { return (int)this["width"]; }
        }

        [ConfigurationProperty("height", IsRequired = true)]
        public int Height
        {
            get { return (int)this["height"]; }
        }

        [ConfigurationProperty("resizeMethod", DefaultValue = ResizeMethod.Scale)]
        public ResizeMethod ResizeMethod
        {
            get { return (ResizeMethod)this["resizeMethod"]; }
        }
    }
}
