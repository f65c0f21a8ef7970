/*
 * Manages uploaded files as attachment records. It builds a record from the posted file, writes
 * the file and any resized image copies through storeProvider, pulls out a short text summary,
 * saves the row through attachmentRepository and raises EventBus<Attachment> events that other
 * modules react to. Each file update, or rollback, first saves a clone of the current row as a
 * history row whose ReferenceId points back to it, so ReferenceId 0 marks the current version.
 * Conversion and physical file deletion are handed to a remote file service over HTTP, and
 * failures there are logged instead of thrown. All dependency properties must be set before any
 * method that uses them is called.
 */
using Brivivel.Core.Components.Favorites;
using Brivivel.Events;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Web;
using Aspose.Cells;
using Aspose.Slides;
using Aspose.Slides.Export;
using Aspose.Slides.Pptx;
using Aspose.Slides.Util;
using Aspose.Words;
using Brivivel.Core.Data;
using Brivivel.Core.Components.Attachments.Repositories;
using Brivivel.Core.Components.KnowledgeManagement;
using Brivivel.Core.Components.KnowledgeManagement.Models;
using Brivivel.Core.Components.Tags;
using Brivivel.Core.TenantTypes;
using Brivivel.Database.Paging;
using Brivivel.FileSystem;
using Brivivel.Imaging;
using Brivivel.Imaging.Filters;
using Brivivel.Logging;
using Brivivel.License;
using Brivivel.Utilities;
using System.Text;
using System.Drawing;
using Brivivel.Core.Components.Points;
using System.Text.RegularExpressions;
using StringComparison = System.StringComparison;
using iTextSharp.text.pdf.parser;
using iTextSharp.text.pdf;

namespace Brivivel.Core.Components.Attachments
{
    /// <summary>
    /// Implements IDeleteDataService through DeleteUselessData, DeleteUserData and TakeoverUserData
    /// at the end of the class.
    /// </summary>
    public class AttachmentService :IDeleteDataService
    {
        #region 依赖

        /// <summary>
        /// Stores both current rows and history rows, and answers the store-path lookup that
        /// decides whether a physical file can be removed.
        /// </summary>
        public IAttachmentRepository attachmentRepository { get; set; }

        public TenantTypeService tenantTypeService { get; set; }

        public KnowledgeService knowledgeService { get; set; }

        /// <summary>
        /// 收藏接口
        /// </summary>
        public FavoriteService favoriteService { get; set; }

        /// <summary>
        /// Writes the original file and resized image copies, joins store directories and maps a
        /// stored file to the local path that GetSummary reads.
        /// </summary>
        public IStoreProvider storeProvider { get; set; }

        /// <summary>
        /// 标签服务接口
        /// </summary>
        public TagService tagService { get; set; }
        #endregion
        #region 公开方法

