// Replacement written for this project for iTextSharp's text extraction (iTextSharp.text.pdf.parser),
// which the served LGPL package iTextSharp.LGPLv2.Core lacks; the text is read by PdfPig.
using System.Runtime.CompilerServices;
using UglyToad.PdfPig.Content;
using PigDocument = UglyToad.PdfPig.PdfDocument;

namespace iTextSharp.text.pdf.parser
{
    /// <summary>
    /// Reads the text of a page of a PDF that a PdfReader has opened.
    /// </summary>
    public static class PdfTextExtractor
    {
        private static readonly ConditionalWeakTable<PdfReader, PigDocument> documents = new ConditionalWeakTable<PdfReader, PigDocument>();

        /// <summary>
        /// Hands the glyphs of page <paramref name="pageNumber"/> (from 1) to the strategy and
        /// returns the strategy's text.
        /// </summary>
        public static string GetTextFromPage(PdfReader reader, int pageNumber, ITextExtractionStrategy strategy)
        {
            PigDocument document = documents.GetValue(reader, Open);
            Page page = document.GetPage(pageNumber);
            foreach (Letter letter in page.Letters)
            {
                strategy.RenderText(letter);
            }
            return strategy.GetResultantText();
        }

        /// <summary>
        /// Opens the reader's PDF again with PdfPig, from the bytes of the reader's file.
        /// </summary>
        private static PigDocument Open(PdfReader reader)
        {
            RandomAccessFileOrArray file = reader.SafeFile;
            byte[] bytes;
            file.ReOpen();
            try
            {
                file.Seek(0);
                bytes = new byte[file.Length];
                file.ReadFully(bytes);
            }
            finally
            {
                file.Close();
            }
            return PigDocument.Open(bytes);
        }
    }
}
