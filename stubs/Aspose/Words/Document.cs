// Replacement written for this project for Aspose (Words, Cells, Slides), a paid library whose licence
// is never used and which no registry here serves. Text out of .docx, .xlsx and .pptx is read with
// DocumentFormat.OpenXml; the old binary formats (.doc, .xls, .ppt) and .rtf/.odt/.ods are not read.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using DocumentFormat.OpenXml.Packaging;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace Aspose.Words
{
    /// <summary>
    /// A word-processing document loaded for its text: a .docx package (paragraphs of the body, the
    /// table cells among them, one line each) or a plain text file. Binary .doc and RTF files are
    /// refused with NotSupportedException.
    /// </summary>
    public class Document
    {
        private readonly List<string> lines;

        public Document(string fileName)
            : this(fileName, null)
        {
        }

        public Document(string fileName, LoadOptions loadOptions)
        {
            if (OfficeFile.IsZipPackage(fileName))
            {
                lines = ReadPackage(fileName);
            }
            else if (OfficeFile.IsBinaryOfficeFile(fileName))
            {
                throw OfficeFile.NotReadable(fileName, ".docx and plain text");
            }
            else
            {
                Encoding encoding = loadOptions != null && loadOptions.Encoding != null ? loadOptions.Encoding : Encoding.UTF8;
                lines = File.ReadAllLines(fileName, encoding).ToList();
            }
        }

        /// <summary>
        /// Writes the document's text, one line for each paragraph, to the stream, which stays open.
        /// Any other format than Text is a rendering, which this replacement refuses.
        /// </summary>
        public void Save(Stream stream, SaveFormat saveFormat)
        {
            if (saveFormat != SaveFormat.Text)
            {
                throw new NotSupportedException("This replacement for Aspose.Words does not render documents to " + saveFormat + ".");
            }
            using (var writer = new StreamWriter(stream, new UTF8Encoding(false), 4096, true))
            {
                foreach (string line in lines)
                {
                    writer.WriteLine(line);
                }
            }
        }

        private static List<string> ReadPackage(string fileName)
        {
            using (WordprocessingDocument document = WordprocessingDocument.Open(fileName, false))
            {
                var body = document.MainDocumentPart == null || document.MainDocumentPart.Document == null
                    ? null
                    : document.MainDocumentPart.Document.Body;
                if (body == null)
                {
                    return new List<string>();
                }
                return body.Descendants<W.Paragraph>().Select(p => p.InnerText).ToList();
            }
        }
    }
}