        /// <summary>
        /// 附件的上传
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="file"></param>
        public Attachment Upload(long userId, HttpPostedFileBase file)
        {
            // Create later assigns a new Id, so the one set here is replaced. DateCreated must be
            // set before FillAttachmentInformation, which builds the date folders of the store
            // path from it.
            Attachment attachment = new Attachment();
            attachment.Id = IdGenerator.Next();
            attachment.Version = 1;
            attachment.UserCreated = userId;
            attachment.UserModified = userId;
            attachment.DateCreated = DateTime.UtcNow;
            attachment.DateModified = DateTime.UtcNow;

            // Sets name, store location, size, content type and media type. Store and GetSummary
            // both depend on the store path, media type and extension set here.
            this.FillAttachmentInformation(file, ref attachment);

            // Store disposes the stream when it finishes. The using block still disposes it if
            // Store throws earlier.
            using (Stream fileStream = file.InputStream)
            {
                this.Store(attachment, fileStream);
            }

            //填充摘要信息
            attachment.Summary = this.GetSummary(attachment,150);

            // The row is inserted, and the Create event raised, before conversion is requested.
            this.Create(attachment);

            //调用文档转换服务
            this.Convert(attachment);

            return attachment;
        }
        /// <summary>
        /// 上传不经过审批的图片
        /// </summary>
        /// <param name="userId">用户ID</param>
        /// <param name="imageWidth">图片指定宽度</param>
        /// <param name="imageHeight">图片指定高度</param>
        /// <param name="file">文件流</param>
        /// <returns>返回Attachment对象</returns>
        public Attachment ImageUpload(long userId, int imageWidth, int imageHeight, HttpPostedFileBase file)
        {
            // Set up as in Upload. This path stores one resized copy at the caller's size instead
            // of the configured sizes, and computes no summary and requests no conversion.
            Attachment attachment = new Attachment();
            attachment.Id = IdGenerator.Next();
            attachment.Version = 1;
            attachment.UserCreated = userId;
            attachment.UserModified = userId;
            attachment.DateCreated = DateTime.UtcNow;
            attachment.DateModified = DateTime.UtcNow;

            this.FillAttachmentInformation(file, ref attachment);

            using (Stream fileStream = file.InputStream)
            {
                // The original is stored first. If decoding then throws, the file stays stored but
                // no row is created.
                storeProvider.AddOrUpdateFile(attachment.StorePath, attachment.FullStoreName, fileStream);
                Image image = Image.FromStream(fileStream);
                // An animated GIF gets no resized copy; only its original is stored.
                if (!ImageProcessor.IsGIFAnimation(image))
                {
                    Stream imageStream = ImageProcessor.Resize(fileStream, imageWidth, imageHeight, ResizeMethod.AutoCrop);
                    // The resized copy is written next to the original file stored above.
                    storeProvider.AddOrUpdateFile(attachment.StorePath, storeProvider.GetSizeImageName(attachment.FullStoreName, new Size(imageWidth, imageHeight), ResizeMethod.AutoCrop), imageStream);
                    // Resize can hand back the input stream itself, so the result is disposed only
                    // when it is a separate stream.
                    if (imageStream != fileStream)
                    {
                        imageStream.Dispose();
                    }
                }
                if (fileStream != null)
                {
                    fileStream.Dispose();
                }
            }

            // As in Upload, the row is written only after the files, so a failure while storing
            // leaves no row behind.
            this.Create(attachment);
            return attachment;
        }

        /// <summary>
        /// 创建附件
        /// </summary>
        /// <param name="attachment"></param>
        public void Create(Attachment attachment)
        {
            // Every call starts a new chain: a fresh Id, ReferenceId 0 to mark the current
            // version, and version 1, whatever the caller had set.
            attachment.Id = IdGenerator.Next();
            attachment.ReferenceId = 0;
            attachment.Version = 1;
            this.attachmentRepository.Insert(attachment);
            // Listeners such as the points and search modules see the attachment only after the
            // insert.
            Events.EventBus<Attachment>.Instance().OnAfter(attachment, new CommonEventArgs(EventOperationType.Instance().Create()));
        }

        /// <summary>
        /// 更新附件
        /// </summary>
        /// <param name="attachmentId"></param>
        /// <param name="userId"></param>
        /// <param name="file"></param>
        public Attachment Update(long attachmentId, long userId, HttpPostedFileBase file)
        {
            //更新的附件
            Attachment attachment = this.attachmentRepository.Get(attachmentId);

            //复制历史记录
            Attachment historyAttachment = attachment.Clone();
            // The history row is a snapshot of the state before the update. It gets its own Id and
            // points back through ReferenceId, while the current row keeps its Id so references to
            // it stay valid.
            historyAttachment.ReferenceId = attachment.Id;
            historyAttachment.Id = IdGenerator.Next();

            // A new StoreName is generated, so the new file does not overwrite the one the history
            // row still points to. DateCreated is unchanged, so the date folders come from the
            // original creation date.
            this.FillAttachmentInformation(file, ref attachment);
            attachment.Version++;
            attachment.UserModified = userId;
            attachment.DateModified = DateTime.UtcNow;
            //更新派生文件
            attachment.HasThumbnail = null;
            attachment.VideoPlay = null;
            attachment.HtmlPreview = null;
            // Store disposes file.InputStream when it is done.
            this.Store(attachment, file.InputStream);
            //更新搜索所需要的摘要信息
            attachment.Summary = this.GetSummary(attachment,150);

            // The current row is updated before the history row is inserted, and the Update event
            // comes after both. Event handlers therefore already see the new history row, and the
            // points module counts on that.
            this.attachmentRepository.Update(attachment);
            this.attachmentRepository.Insert(historyAttachment);

            //重新转化文档
            this.Convert(attachment);

            Events.EventBus<Attachment>.Instance().OnAfter(attachment, new CommonEventArgs(EventOperationType.Instance().Update()));
            return attachment;
        }

