/*
 * Reads each imageSizeType child of a configuration section into an ImageSizeTypeElement, keyed by
 * its Size, so entries can be fetched by position or by size.
 */
using System.Configuration;

namespace Brivivel.Core.Components.Attachments
{
    public class ImageSizeTypeElementCollection : ConfigurationElementCollection
    {
        protected override ConfigurationElement CreateNewElement()
        {
            return new ImageSizeTypeElement();
        }

        protected override object GetElementKey(ConfigurationElement element)
        {
            return ((ImageSizeTypeElement)element).Size;
        }

        public override ConfigurationElementCollectionType CollectionType
        {
            // BasicMap lets the child elements sit directly under the collection tag, without add,
            // remove or clear directives.
            get { return ConfigurationElementCollectionType.BasicMap; }
        }

        protected override string ElementName
        {
            get { return ("imageSizeType"); }
        }

        public new ImageSizeTypeElement this[int index]
        {
            get { return (ImageSizeTypeElement)BaseGet(index); }
        }

        public new ImageSizeTypeElement this[string key]
        {
            // Returns null when no element has this Size.
            get { return (ImageSizeTypeElement)BaseGet(key); }
        }
    }
}
