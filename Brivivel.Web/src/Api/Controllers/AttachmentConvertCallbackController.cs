/*
 * Web API callbacks through which a conversion step reports its results for a stored attachment.
 * Each action loads the attachment by id, changes one field (thumbnail flag, HTML preview flag,
 * video play flag or page count), writes it back through the repository and returns true. If no
 * attachment has that id, it returns false and writes nothing. The controller is hidden from API
 * descriptions and carries the token authorization attribute.
 */
using Brivivel.Core.Components.Attachments;
using Brivivel.Core.Components.Attachments.Repositories;
using Brivivel.Core.Components.Users;
using Brivivel.Core.Security.Authorize;
using System.Web;
using System.Net.Http;
using System.IO.Compression;
using Ionic.Zip;
using Newtonsoft.Json;
using System.Web.Http;
using System.Web.Http.Description;

namespace Brivivel.Web.Api.Controllers
{
    [ApiExplorerSettings(IgnoreApi = true)]
    [WebApiTokenAuthorize]
    public class AttachmentConvertCallbackController : ApiController
    {

        /// <summary>
        /// Set from outside after construction; every action dereferences it without a null check,
        /// so it must be assigned before any request runs.
        /// </summary>
        public IAttachmentRepository attachmentRepository { get; set; }

        [HttpPost, Route("api/AttachmentConvertCallback/SetHasThumbnail/{attachmentId}")]
        public bool SetHasThumbnail(long attachmentId)
        {
            // A missing id yields false in the response body rather than an HTTP error status, so
            // callers must check the returned boolean.
            var entity = this.attachmentRepository.Get(attachmentId);
            if (entity == null)
            {
                return false;
            }
            entity.HasThumbnail = true;
            this.attachmentRepository.Update(entity);
            return true;
        }

        /// <summary>
        /// Setting and clearing a flag use separate routes, so this pair and the video pair each
        /// need two calls, never a parameter.
        /// </summary>
        [Route("api/AttachmentConvertCallback/SetHtmlPreviewTrue/{attachmentId}"), HttpPost]
        public bool SetHtmlPreviewTrue(long attachmentId)
        {
            var entity = this.attachmentRepository.Get(attachmentId);
            if (entity == null)
            {
                return false;
            }
            entity.HtmlPreview = true;
            this.attachmentRepository.Update(entity);
            return true;
        }

        [Route("api/AttachmentConvertCallback/SetHtmlPreviewFalse/{attachmentId}"), HttpPost]
        public bool SetHtmlPreviewFalse(long attachmentId)
        {
            var entity = this.attachmentRepository.Get(attachmentId);
            if (entity == null)
            {
                return false;
            }
            entity.HtmlPreview = false;
            this.attachmentRepository.Update(entity);
            return true;
        }

        [Route("api/AttachmentConvertCallback/SetVideoPlayTrue/{attachmentId}"), HttpPost]
        public bool SetVideoPlayTrue(long attachmentId)
        {
            var entity = this.attachmentRepository.Get(attachmentId);
            if (entity == null)
            {
                return false;
            }
            entity.VideoPlay = true;
            this.attachmentRepository.Update(entity);
            return true;
        }

        [Route("api/AttachmentConvertCallback/SetVideoPlayFalse/{attachmentId}"), HttpPost]
        public bool SetVideoPlayFalse(long attachmentId)
        {
            var entity = this.attachmentRepository.Get(attachmentId);
            if (entity == null)
            {
                return false;
            }
            entity.VideoPlay = false;
            this.attachmentRepository.Update(entity);
            return true;
        }

        /// <summary>
        /// Both values come from the route, and pageCount is stored exactly as given, with no range
        /// check.
        /// </summary>
        [HttpPost, Route("api/AttachmentConvertCallback/SetPageCount/{attachmentId}/{pageCount}")]
        public bool SetPageCount(long attachmentId, int pageCount)
        {
            var entity = this.attachmentRepository.Get(attachmentId);
            if (entity == null)
            {
                return false;
            }
            entity.PageCount = pageCount;
            this.attachmentRepository.Update(entity);
            return true;
        }
    }
}