        /// <summary>
        /// Replaces the stored row with the caller's object, keeping the stored Id, forcing
        /// ReferenceId 0 and raising the version. Unlike the file overload, it touches no stored
        /// files, summary or conversion.
        /// </summary>
        public Attachment Update(long attachmentId, long userId, Attachment attachment)
        {
            //更新的附件
            Attachment toEditAttachment = this.attachmentRepository.Get(attachmentId);

            //复制历史记录
            Attachment historyAttachment = toEditAttachment.Clone();
            historyAttachment.ReferenceId = toEditAttachment.Id;
            historyAttachment.Id = IdGenerator.Next();

            // For a stored version 3, the saved object gets version 4 while the history snapshot
            // keeps version 3.
            attachment.Version = toEditAttachment.Version + 1;
            attachment.Id = toEditAttachment.Id;
            attachment.ReferenceId = 0;
            toEditAttachment = attachment;

            attachmentRepository.Update(toEditAttachment);
            attachmentRepository.Insert(historyAttachment);

            Events.EventBus<Attachment>.Instance().OnAfter(toEditAttachment, new CommonEventArgs(EventOperationType.Instance().Update()));

            return toEditAttachment;
        }

        /// <summary>
        /// Saves the object as given and raises the Update event without adding a history row.
        /// Rename and Rollback rely on this.
        /// </summary>
        public void Update(Attachment attachment)
        {
            this.attachmentRepository.Update(attachment);
             Events.EventBus<Attachment>.Instance().OnAfter(attachment, new CommonEventArgs(EventOperationType.Instance().Update()));
        }

        /// <summary>
        /// toId is expected to be a history row. Its ReferenceId names the current row, which takes
        /// over the history row's file and metadata while keeping its own Id.
        /// </summary>
        public void Rollback(long toId)
        {
            //回滚到的目标附件
            Attachment attachment = this.attachmentRepository.Get(toId);
            //当前附件
            Attachment currentAttachment = this.attachmentRepository.Get(attachment.ReferenceId);

            //复制一个当前附件的历史记录
            Attachment historyAttachment = currentAttachment.Clone();
            // The current state is saved as a new history row first, so the rollback itself can
            // later be rolled back.
            historyAttachment.ReferenceId = currentAttachment.Id;
            historyAttachment.Id = IdGenerator.Next();

            this.attachmentRepository.Insert(historyAttachment);

            //当前附件回滚为指定历史记录附件
            currentAttachment.Name = attachment.Name;
            currentAttachment.StoreName = attachment.StoreName;
            // Taking the old StorePath and StoreName makes two rows share one physical file.
            // DeleteAttachmentFiles checks for such sharing before it removes anything.
            currentAttachment.StorePath = attachment.StorePath;
            currentAttachment.Extension = attachment.Extension;
            currentAttachment.Size = attachment.Size;
            currentAttachment.MediaType = attachment.MediaType;
            currentAttachment.ContentType = attachment.ContentType;
            currentAttachment.ImageWidth = attachment.ImageWidth;
            currentAttachment.ImageHeight = attachment.ImageHeight;
            currentAttachment.Summary = attachment.Summary;
            currentAttachment.UserCreated = attachment.UserCreated;
            currentAttachment.UserModified = attachment.UserModified;
            currentAttachment.DateCreated = attachment.DateCreated;
            // Only DateModified is set to now; creation data and user ids come from the target
            // version.
            currentAttachment.DateModified = DateTime.UtcNow;
            currentAttachment.HasThumbnail = attachment.HasThumbnail;
            currentAttachment.VideoPlay = attachment.VideoPlay;
            currentAttachment.HtmlPreview = attachment.HtmlPreview;
            // The version keeps rising. A current version 5 rolled back to version 2 becomes
            // version 6 with version 2's content.
            currentAttachment.Version++;

            Update(currentAttachment);
        }

        /// <summary>
        /// Goes through Update(Attachment), so only the name changes, no history row is added and
        /// the Update event fires.
        /// </summary>
        public void Rename(long attachmentId, string displayName)
        {
            Attachment attachment = Get(attachmentId);
            attachment.Name = displayName;
            Update(attachment);
        }

        /// <summary>
        /// 删除附件
        /// </summary>
        /// <param name="attachmentId"></param>
        public void Delete(long attachmentId)
        {
            //删除附件
            Attachment attachment = this.attachmentRepository.Get(attachmentId);
            this.Delete(attachment);
        }

