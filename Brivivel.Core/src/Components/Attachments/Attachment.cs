/*
 * Entity for an uploaded file stored in the Attachment table, extending Knowledge with storage,
 * size and media details. Computed properties marked Ignore are not columns: they build display
 * names, decide from the extension and configuration lists which preview or player applies, and
 * read hit, comment and download counts from CountService on every access. The primary key is not
 * auto-increment, so Id must be set before insert.
 */
using Brivivel.Caching;
using Brivivel.Core.Components.Counting;
using Brivivel.Core.Components.KnowledgeManagement.Models;
using Brivivel.Core.TenantTypes;
using Brivivel.Database.PetaPoco;
using Brivivel.Environment;
using System;
using System.Linq;

namespace Brivivel.Core.Components.Attachments
{
    [Serializable]
    [PrimaryKey("Id", autoIncrement = false), TableName("Attachment"), CacheSetting(true)]
    public class Attachment : Knowledge
    {
        #region 附件本身属性
        public string StoreName { get; set; }
        public string StorePath { get; set; }
        public long Size { get; set; }
        public string Extension { get; set; }
        public string ContentType { get; set; }
        public int ImageWidth { get; set; }
        public int ImageHeight { get; set; }
        public bool? HasThumbnail { get; set; }
        public bool? HtmlPreview { get; set; }
        public bool? VideoPlay { get; set; }
        public int? PageCount { get; set; }
        #endregion

        #region 扩展属性
        /// <summary>
        /// Appends the extension after a dot, e.g. Name report and Extension pdf give report.pdf;
        /// without an extension the bare Name is returned.
        /// </summary>
        [Ignore]
        public string FullTrueName
        {
            get
            {
                if (!string.IsNullOrEmpty(Extension))
                    return string.Format("{0}.{1}", Name, Extension);
                return Name;
            }
        }
        /// <summary>
        /// Same rule as FullTrueName, applied to StoreName.
        /// </summary>
        [Ignore]
        public string FullStoreName
        {
            get
            {
                if (!string.IsNullOrEmpty(Extension))
                    return string.Format("{0}.{1}", StoreName, Extension);
                return StoreName;
            }
        }

        [Ignore]
        public bool CanVideoPlay
        {
            get { return AttachmentConfigurationSection.videoFileExtensions.Contains(Extension); }
        }
        [Ignore]
        public bool CanAudioPlay
        {
            // Audio playback is limited to mp3 and wav, compared case-insensitively.
            get { return string.Equals(Extension, "mp3", StringComparison.OrdinalIgnoreCase) || string.Equals(Extension, "wav", StringComparison.OrdinalIgnoreCase); }
        }
        [Ignore]
        public bool CanHtmlPreview
        {
            get { return AttachmentConfigurationSection.htmlPreviewFileExtensions.Contains(Extension); }
        }
        [Ignore]
        public bool CanPreview
        {
            // True for images, or when any of the audio, video or HTML preview checks passes.
            get { return this.MediaType == MediaType.Image || this.CanAudioPlay || CanVideoPlay || this.CanHtmlPreview; }
        }
        [Ignore]
        public int HitCount
        {
            get
            {
                CountService service= DIContainer.Resolve<CountService>();
                return service.Get(TenantTypeIdsExtensions.Attachment(TenantTypeIds.Instance()), CountTypes.Instance().HitCount(), this.Id);
            }
        }
        [Ignore]
        public int CommentCount
        {
            get
            {
                CountService service = DIContainer.Resolve<CountService>();
                // Uses the Comment tenant type as the tenant and the Attachment tenant type as the
                // count type, keyed by this Id.
                return service.Get(Brivivel.Core.Components.Comments.TenantTypeIdsExtensions.Comment(TenantTypeIds.Instance()), 
                    TenantTypeIdsExtensions.Attachment(TenantTypeIds.Instance()), this.Id);
            }
        }
        [Ignore]
        public int DownloadCount
        {
            get
            {
                CountService service = DIContainer.Resolve<CountService>();
                return service.Get(TenantTypeIdsExtensions.Attachment(TenantTypeIds.Instance()), CountTypes.Instance().DownloadCount(), this.Id);
            }
        }
        [Ignore]
        public string Icon
        {
            get
            {
                // Wraps IconName in an <i> element whose CSS class selects the icon; the result is
                // HTML, not plain text.
                return string.Format("<i class=\"files-icon-mini files-mini-{0}\"></i>", IconName());
            }
        }
        #endregion

        #region
        public Attachment Clone()
        {
            // Shallow copy: fields are copied by value or by reference, so reference-type members
            // such as the inherited icon dictionary are shared with the original.
            return (Attachment)this.MemberwiseClone();
        }
        #endregion
    }
}
