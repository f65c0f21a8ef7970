// Replacement written for this project for Aspose (Words, Cells, Slides), a paid library whose licence
// is never used and which no registry here serves. Text out of .docx, .xlsx and .pptx is read with
// DocumentFormat.OpenXml; the old binary formats (.doc, .xls, .ppt) and .rtf/.odt/.ods are not read.
using System.Collections.Generic;
using System.Linq;

namespace Aspose.Slides.Pptx
{
    /// <summary>
    /// The text of a shape: its paragraphs.
    /// </summary>
    public class TextFrameEx
    {
        internal TextFrameEx(ShapeText text)
        {
            Paragraphs = text.Paragraphs.Select(p => new ParagraphEx(p)).ToList().AsReadOnly();
        }

        public IList<ParagraphEx> Paragraphs { get; private set; }
    }
}