        /// <summary>
        /// 删除附件
        /// </summary>
        /// <param name="attachment"></param>
        public void Delete(Attachment attachment)
        {
            //删除附件
            this.attachmentRepository.Delete(attachment);
            //删除附件文件
            this.DeleteAttachmentFiles(attachment);

            //如果是最后一个历史记录,删除附件的历史记录
            if (attachment.ReferenceId == 0)
            {
                // Only a current row (ReferenceId 0) cascades: all its history rows and their
                // files are removed, along with library data and tags. Deleting a history row
                // removes just that row and, when nothing else shares it, its file. Int32.MaxValue
                // requests every history row.
                var histories = this.attachmentRepository.GetHistories(attachment.Id, Int32.MaxValue);
                if (histories != null && histories.Count() > 0)
                {
                    foreach (Attachment history in histories)
                    {
                        // Each row is deleted before its file check, so a file shared by rows in
                        // this chain is removed only once the last of them is gone.
                        this.attachmentRepository.Delete(history);
                        DeleteAttachmentFiles(history);
                    }
                }

                //删除文档的相关数据
                
                KnowledgeInBase knowledgeInBase = knowledgeService.GetKnowledgeInBaseByKnowledgeId(attachment.Id);
                // This event is raised before DeleteKnowledge, so handlers can still read the
                // knowledge data. An attachment outside any library (one uploaded without kbId)
                // has no library data to remove.
                if (knowledgeInBase != null)
                {
                    EventBus<KnowledgeInBase, KnowledgeEventArgs>.Instance().OnAfter(knowledgeInBase, new KnowledgeEventArgs(attachment, EventOperationType.Instance().Delete()));

                    knowledgeService.DeleteKnowledge(attachment.Id);//删除文档在文档库中的数据
                }

                // Tag links are removed for every deleted current attachment, whether or not it
                // was in a library.
                tagService.DeleteTagReference(attachment.Id,
                               TenantTypeIds.Instance().Attachment());

                //删除文档,发送文档删除事件
                Events.EventBus<Attachment>.Instance().OnAfter(attachment, new CommonEventArgs(EventOperationType.Instance().Delete()));
            }
        }

        /// <summary>
        /// 删除附件文件
        /// </summary>
        /// <param name="attachment"></param>
        public void DeleteAttachmentFiles(Attachment attachment)
        {
            //判断附件文件是否可删除
            IEnumerable<Attachment> actualAttachments = this.attachmentRepository.GetsByStorePathName(attachment.StorePath, attachment.StoreName);
            // Callers delete the row first, so any row still found here shares the same file, for
            // example after a Rollback. The file is then kept and nothing is sent.
            if (actualAttachments.Count() > 0)
            {
                return;
            }

            // Clearing the two text fields keeps the attachment's long content out of the XML
            // request body.
            Attachment deleteAttachment = attachment.Clone();//确保只有最基本的数据能够传给文件服务
            deleteAttachment.ResolvedBody = null;
            deleteAttachment.Summary = null;

            try
            {
                using (HttpClient httpClient = new HttpClient())
                {
                    httpClient.BaseAddress = new Uri(ConfigurationManager.AppSettings["FileServerAddress"]);
                    httpClient.DefaultRequestHeaders.Add("Authorization", ConfigurationManager.AppSettings["TokenForService"]);
                    // .Result blocks until the file service answers. A non-success status throws
                    // in EnsureSuccessStatusCode and ends up in the catch below.
                    HttpResponseMessage response = httpClient.PostAsXmlAsync("api/AttachmentConvert/Delete", deleteAttachment).Result;
                    response.EnsureSuccessStatusCode();
                }
            }
            catch (Exception ex)
            {
                // Failures are only logged, so the database row stays deleted even if the physical
                // files remain.
                LoggerFactory.GetLogger().Error(ex, "删除附件物理文件时错误");
            }
        }

        #endregion

        #region 私有方法

