// Replacement written for this project for Aspose (Words, Cells, Slides), a paid library whose licence
// is never used and which no registry here serves. Text out of .docx, .xlsx and .pptx is read with
// DocumentFormat.OpenXml; the old binary formats (.doc, .xls, .ppt) and .rtf/.odt/.ods are not read.

namespace Aspose.Slides.Pptx
{
    /// <summary>
    /// A run of text of a paragraph, in one formatting.
    /// </summary>
    public class PortionEx
    {
        internal PortionEx(string text)
        {
            Text = text;
        }

        public string Text { get; private set; }
    }
}
