/*
 * Turns users, favorites, attachments and comments into anonymous objects for mobile output, and
 * cleans message bodies for mobile display. Services come from DIContainer, either per call or
 * through static fields resolved once when the adapter class is first used, so the container must
 * be configured before that. Attachment models pick a builder by media type, and each includes a
 * favorite model for the current user from UserContext, so they need a signed-in user. Comment
 * models reuse the user model for the commenter and for the author of the replied-to comment.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Brivivel.Core.Components.Comments;

namespace Brivivel.Core
{
    public static class MobileViewModelAdapter
    {
        /// <summary>
        /// Ids of zero or below give null without a lookup; otherwise the model holds the id, the
        /// true name and the small avatar URL.
        /// </summary>
        public static object GetUserViewModel(long userId)
        {
            if (userId <= 0)
            {
                return null;
            }

            var userService = Environment.DIContainer.Resolve<Components.Users.UserService>();
            var user = userService.GetUser(userId);

            return new
            {
                Id = user.UserId,
                Name = user.TrueName,
                Icon = SiteUrls.Instance().UserAvatar(user.UserId, Components.Users.AvatarSizeType.Small)
            };
        }

        /// <summary>
        /// A null list gives null, not an empty list; ids map one for one in order, so [3, 0] gives
        /// a model for 3 followed by null.
        /// </summary>
        public static IEnumerable<object> GetUserViewModel(IEnumerable<long> userIds)
        {
            List<object> models = null;

            if(userIds != null)
            {
                models = new List<object>();

                foreach (var userId in userIds)
                {
                    var userModel = GetUserViewModel(userId);

                    models.Add(userModel);
                }
            }

            return models;
        }

        /// <summary>
        /// Pairs the user's favorite state for the item with the favorite URL built from the item,
        /// tenant type and key.
        /// </summary>
        public static object GetFavoriteItemViewModel(long userId, long itemId, string tenantTypeId, string favoriteItemKey)
        {
            var favoriteService = Environment.DIContainer.Resolve<Components.Favorites.FavoriteService>();
            var isFavorited = favoriteService.IsFavorited(userId, itemId, tenantTypeId);
            var url = SiteUrls.Instance()._Favorite(itemId, tenantTypeId, favoriteItemKey);

            return new
            {
                IsFavorited = isFavorited,
                FavoriteUrl = url
            };
        }

        /// <summary>
        /// A null list gives an empty list, but any null element makes the whole result null and
        /// drops the models already built; e.g. [a, null, b] gives null.
        /// </summary>
        public static IEnumerable<object> GetAttachmentListModel(IEnumerable<Components.Attachments.Attachment> attachments)
        {
            var models = new List<object>();

            if(attachments!=null)
            {
                foreach (var attachment in attachments)
                {
                    if (attachment == null)
                        return null;

                    var model = GetAttachmentViewModel(attachment);

                    models.Add(model);
                }
            }
            
            return models;
        }

        /// <summary>
        /// Same rule by id: an id that AttachmentService cannot find makes the whole result null.
        /// </summary>
        public static IEnumerable<object> GetAttachmentListModel(IEnumerable<long> attachmentIds)
        {
            var models = new List<object>();

            if (attachmentIds != null)
            {
                foreach (var attachmentId in attachmentIds)
                {
                    var attachment = _attachmentService.Get(attachmentId);

                    if (attachment == null)
                        return null;

                    var model = GetAttachmentViewModel(attachment);

                    models.Add(model);
                }
            }

            return models;
        }

        /// <summary>
        /// Video, audio and image each get their own builder, and every other media type falls to
        /// the file builder. A null attachment throws here.
        /// </summary>
        public static object GetAttachmentViewModel(Components.Attachments.Attachment attachment)
        {
            object model = null;

            switch (attachment.MediaType)
            {
                case Components.Attachments.MediaType.Video:
                    model = _getVideoData(attachment);
                    break;
                case Components.Attachments.MediaType.Audio:
                    model = _getAudioViewModel(attachment);
                    break;
                case Components.Attachments.MediaType.Image:
                    model = _getImageViewModel(attachment);
                    break;
                default:
                    model = _getFileViewModel(attachment);
                    break;
            }


            return model;
        }

        /// <summary>
        /// The video model carries a player URL and a thumbnail as ImageUrl besides the common id,
        /// name, icon, download, delete and favorite fields.
        /// </summary>
        private static object _getVideoData(Components.Attachments.Attachment video)
        {
            _knowledgeService.GetKBId(video);

            return new
            {
                Id = video.Id,
                Name = video.FullTrueName,
                Icon = video.Icon,
                Player = SiteUrls.Instance().AttachmentVideoUrl(video),
                ImageUrl = SiteUrls.Instance().AttachmentThumbnailUrl(video, true),
                DownloadUrl = SiteUrls.Instance().AttachmentDownload(0, video.Id),
                DeleteUrl = SiteUrls.Instance()._AttachmentDelete(video.Id),
                Favorite = MobileViewModelAdapter.GetFavoriteItemViewModel(Components.Users.UserContext.CurrentUser.UserId, video.Id, Components.Attachments.TenantTypeIdsExtensions.Attachment(TenantTypes.TenantTypeIds.Instance()), Components.KnowledgeManagement.FavorteItemKeysExtensions.AttachmentFavorite(Components.Favorites.FavoriteItemKeys.Instance))
            };
        }

        /// <summary>
        /// Like the video model, but with an audio player URL and no image.
        /// </summary>
        private static object _getAudioViewModel(Components.Attachments.Attachment audio)
        {
            _knowledgeService.GetKBId(audio);

            return new
            {
                Id = audio.Id,
                Name = audio.FullTrueName,
                Icon = audio.Icon,
                Player = SiteUrls.Instance().AttachmentAudioUrl(audio),
                DownloadUrl = SiteUrls.Instance().AttachmentDownload(0, audio.Id),
                DeleteUrl = SiteUrls.Instance()._AttachmentDelete(audio.Id),
                Favorite = MobileViewModelAdapter.GetFavoriteItemViewModel(Components.Users.UserContext.CurrentUser.UserId, audio.Id, Components.Attachments.TenantTypeIdsExtensions.Attachment(TenantTypes.TenantTypeIds.Instance()), Components.KnowledgeManagement.FavorteItemKeysExtensions.AttachmentFavorite(Components.Favorites.FavoriteItemKeys.Instance))
            };
        }

        /// <summary>
        /// ImageUrl is the small rendition for lists and Url the big one; both fall back to the
        /// default image path.
        /// </summary>
        private static object _getImageViewModel(Components.Attachments.Attachment image)
        {
            _knowledgeService.GetKBId(image);

            return new
            {
                Id = image.Id,
                Name = image.FullTrueName,
                Icon = image.Icon,
                ImageUrl = SiteUrls.Instance().ImageUrl(image, "Small", true, "~/Content/images/default-image.png"),
                Url = SiteUrls.Instance().ImageUrl(image, "Big", true, "~/Content/images/default-image.png"),
                DownloadUrl = SiteUrls.Instance().AttachmentDownload(0, image.Id),
                DeleteUrl = SiteUrls.Instance()._AttachmentDelete(image.Id),
                Favorite = MobileViewModelAdapter.GetFavoriteItemViewModel(Components.Users.UserContext.CurrentUser.UserId, image.Id, Components.Attachments.TenantTypeIdsExtensions.Attachment(TenantTypes.TenantTypeIds.Instance()), Components.KnowledgeManagement.FavorteItemKeysExtensions.AttachmentFavorite(Components.Favorites.FavoriteItemKeys.Instance))
            };
        }

        /// <summary>
        /// Url is the thumbnail; ImageUrl holds the PDF preview URL only when the file can be
        /// previewed as HTML, and an empty string otherwise.
        /// </summary>
        private static object _getFileViewModel(Components.Attachments.Attachment file)
        {
            _knowledgeService.GetKBId(file);

            return new
            {
                Id = file.Id,
                Name = file.FullTrueName,
                Icon = file.Icon,
                Url = SiteUrls.Instance().AttachmentThumbnailUrl(file,true),
                DownloadUrl = SiteUrls.Instance().AttachmentDownload(0, file.Id),
                ImageUrl = file.CanHtmlPreview ? SiteUrls.Instance().AttachmentPdfUrl(file) : string.Empty,
                DeleteUrl = SiteUrls.Instance()._AttachmentDelete(file.Id),
                Favorite = MobileViewModelAdapter.GetFavoriteItemViewModel(Components.Users.UserContext.CurrentUser.UserId, file.Id, Components.Attachments.TenantTypeIdsExtensions.Attachment(TenantTypes.TenantTypeIds.Instance()), Components.KnowledgeManagement.FavorteItemKeysExtensions.AttachmentFavorite(Components.Favorites.FavoriteItemKeys.Instance))
            };
        }

        /// <summary>
        /// Comments come newest first unless orderBy says otherwise; a null result from
        /// CommentService gives an empty list, never null.
        /// </summary>
        public static List<object> GetCommentListModel(long tenantId, string tenantTypeId, Search.OrderBy orderBy = Search.OrderBy.dateCreated_desc)
        {
            var comments = _commentService.GetComments(tenantId, tenantTypeId, orderBy);
            var commmetModels = new List<object>();

            if (comments != null)
            {
                foreach (var comment in comments)
                {
                    var model = _getCommentViewModel(comment);

                    commmetModels.Add(model);
                }
            }

            return commmetModels;
        }

        private static object _getCommentViewModel(Components.Comments.Comment comment)
        {
            object model = null;
            object reply = null;

            // ReplyId 0 means the comment answers no other comment; if the replied-to comment is
            // gone, Reply stays null.
            if (comment.ReplyId != 0)
            {
                var replyComment = _commentService.Get(comment.ReplyId);

                if (replyComment != null)
                {
                    reply = GetUserViewModel(replyComment.UserId);
                }
            }

            // Body is the resolved comment text and DateCreated a friendly date string; the reply
            // and delete URLs are keyed by the comment's Id.
            model = new
            {
                Commenter = GetUserViewModel(comment.UserId),
                Reply = reply,
                Body = comment.GetResolvedBody(),
                DateCreated = comment.DateCreated.ToFriendlyDate(),
                ReplyUrl = SiteUrls.Instance()._ReplyComment(comment.Id),
                DeleteUrl = SiteUrls.Instance()._DeleteComment(comment.Id)
            };

            return model;
        }

        /// <summary>
        /// These are resolved once at type initialization and shared by every call.
        /// </summary>
        private static Components.Comments.CommentService _commentService = Environment.DIContainer.Resolve<Components.Comments.CommentService>();
        private static Components.KnowledgeManagement.KnowledgeService _knowledgeService = Environment.DIContainer.Resolve<Components.KnowledgeManagement.KnowledgeService>();
        private static Components.Attachments.AttachmentService _attachmentService = Environment.DIContainer.Resolve<Components.Attachments.AttachmentService>();
    }

    public static class MobileUtility
    {
        /// <summary>
        /// Replaces mention tokens such as [uid:12] or [OID : 7] with a space, matching without
        /// regard to case, then turns &lt;br/&gt; and &lt;br /&gt; into \n\r; a bare &lt;br&gt; is
        /// left alone. E.g. "Hi [uid:12]&lt;br/&gt;ok" becomes "Hi  \n\rok". Null or empty bodies
        /// come back unchanged.
        /// </summary>
        public static string ResolveMessageBody(string body)
        {
            if (string.IsNullOrEmpty(body))
                return body;

            var replacement = " ";
            // \s? allows at most one space on each side of the colon, so a token with two spaces
            // there is kept.
            var patternAt = "\\[[uo]id\\s?:\\s?\\d+\\]";
            var regexAt = new Regex(patternAt, System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            body = regexAt.Replace(body, replacement);

            var replacementBr = "\n\r";
            var patternBr = "<br\\s?/>";
            var regexBr = new Regex(patternBr, System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            body = regexBr.Replace(body, replacementBr);

            return body;
        }
    }
}