        /// <summary>
        /// 填充附件信息
        /// </summary>
        /// <param name="file"></param>
        private void FillAttachmentInformation(HttpPostedFileBase file, ref Attachment attachment)
        {
            // Keeps only the text after the last backslash, so a full client path such as
            // C:\docs\report.docx yields report.docx. A name with no backslash is kept whole
            // because LastIndexOf returns -1.
            string fullFileName = file.FileName.Substring(file.FileName.LastIndexOf("\\") + 1);
            attachment.Name = FileUtility.GetFileNameWithoutExtension(fullFileName);
            // A hyphen-free GUID is used as the stored name, so two uploads with the same original
            // name do not collide.
            attachment.StoreName = Guid.NewGuid().ToString("N");

            AttachmentConfigurationSection configuration = AttachmentConfigurationSection.GetConfiguration();
            string[] storePathItems = configuration.StoreDirectory.Split('/', '\\');
            //拼接时间分割的目录,确保某个文件夹中的文件在合理的范围
            storePathItems = storePathItems.Concat(attachment.DateCreated.ToString("yyyy-MM-dd").Split('-')).ToArray();
            // The configured directory's segments are followed by the year, month and day of
            // DateCreated, giving one folder per day. For example, a StoreDirectory of
            // Uploads/Attachments gives five segments, the last three being year, month and day.
            attachment.StorePath = storeProvider.JoinDirectory(storePathItems);
            attachment.Extension = FileUtility.GetFileExtension(fullFileName);
            attachment.Size = file.ContentLength;
            // Lower-cased so the prefix and suffix checks below ignore the case the client sent.
            attachment.ContentType = file.ContentType.ToLower();

            // The first matching branch wins, and content type is checked before the extension
            // lists. An image or text content type therefore decides the media type even when the
            // extension is in the office, audio or video list.
            if (attachment.ContentType.StartsWith("image"))
            {
                string rawFormat;
                int width;
                int height;
                // For a declared image, the content itself is checked. The detected format
                // replaces the client's content type, and the dimensions are recorded.
                if (ImageMetadata.Check(file.InputStream, out rawFormat, out width, out height))
                {
                    attachment.MediaType = MediaType.Image;
                    attachment.ContentType = rawFormat;
                    attachment.ImageWidth = width;
                    attachment.ImageHeight = height;
                }
                else
                {
                    // A declared image whose content fails the check is marked unknown with
                    // MediaType Other, so Store makes no resized copies of it.
                    attachment.ContentType = "unknown/unknown";
                    attachment.MediaType = MediaType.Other;
                }
            }
            else if (attachment.ContentType.StartsWith("text"))
            {
                attachment.MediaType = MediaType.Text;
            }
            else if (AttachmentConfigurationSection.officeFileExtensions.Contains(attachment.Extension))
            {
                attachment.MediaType = MediaType.Office;
            }
            else if (attachment.Extension.Equals("pdf"))
            {
                attachment.MediaType = MediaType.PDF;
            }
            else if (attachment.ContentType.EndsWith("x-shockwave-flash"))
            {
                attachment.MediaType = MediaType.Flash;
            }
            else if (AttachmentConfigurationSection.audioFileExtensions.Contains(attachment.Extension))
            {
                attachment.MediaType = MediaType.Audio;
            }
            else if (AttachmentConfigurationSection.videoFileExtensions.Contains(attachment.Extension))
            {
                attachment.MediaType = MediaType.Video;
            }
            else
            {
                attachment.MediaType = MediaType.Other;
            }
        }
        #region 私有方法
        /// <summary>
        /// 将文件存储到文件系统
        /// </summary>
        /// <param name="attachment"></param>
        /// <param name="fileStream"></param>
        private void Store(Attachment attachment, Stream fileStream)
        {
            // The original is always written under FullStoreName. The resized copies get names
            // derived from it by GetSizeImageName.
            this.storeProvider.AddOrUpdateFile(attachment.StorePath, attachment.FullStoreName, fileStream);

            if (attachment.MediaType == MediaType.Image)
            {
                Image image = Image.FromStream(fileStream);
                if (!ImageProcessor.IsGIFAnimation(image))
                {
                    AttachmentConfigurationSection configuration = AttachmentConfigurationSection.GetConfiguration();
                    //对图片进行缩放存储操作
                    if (configuration.ImageSizeTypes != null && configuration.ImageSizeTypes.Count > 0)
                    {
                        foreach (ImageSizeTypeElement imageSizeTypeElement in configuration.ImageSizeTypes)
                        {
                            // Each configured size adds one more file. For example, two configured
                            // sizes store three files in all.
                            Stream imageStream = ImageProcessor.Resize(fileStream, imageSizeTypeElement.Width, imageSizeTypeElement.Height, imageSizeTypeElement.ResizeMethod);
                            this.storeProvider.AddOrUpdateFile(attachment.StorePath, this.storeProvider.GetSizeImageName(attachment.FullStoreName, new Size(imageSizeTypeElement.Width, imageSizeTypeElement.Height), imageSizeTypeElement.ResizeMethod), imageStream);
                            if (imageStream != fileStream)
                            {
                                imageStream.Dispose();
                            }
                        }
                    }
                }
            }
            // The stream is disposed here for every media type, so callers must not use it after
            // Store.
            if (fileStream != null)
            {
                fileStream.Dispose();
            }
        }
        #endregion

