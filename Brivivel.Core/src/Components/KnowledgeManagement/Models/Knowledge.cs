/*
 * Abstract base for knowledge items, holding the shared Knowledge columns, two unmapped fill-in
 * properties and icon selection. IconName picks an icon by MediaType and, for an Attachment of any
 * other media type, by its file extension.
 */
using Brivivel.Core.Components.Attachments;
using Brivivel.Database.Entities;
using System;
using System.Collections.Generic;

namespace Brivivel.Core.Components.KnowledgeManagement.Models
{
    [Serializable]
    public abstract class Knowledge : IEntity
    {
        //对应于Knowledge表的属性
        public long Id { get; set; }
        public long ReferenceId { get; set; }
        public string Name { get; set; }
        public string Summary { get; set; }
        public int Version { get; set; }
        public MediaType MediaType { get; set; }
        public long UserCreated { get; set; }
        public long UserModified { get; set; }
        public DateTime DateCreated { get; set; }
        public DateTime DateModified { get; set; }

        //为填充类属性
        [Database.PetaPoco.Ignore]
        public int KnowledgeHitCount { get; set; }
        /// <summary>
        /// Ignore keeps these out of the table mapping.
        /// </summary>
        [Database.PetaPoco.Ignore]
        public string ResolvedBody { get; set; }

        /// <summary>
        /// Maps file extensions to icon names, folding the four-letter document formats onto their
        /// three-letter ones; the default string comparer is case-sensitive, so DOCX is not found.
        /// </summary>
        private Dictionary<string, string> fileIconDic = new Dictionary<string, string>()
        {
            {"doc","doc"},
            {"docx","doc"},
            {"xls","xls"},
            {"xlsx","xls"},
            {"ppt","ppt"},
            {"pptx","ppt"},
            {"pdf","pdf"},
            {"psd","psd"},
            {"rar","rar"},
            {"zip","zip"},
            {"vsd","vsd"},
            {"txt","txt"},
            {"exe","exe"},
            {"html","html"},
            {"htm","html"},
        };
        public string IconName()
        {
            string mediaTypeIcon = "default";
            switch (MediaType)
            {
                case Brivivel.Core.Components.Attachments.MediaType.Image: mediaTypeIcon = "image"; break;
                case Brivivel.Core.Components.Attachments.MediaType.Audio: mediaTypeIcon = "music"; break;
                case Brivivel.Core.Components.Attachments.MediaType.Video: mediaTypeIcon = "video"; break;
                case Brivivel.Core.Components.Attachments.MediaType.Wiki: mediaTypeIcon = "wiki"; break;
                default:
                    // Only attachments carry an extension; any other subclass with an unlisted
                    // media type stays at default.
                    if (this is Attachment)
                    {
                        var attachment = (Attachment)this;
                        if (!string.IsNullOrEmpty(attachment.Extension))
                        {
                            // A miss leaves the out value null, so it is reset; e.g. docx maps to
                            // doc, while mkv falls back to default.
                            if (!fileIconDic.TryGetValue(attachment.Extension, out mediaTypeIcon))
                                mediaTypeIcon = "default";
                        }
                    }
                    break;
            }
            return mediaTypeIcon;

        }
        #region IContent
        object IEntity.EntityId
        {
            get { return Id; }
        }
        #endregion
    }
}
