/*
 * Reads the attachment rules from the config section "attachment", falling back to defaults when
 * the section is absent. Validation checks a file name against a deny list first and then against
 * a per-media-type allow list. It also checks a byte length against a limit given in MB. The fixed
 * extension arrays let other code decide how a file type is previewed or converted.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using Brivivel.Utilities;

namespace Brivivel.Core.Components.Attachments
{
    /// <summary>
    /// The attachment settings: the section "attachment" of the site's config (where files are
    /// stored, the size limit, which extensions may be uploaded, the image sizes kept), and the
    /// extensions that decide how a file is handled.
    /// </summary>
    public class AttachmentConfigurationSection : ConfigurationSection
    {
        public static readonly string[] officeFileExtensions = { "doc", "docx", "xls", "xlsx", "ppt", "pptx" };
        public static readonly string[] audioFileExtensions = { "mp3", "wav", "wma", "ogg" };
        public static readonly string[] videoFileExtensions = { "mp4", "flv", "webm" };
        public static readonly string[] htmlPreviewFileExtensions = { "doc", "docx", "xls", "xlsx", "ppt", "pptx", "pdf", "txt" };
        public static readonly string[] asposeWordsFileExtensions = { "doc", "docx", "txt", "xml", "rtf" };
        private static readonly string[] imageFileExtensions = { "jpg", "jpeg", "gif", "png", "bmp" };

        /// <summary>
        /// Files larger than this (bytes) are not turned into text or previews.
        /// </summary>
        public const long maxConversionFileSize = 20 * 1024 * 1024;

        /// <summary>
        /// GetSection returns null when the section is absent, and a new instance then supplies
        /// every DefaultValue below.
        /// </summary>
        public static AttachmentConfigurationSection GetConfiguration()
        {
            return ConfigurationManager.GetSection("attachment") as AttachmentConfigurationSection ?? new AttachmentConfigurationSection();
        }

        [ConfigurationProperty("storeDirectory", DefaultValue = "Attachments")]
        public string StoreDirectory
        {
            get { return (string)this["storeDirectory"]; }
        }

        /// <summary>
        /// The largest file that may be uploaded, in MB.
        /// </summary>
        [ConfigurationProperty("maxFileSize", DefaultValue = 100)]
        public int MaxFileSize
        {
            get { return (int)this["maxFileSize"]; }
        }

        /// <summary>
        /// Comma-separated extensions allowed for any upload; empty allows all but the not allowed.
        /// </summary>
        [ConfigurationProperty("allowedFileExtensions", DefaultValue = "")]
        public string AllowedFileExtensions
        {
            get { return (string)this["allowedFileExtensions"]; }
        }

        /// <summary>
        /// When the config omits this setting, these server and script types are refused.
        /// </summary>
        [ConfigurationProperty("notAllowedFileExtensions", DefaultValue = "exe,bat,cmd,com,msi,dll,asp,aspx,ashx,asax,config,cshtml")]
        public string NotAllowedFileExtensions
        {
            get { return (string)this["notAllowedFileExtensions"]; }
        }

        [ConfigurationProperty("imageSizeTypes")]
        public ImageSizeTypeElementCollection ImageSizeTypes
        {
            get { return (ImageSizeTypeElementCollection)this["imageSizeTypes"]; }
        }

        /// <summary>
        /// Media types with fixed lists ignore the configured allowedFileExtensions. Only the
        /// remaining types use it.
        /// </summary>
        public IEnumerable<string> GetAllowedFileExtensions(MediaType mediaType)
        {
            switch (mediaType)
            {
                case MediaType.Image:
                    return imageFileExtensions;
                case MediaType.Audio:
                    return audioFileExtensions;
                case MediaType.Video:
                    return videoFileExtensions;
                case MediaType.Office:
                    return officeFileExtensions;
                case MediaType.PDF:
                    return new[] { "pdf" };
                case MediaType.Text:
                    return new[] { "txt" };
                default:
                    return Split(AllowedFileExtensions);
            }
        }

        public IEnumerable<string> GetNotAllowedFileExtensions()
        {
            return Split(NotAllowedFileExtensions);
        }

        /// <summary>
        /// The deny list wins over every allow list. An empty allow list, which is possible only
        /// for configured types, accepts any extension that is not denied. Matching is exact
        /// equality with the lowercased entries.
        /// </summary>
        public bool ValidateFileExtensions(string fileName, MediaType mediaType)
        {
            string extension = FileUtility.GetFileExtension(fileName);
            if (GetNotAllowedFileExtensions().Contains(extension))
            {
                return false;
            }
            var allowed = GetAllowedFileExtensions(mediaType);
            return !allowed.Any() || allowed.Contains(extension);
        }

        public bool ValidateFileSize(long contentLength)
        {
            // MaxFileSize is cast to long before multiplying, so large MB values cannot overflow
            // int. The default of 100 gives 104,857,600 bytes, and a file of exactly that size
            // passes.
            return contentLength <= (long)MaxFileSize * 1024 * 1024;
        }

        private static IEnumerable<string> Split(string extensions)
        {
            // Example: " .PDF, doc,," gives "pdf" and "doc". Empty pieces are dropped, and spaces
            // and a leading dot are trimmed.
            return extensions.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(n => n.Trim().TrimStart('.').ToLowerInvariant());
        }
    }
}
