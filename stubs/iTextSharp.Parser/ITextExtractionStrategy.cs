// Replacement written for this project for iTextSharp's text extraction (iTextSharp.text.pdf.parser),
// which the served LGPL package iTextSharp.LGPLv2.Core lacks; the text is read by PdfPig.
using UglyToad.PdfPig.Content;

namespace iTextSharp.text.pdf.parser
{
    /// <summary>
    /// Turns the glyphs of pages, in the order the pages draw them, into text.
    /// </summary>
    public interface ITextExtractionStrategy
    {
        /// <summary>
        /// Takes the next glyph that a page draws.
        /// </summary>
        void RenderText(Letter letter);

        /// <summary>
        /// The text gathered so far.
        /// </summary>
        string GetResultantText();
    }
}
