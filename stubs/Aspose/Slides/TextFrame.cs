// Replacement written for this project for Aspose (Words, Cells, Slides), a paid library whose licence
// is never used and which no registry here serves. Text out of .docx, .xlsx and .pptx is read with
// DocumentFormat.OpenXml; the old binary formats (.doc, .xls, .ppt) and .rtf/.odt/.ods are not read.

namespace Aspose.Slides
{
    /// <summary>
    /// The text of a shape that is not a placeholder.
    /// </summary>
    public class TextFrame
    {
        internal TextFrame(Paragraphs paragraphs)
        {
            Paragraphs = paragraphs;
        }

        public Paragraphs Paragraphs { get; private set; }
    }
}
