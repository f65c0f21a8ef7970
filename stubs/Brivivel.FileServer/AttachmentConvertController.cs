// Plain stand-in written for this project for the document conversion (file) service that the
// site calls at FileServerAddress, which is not in the repository. Delete removes an attachment's
// stored files; Convert hands the file to the Aspose stand-in, which renders nothing, and reports
// through the site's callback that no HTML preview can be made.
using System;
using System.Configuration;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using System.Web.Http;
using System.Web.Http.Description;
using Aspose.Words;
using Brivivel.Core.Components.Attachments;
using Brivivel.FileSystem;
using Brivivel.Logging;

namespace Brivivel.FileServer
{
    /// <summary>
    /// The two calls of AttachmentService: Convert after an upload, Delete when the files of an
    /// attachment are no longer used. Both take the attachment as XML and the TokenForService
    /// setting in the Authorization header.
    /// </summary>
    [ApiExplorerSettings(IgnoreApi = true)]
    public class AttachmentConvertController : ApiController
    {
        public IStoreProvider storeProvider { get; set; }

        [HttpPost, Route("api/AttachmentConvert/Convert")]
        public async Task<IHttpActionResult> Convert(Attachment attachment)
        {
            CheckToken();
            if (attachment == null)
            {
                return BadRequest();
            }
            if (!attachment.CanHtmlPreview)
            {
                return Ok();
            }
            try
            {
                string path = storeProvider.GetFullLocalPath(attachment.StorePath, attachment.FullStoreName);
                if (!AttachmentConfigurationSection.asposeWordsFileExtensions.Contains(attachment.Extension.ToLowerInvariant()))
                {
                    throw new NotSupportedException("The Aspose stand-in has no renderer for ." + attachment.Extension + " files.");
                }
                new Document(path).Save(Stream.Null, SaveFormat.Pdf);
            }
            catch (NotSupportedException ex)
            {
                LoggerFactory.GetLogger().Log(LogLevel.Warning, ex, "附件 " + attachment.Id + " 不能生成预览");
                await CallBack("SetHtmlPreviewFalse/" + attachment.Id);
            }
            return Ok();
        }

        [HttpPost, Route("api/AttachmentConvert/Delete")]
        public IHttpActionResult Delete(Attachment attachment)
        {
            CheckToken();
            if (attachment == null)
            {
                return BadRequest();
            }
            storeProvider.DeleteFile(attachment.StorePath, attachment.FullStoreName);
            if (attachment.MediaType == MediaType.Image)
            {
                // The resized copies that AttachmentService stored beside the original.
                foreach (ImageSizeTypeElement size in AttachmentConfigurationSection.GetConfiguration().ImageSizeTypes)
                {
                    storeProvider.DeleteFile(attachment.StorePath, storeProvider.GetSizeImageName(attachment.FullStoreName, new Size(size.Width, size.Height), size.ResizeMethod));
                }
            }
            return Ok();
        }

        /// <summary>
        /// AttachmentService sends the bare token as the header's value; a scheme and the token
        /// (as the callback controller takes it) pass too. Anything else is refused with 401.
        /// </summary>
        private void CheckToken()
        {
            AuthenticationHeaderValue auth = Request.Headers.Authorization;
            string token = ConfigurationManager.AppSettings["TokenForService"];
            string given = auth == null ? null : (auth.Parameter ?? auth.Scheme);
            if (string.IsNullOrEmpty(token) || given != token)
            {
                throw new HttpResponseException(new HttpResponseMessage(HttpStatusCode.Unauthorized)
                {
                    Headers = { { "WWW-Authenticate", "Basic" } }
                });
            }
        }

        /// <summary>
        /// Calls the site's api/AttachmentConvertCallback on the address this call came to.
        /// </summary>
        private async Task CallBack(string action)
        {
            using (var client = new HttpClient())
            {
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", ConfigurationManager.AppSettings["TokenForService"]);
                var uri = new Uri(Request.RequestUri, RequestContext.VirtualPathRoot.TrimEnd('/') + "/api/AttachmentConvertCallback/" + action);
                HttpResponseMessage response = await client.PostAsync(uri, new StringContent(""));
                response.EnsureSuccessStatusCode();
            }
        }
    }
}