        /// <summary>
        /// 获取附件
        /// </summary>
        /// <param name="attachmentId"></param>
        /// <returns></returns>
        public Attachment Get(long attachmentId)
        {
            return this.attachmentRepository.Get(attachmentId);
        }

        public IEnumerable<Attachment> Gets(IEnumerable<long> attachmentIds)
        {
            return attachmentRepository.PopulateEntitiesByEntityIds(attachmentIds);
        }

        /// <summary>
        /// 获取附件的历史记录
        /// </summary>
        /// <param name="attachmentId"></param>
        /// <param name="topNum"></param>
        /// <returns></returns>
        public IEnumerable<Attachment> GetHistories(long attachmentId, int topNum)
        {
            return this.attachmentRepository.GetHistories(attachmentId, topNum);
        }

        /// <summary>
        /// 分页获取用户的附件
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <returns></returns>
        public PagingDataSet<Attachment> GetUserAttachments(long userId, int pageSize, int pageIndex)
        {
            return this.attachmentRepository.GetUserAttachments(userId, pageSize, pageIndex);
        }

        /// <summary>
        /// 获取附件的摘要信息
        /// </summary>
        /// <param name="attachment"></param>
        /// <returns></returns>
        public string GetSummary(Attachment attachment,int maxLength)
        {
            // A file over the configured conversion size limit, or a maxLength of zero or less,
            // gets an empty summary and the file is never opened.
            if (attachment.Size>AttachmentConfigurationSection.maxConversionFileSize||maxLength<=0)
            {
                return string.Empty;
            }
            
            StringBuilder summaryBuilder = new StringBuilder();
            // The file is read back from its local store location, so Store must have run first.
            string filePath = storeProvider.GetFullLocalPath(attachment.StorePath, attachment.FullStoreName);
                                                                                             
            try
            {
                // The reader is chosen by extension: the configured Aspose.Words list first, then
                // spreadsheets, ppt, pptx and pdf. Any other extension leaves the summary empty.
                if (AttachmentConfigurationSection.asposeWordsFileExtensions.Contains(attachment.Extension))                
                {
                    Aspose.Words.Document document = null;
                    if (attachment.Extension.Equals("txt",StringComparison.OrdinalIgnoreCase))
                    {
                        LoadOptions loadOptions = new LoadOptions();
                        // Plain text is read with the system default code page, while xml is read
                        // as UTF-8.
                        loadOptions.Encoding=System.Text.Encoding.Default;
                        document = new Aspose.Words.Document(filePath, loadOptions);
                    }
                    else if (attachment.Extension.Equals("xml", StringComparison.OrdinalIgnoreCase))
                    {
                        LoadOptions loadOptions = new LoadOptions();
                        loadOptions.Encoding = System.Text.Encoding.UTF8;
                        document = new Aspose.Words.Document(filePath, loadOptions);
                    }
                    else
                    {
                        document = new Aspose.Words.Document(filePath);
                    }
                    using (Stream ostream = new MemoryStream())
                    {
                        // The whole document is rendered to plain text in memory, then read line
                        // by line.
                        document.Save(ostream, SaveFormat.Text);
                        ostream.Position = 0;
                        StreamReader streamReader = new StreamReader(ostream);
                        string line;
                        // The loop stops at the end of the text or once the builder reaches
                        // maxLength. The newline added by AppendLine counts toward that length.
                        do
                        {
                             line = streamReader.ReadLine();
                            if (!string.IsNullOrEmpty(line))                            
                            {
                                // All whitespace, including the spaces between words, is removed.
                                // Lines that end up empty are skipped.
                                line = Regex.Replace(line, "\\s+", "");
                                if (!string.IsNullOrEmpty(line))                                
                                {
                                    summaryBuilder.AppendLine(line);
                                }
                            }
                        }
                        while (line!=null && summaryBuilder.Length<maxLength);
                    }
                }
                else if (attachment.Extension.Equals("xls",StringComparison.OrdinalIgnoreCase)                    
                    || attachment.Extension.Equals("xlsx", StringComparison.OrdinalIgnoreCase) 
                    || attachment.Extension.Equals("ods", StringComparison.OrdinalIgnoreCase) )                
                {
                    Workbook workbook = new Workbook(filePath);
                    TxtSaveOptions txtSaveOptions = new TxtSaveOptions();
                    txtSaveOptions.Separator='\t';
                    for (int i = 0; i < workbook.Worksheets.Count; i++)
                    {
                        // The text export is taken once per sheet, with each sheet made active in
                        // turn.
                        workbook.Worksheets.ActiveSheetIndex = i;
                        using (Stream ostream = new MemoryStream())                        
                        {
                            workbook.Save(ostream, txtSaveOptions);                            
                            ostream.Position = 0;

                          
                            StreamReader streamReader = new StreamReader(ostream);
                            string line = streamReader.ReadToEnd();                            
                            if (!string.IsNullOrEmpty(line))
                            {
                                line = Regex.Replace(line, "\\s+", "");
                                if (!string.IsNullOrEmpty(line))                                
                                {
                                    summaryBuilder.AppendLine(line);
                                }
                            }
                        }
                        // The limit is checked only between sheets, so one large sheet can add far
                        // more than maxLength. The Substring at the end trims the excess.
                        if (summaryBuilder.Length>=maxLength)
                        {
                            break;
                        }
                    }
                }
                else if (attachment.Extension.Equals("ppt",StringComparison.OrdinalIgnoreCase))                
                {
                    // Legacy ppt slides are walked by position, from 1 up to the last position.
                    Presentation presentation = new Presentation(filePath);
                    for (int i = 1; i <= presentation.Slides.LastSlidePosition; i++)                    
                    {
                        var slide = presentation.GetSlideByPosition(i);
                        foreach (var shape in slide.Shapes)
                        {
                            Paragraphs paragraphs = null;
                            // Text comes from the shape's text frame, or failing that, from a text
                            // placeholder.
                            if (shape.TextFrame!=null)
                            {
                                paragraphs = shape.TextFrame.Paragraphs;
                            }
                            else if (shape.Placeholder != null && shape.IsTextHolder && shape.Placeholder is TextHolder)
                            {
                                TextHolder textHolder = (TextHolder)shape.Placeholder;
                                paragraphs = textHolder.Paragraphs;
                            }
                            if (paragraphs!=null)
                            {
                                foreach (Paragraph paragraph in paragraphs)
                                {
                                    string line = paragraph.Text;                                    
                                    if (!string.IsNullOrEmpty(line))
                                    {
                                        line = Regex.Replace(line, "\\s+", "");
                                        if (!string.IsNullOrEmpty(line))                                        
                                        {
                                            summaryBuilder.AppendLine(line);
                                        }
                                    }
                                }
                            }
                        }
                        if (summaryBuilder.Length>=maxLength)
                        {
                            break;
                        }
                    }
                }
                else if (attachment.Extension.Equals("pptx",StringComparison.OrdinalIgnoreCase))
                {
                    using (PresentationEx presentationEx = new PresentationEx(filePath))
                    {
                        // For pptx, text is taken per portion, so a paragraph with several
                        // formatted runs adds one line for each run. The limit is checked after
                        // each slide.
                        foreach (BaseSlideEx baseSlide in presentationEx.Slides)
                        {
                            var textFrames = SlideUtil.GetAllTextBoxes(baseSlide);
                            foreach (TextFrameEx textFrame in textFrames)
                            {
                                foreach (ParagraphEx paragraph in textFrame.Paragraphs)
                                {
                                    foreach (PortionEx portion in paragraph.Portions)
                                    {
                                        string line = portion.Text;

                                        if (!string.IsNullOrEmpty(line))
                                        {
                                            line = Regex.Replace(line, "\\s+", "");
                                            if (!string.IsNullOrEmpty(line))
                                            {
                                                summaryBuilder.AppendLine(line);
                                            }
                                        }
                                    }
                                }
                            }
                            if (summaryBuilder.Length>=maxLength)
                            {
                                break;
                            }
                        }
                    }
                }
                else if (attachment.Extension.Equals("pdf",StringComparison.OrdinalIgnoreCase))                
                {
                    using (PdfReader reader = new PdfReader(filePath))                    
                    {
                        // PDF page numbers start at 1. Each page gets its own strategy, since a
                        // strategy's text builds up across pages.
                        for (int i = 1; i <= reader.NumberOfPages; i++)                        
                        {
                            ITextExtractionStrategy strategy = new SimpleTextExtractionStrategy();
                            string line = PdfTextExtractor.GetTextFromPage(reader, i, strategy);                            
                            if (!string.IsNullOrEmpty(line))                            
                            {
                                line = Regex.Replace(line, "\\s+", "");
                                if (!string.IsNullOrEmpty(line))                                
                                {
                                    summaryBuilder.AppendLine(line);
                                }
                            }
                            // Checking after each page stops reading a long PDF early.
                            if (summaryBuilder.Length>=maxLength)
                            {
                                break;
                            }
                        }
                        reader.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                // A parse error is logged as a warning. Whatever text was collected before the
                // error is still returned.
                LoggerFactory.GetLogger().Log(LogLevel.Warning, ex, "从文档中解析内容时遇到未知错误！");
            }

            string summary = string.Empty;
            if (summaryBuilder.Length > 0)
            {
                // Example: with maxLength 150, two stripped lines of 100 characters come to over
                // 200 characters with their newlines, and only the first 150 are kept.
                summary = summaryBuilder.ToString().Substring(0, Math.Min(summaryBuilder.Length, maxLength));
            }
            return summary;
        }

        #endregion


        /// <summary>
        /// 根据知识库ID获取资源文档
        /// </summary>
        /// <param name="kbId"></param>
        /// <returns></returns>
        public PagingDataSet<Attachment> GetsInKB(long? kbId,int pageSize,int pageIndex)
        {
            // kbId is passed through unchanged, including null; the repository decides what null
            // selects.
            return attachmentRepository.GetsInKB(kbId, pageSize, pageIndex);
        }

        public void Convert(Attachment attachment)
        {
            // Works on a trimmed clone, so the caller's attachment keeps its ResolvedBody and
            // Summary.
            Attachment convertAttachment = attachment.Clone();//确保只有最基本的数据能够传给文件服务
            convertAttachment.ResolvedBody = null;
            convertAttachment.Summary = null;

            try
            {
                using (HttpClient httpClient = new HttpClient())
                {
                    httpClient.BaseAddress = new Uri(ConfigurationManager.AppSettings["FileServerAddress"]);
                    httpClient.DefaultRequestHeaders.Add("Authorization", ConfigurationManager.AppSettings["TokenForService"]);
                    // .Result makes the caller wait for the file service's reply. A non-success
                    // status throws and is caught below.
                    HttpResponseMessage response = httpClient.PostAsXmlAsync("api/AttachmentConvert/Convert", convertAttachment).Result;
                    response.EnsureSuccessStatusCode();
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed, so Upload and Update return normally when
                // conversion fails.
                LoggerFactory.GetLogger().Error(ex, "调用文档转换服务时失败");
            }
        }

        /// <summary>
        /// 根据时间数组，统计每个时间的文档数
        /// </summary>
        /// <param name="dateTimes"></param>
        /// <param name="statisticType"></param>
        /// <returns></returns>
        public IEnumerable<int> GetAttachmentCount(IEnumerable<DateTime> dateTimes,StatisticType statisticType)
        {
            return this.attachmentRepository.GetAttachmentCount(dateTimes,statisticType);
        }

        public void DeleteUselessData()
        {
        }

        /// <summary>
        /// Each attachment goes through Delete. A current row therefore takes its history rows,
        /// files, library data and tags with it and raises a Delete event.
        /// </summary>
        public void DeleteUserData(long userId)
        {
            var attachments = attachmentRepository.GetUserAttachments(userId);
            foreach (var item in attachments)
            {
                Delete(item);
            }
        }

        /// <summary>
        /// The transfer of ownership is done entirely in the repository.
        /// </summary>
        public void TakeoverUserData(long fromUserId, long toUserId)
        {
            attachmentRepository.TakeoverUserData(fromUserId,toUserId);
        }
    }
}
