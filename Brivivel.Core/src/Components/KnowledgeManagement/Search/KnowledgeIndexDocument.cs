/*
 * Turns a knowledge item into a Lucene document for the search index. Convert reads the item's
 * knowledge-base link and tags through services resolved from DIContainer, then adds id, name,
 * summary, media-type and date fields. It also extracts body text by the item's kind: wiki HTML is
 * stripped, and attachment files under the size limit are parsed by extension with Aspose, or with
 * iTextSharp for PDF. Long extractions are split over several Body fields with the same name,
 * which Lucene searches as one field.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Aspose.Cells;
using Aspose.Slides;
using Aspose.Slides.Pptx;
using Aspose.Slides.Util;
using Aspose.Words;
using Brivivel.Core.Components.Attachments;
using Brivivel.Core.Components.KnowledgeManagement.Models;
using Brivivel.Core.Components.Tags;
using Brivivel.Core.Components.Wikies;
using Brivivel.Environment;
using Brivivel.FileSystem;
using Brivivel.Logging;
using Brivivel.Utilities;
using iTextSharp.text.pdf;
using iTextSharp.text.pdf.parser;
using Lucene.Net.Documents;
using NPinyin;
using DateTools = Lucene.Net.Documents.DateTools;
using Document = Lucene.Net.Documents.Document;
using Field = Lucene.Net.Documents.Field;

namespace Brivivel.Core.Components.KnowledgeManagement.Search
{
    public class KnowledgeIndexDocument
    {
        /// <summary>
        /// Field names shared with the search side; queries and sorts must use these exact strings,
        /// whatever the constant is called.
        /// </summary>
        public static readonly string Id = "Id";
        public static readonly string KBId = "KBId";
        public static readonly string Name = "Name";
        public static readonly string NameToSort = "NameToSot";
        public static readonly string Body = "Body";
        public static readonly string Summary = "Summary";
        public static readonly string Tag = "Tag";
        public static readonly string MediaTypes = "MediaType";
        public static readonly string UserCreated = "UserCreated";
        public static readonly string DateCreated = "DateCreated";
        public static readonly string DateModified = "DateModified";
        public static readonly string HitCount = "HitCount";

        /// <summary>
        /// Text fields are lowercased before indexing, so terms searched against them must be
        /// lowercased too.
        /// </summary>
        public static Document Convert(Knowledge knowledge)
        {
            Document document = new Document();
            KnowledgeService service = DIContainer.Resolve<KnowledgeService>();
            // The KnowledgeInBase link supplies the knowledge-base id, the hit count and the
            // tenant type used for the tag lookup.
            KnowledgeInBase kib = service.GetKnowledgeInBaseByKnowledgeId(knowledge.Id);
            // Id and KBId are stored unanalyzed, so they match exactly and can be read back from
            // hits.
            document.Add(new Field(Id, knowledge.Id.ToString(), Field.Store.YES, Field.Index.NOT_ANALYZED));
            
            document.Add(new Field(KBId, kib.KBId.ToString(), Field.Store.YES, Field.Index.NOT_ANALYZED));
            document.Add(new Field(Name, knowledge.Name.ToLower(), Field.Store.YES, Field.Index.ANALYZED));
            // Sort key: the lowercased name turned into pinyin with spaces removed, indexed as a
            // single token and not stored, so sorting by it orders Chinese names by pronunciation.
            document.Add(new Field(NameToSort, Pinyin.GetPinyin(knowledge.Name.ToLower()).Replace(" ", ""), Field.Store.NO, Field.Index.NOT_ANALYZED));
            if (!string.IsNullOrEmpty(knowledge.Summary))
            {
                // Summary is analyzed for search but not stored, so hits cannot return its text.
                document.Add(new Field(Summary, knowledge.Summary.ToLower(), Field.Store.NO, Field.Index.ANALYZED));
            }
            // Only wikis and attachments get body text; other kinds are indexed by name, summary
            // and metadata alone.
            if (knowledge is Wiki)
            {
                var wiki = (Wiki)knowledge;
                if (!string.IsNullOrEmpty(wiki.Body))
                {
                    // HTML is stripped first and BB tags second; the result is checked again
                    // because a body made only of markup leaves nothing.
                    string body = HtmlUtility.StripBBTags(HtmlUtility.StripHtml(wiki.Body, true, true));
                    if (!string.IsNullOrEmpty(body))
                    {
                        document.Add(new Field(Body, body.ToLower(), Field.Store.NO, Field.Index.ANALYZED)); 
                    }
                }
            }
            else if (knowledge is Attachment)
            {
                // The stored file is resolved to a local path because the Aspose and iTextSharp
                // readers below open files by path.
                IStoreProvider storage = DIContainer.Resolve<IStoreProvider>();
                var attach = (Attachment)knowledge;
                string filePath = storage.GetFullLocalPath(attach.StorePath, attach.FullStoreName);
                // Larger files skip content extraction but still get their media-type and metadata
                // fields.
                if (attach.Size <= AttachmentConfigurationSection.maxConversionFileSize)
                {
                    try
                    {
                        // Extensions in the configured Aspose.Words list are loaded as a Word
                        // document and rendered to plain text.
                        if (AttachmentConfigurationSection.asposeWordsFileExtensions.Contains(attach.Extension))
                        {
                            StringBuilder sb = new StringBuilder();
                            int readLineTimes = 0;
                            string line = null;
                            Aspose.Words.Document doc = null;
                            // Text files are read with the system default code page and XML with
                            // UTF-8; other formats are loaded without explicit options.
                            if (attach.Extension.Equals("txt", StringComparison.OrdinalIgnoreCase))
                            {
                                Aspose.Words.LoadOptions options = new Aspose.Words.LoadOptions();
                                options.Encoding = Encoding.Default;
                                doc = new Aspose.Words.Document(filePath, options);
                            }
                            else if (attach.Extension.Equals("xml", StringComparison.OrdinalIgnoreCase))
                            {
                                Aspose.Words.LoadOptions options = new Aspose.Words.LoadOptions();
                                options.Encoding = Encoding.UTF8;
                                doc = new Aspose.Words.Document(filePath, options);
                            }
                            else
                            {
                                doc = new Aspose.Words.Document(filePath);
                            }
                            using (Stream oStream = new MemoryStream())
                            {
                                // The document is rendered to text in memory and rewound so the
                                // reader starts at the beginning.
                                doc.Save(oStream, Aspose.Words.SaveFormat.Text);
                                oStream.Position = 0;
                                StreamReader sr = new StreamReader(oStream);
                                // The loop counts every read, blank lines and the final null
                                // included, buffers non-empty lines and flushes them into a Body
                                // field every 1000 reads. A 2500-line file yields fields at reads
                                // 1000 and 2000, and the rest after the loop.
                                do
                                {
                                    readLineTimes++;
                                    line = sr.ReadLine();
                                    if (!string.IsNullOrEmpty(line))
                                    {
                                        sb.AppendLine(line);
                                    }
                                    if ((readLineTimes%1000) == 0 && sb.Length > 0)
                                    {
                                        document.Add(new Field(Body, sb.ToString().ToLower(), Field.Store.NO,
                                            Field.Index.ANALYZED));
                                        sb.Clear();
                                    }
                                } while (line != null);
                            }
                            // Adds whatever was buffered after the last multiple of 1000 reads.
                            if (sb.Length > 0)
                            {
                                document.Add(new Field(Body, sb.ToString().ToLower(), Field.Store.NO,
                                        Field.Index.ANALYZED));
                            }
                        }
                        else if (attach.Extension.Equals("xls", StringComparison.OrdinalIgnoreCase)
                                 || attach.Extension.Equals("xlsx", StringComparison.OrdinalIgnoreCase)
                                 || attach.Extension.Equals("ods", StringComparison.OrdinalIgnoreCase))
                        {
                            // Spreadsheets are exported sheet by sheet as tab-separated text,
                            // giving one Body field per sheet with content; ActiveSheetIndex is
                            // set before each Save to select the sheet being exported.
                            Workbook wb = new Workbook(filePath);
                            TxtSaveOptions options = new TxtSaveOptions();
                            options.Separator = '\t';
                            for (int i = 0; i < wb.Worksheets.Count; i++)
                            {
                                wb.Worksheets.ActiveSheetIndex = i;
                                using (Stream oStream = new MemoryStream())
                                {
                                    wb.Save(oStream, options);
                                    oStream.Position = 0;
                                    StreamReader sr = new StreamReader(oStream);
                                    string s = sr.ReadToEnd();
                                    if (!string.IsNullOrEmpty(s))
                                    {
                                        document.Add(new Field(Body, s.ToLower(), Field.Store.NO,
                                            Field.Index.ANALYZED));
                                    }
                                }
                            }
                        }
                        else if (attach.Extension.Equals("ppt", StringComparison.OrdinalIgnoreCase))
                        {
                            StringBuilder sb = new StringBuilder();
                            Presentation pres = new Presentation(filePath);
                            // Old-format slides are addressed by position, from 1 up to
                            // LastSlidePosition.
                            for (int slideNumber = 1; slideNumber <= pres.Slides.LastSlidePosition; slideNumber++)
                            {
                                var slide = pres.GetSlideByPosition(slideNumber);
                                foreach (Aspose.Slides.Shape sh in slide.Shapes)
                                {
                                    // dynamic holds either a text frame's or a text placeholder's
                                    // paragraph collection, which have different types, so one
                                    // loop reads both; shapes with neither add nothing.
                                    dynamic paragraphsunknow = null;
                                    if (sh.TextFrame != null)
                                    {
                                        paragraphsunknow = sh.TextFrame.Paragraphs;
                                    }
                                    else if (sh.Placeholder != null && sh.IsTextHolder && sh.Placeholder is TextHolder)
                                    {
                                        TextHolder textholer = (TextHolder)sh.Placeholder;
                                        paragraphsunknow = textholer.Paragraphs;
                                    }
                                    if (paragraphsunknow != null)
                                    {
                                        foreach (var para in paragraphsunknow)
                                        {
                                            string paraXml = para.Text;
                                            if (!string.IsNullOrEmpty(paraXml))
                                            {
                                                sb.AppendLine(paraXml);
                                            }
                                        }
                                    }
                                }
                            }
                            if (sb.Length > 0)
                            {
                                document.Add(new Field(Body, sb.ToString().ToLower(), Field.Store.NO,
                                    Field.Index.ANALYZED));
                            }
                        }
                        else if (attach.Extension.Equals("pptx", StringComparison.OrdinalIgnoreCase))
                        {
                            StringBuilder sb = new StringBuilder();
                            PresentationEx pres = new PresentationEx(filePath);
                            
                            foreach (BaseSlideEx slide in pres.Slides)
                            {
                                // For pptx, SlideUtil collects every text frame on the slide, and
                                // the text is gathered portion by portion, one line each.
                                TextFrameEx[] allTextBoxPowerpoint = SlideUtil.GetAllTextBoxes(slide);
                                foreach (var textFrame in allTextBoxPowerpoint)
                                {
                                    foreach (ParagraphEx para in textFrame.Paragraphs)
                                    {
                                        foreach (PortionEx portion in para.Portions)
                                        {
                                            string paraXml = portion.Text;
                                            if (!string.IsNullOrEmpty(paraXml))
                                            {
                                                sb.AppendLine(paraXml);
                                            }
                                        }
                                    }
                                }
                            }
                            if (sb.Length > 0)
                            {
                                document.Add(new Field(Body, sb.ToString().ToLower(), Field.Store.NO,
                                    Field.Index.ANALYZED));
                            }
                        }
                        else if (attach.Extension.Equals("pdf", StringComparison.OrdinalIgnoreCase))
                        {
                            StringBuilder sb = new StringBuilder();
                            // PDF pages are numbered from 1. Each page gets a fresh extraction
                            // strategy, so text from earlier pages is not returned again with the
                            // current one.
                            using (PdfReader reader = new PdfReader(filePath))
                            {
                                ITextExtractionStrategy textStrategy = new SimpleTextExtractionStrategy();
                                for (int i = 1; i <= reader.NumberOfPages; i++)
                                {
                                    textStrategy = new SimpleTextExtractionStrategy();
                                    string charForPage = PdfTextExtractor.GetTextFromPage(reader, i, textStrategy);
                                    if (!string.IsNullOrEmpty(charForPage))
                                    {
                                        sb.AppendLine(charForPage);
                                    }
                                    // Every 10 pages the buffer becomes a Body field, so each
                                    // field holds about ten pages of text; the remainder is added
                                    // after the reader closes.
                                    if((i%10) ==0 && sb.Length > 0)
                                    {
                                        document.Add(new Field(Body, sb.ToString().ToLower(), Field.Store.NO, Field.Index.ANALYZED));
                                        sb.Clear();
                                    }
                                }
                                reader.Close();
                            }
                            if (sb.Length > 0)
                            {
                                document.Add(new Field(Body, sb.ToString().ToLower(), Field.Store.NO, Field.Index.ANALYZED));
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any parse failure is logged as a warning with the file path and
                        // swallowed; Body fields added before the failure stay, and the item is
                        // still indexed.
                        LoggerFactory.GetLogger().Log(Logging.LogLevel.Warn, ex, "对文档(" + filePath + ")解析内容时遇到未知错误！");
                    }
                }
                // Attachments get the All value, and Office, PDF and text files also get Document;
                // the item's own type is added below. An Office file thus carries All, Document
                // and Office, so a filter on any of them matches.
                document.Add(new Field(MediaTypes, ((int) MediaType.All).ToString(), Field.Store.YES, Field.Index.NOT_ANALYZED));
                if (knowledge.MediaType == MediaType.Office || knowledge.MediaType == MediaType.PDF || knowledge.MediaType == MediaType.Text)
                {
                    document.Add(new Field(MediaTypes, ((int)MediaType.Document).ToString(), Field.Store.YES, Field.Index.NOT_ANALYZED));
                }
                
            }
            // Every item, wiki or attachment, gets its own media-type value.
            document.Add(new Field(MediaTypes, ((int)knowledge.MediaType).ToString(), Field.Store.YES, Field.Index.NOT_ANALYZED));
            document.Add(new Field(UserCreated, knowledge.UserCreated.ToString(), Field.Store.YES, Field.Index.NOT_ANALYZED));
            // DateTools at second resolution gives fixed-width strings whose text order matches
            // time order, which suits range queries and sorting.
            document.Add(new Field(DateCreated, DateTools.DateToString(knowledge.DateCreated, DateResolution.SECOND), Field.Store.YES, Field.Index.NOT_ANALYZED));
            document.Add(new Field(DateModified, DateTools.DateToString(knowledge.DateModified, DateResolution.SECOND), Field.Store.YES, Field.Index.NOT_ANALYZED));
            document.Add(new Field(HitCount, kib.HitCount.ToString(), Field.Store.YES, Field.Index.NOT_ANALYZED));
            {
                TagService tagService = DIContainer.Resolve<TagService>();
                // Tags are looked up under the tenant type from the knowledge-base link, and each
                // becomes its own lowercased, stored and analyzed Tag field.
                var para = tagService.GetTagReferences(knowledge.Id, kib.TenantTypeId);
                foreach (var tagReference in para)
                {
                    document.Add(new Field(Tag, tagReference.TagName.ToLower(), Field.Store.YES, Field.Index.ANALYZED));
                }
            }
            return document;
        }
    }
}
