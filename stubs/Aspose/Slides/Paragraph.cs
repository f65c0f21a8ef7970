// Replacement written for this project for Aspose (Words, Cells, Slides), a paid library whose licence
// is never used and which no registry here serves. Text out of .docx, .xlsx and .pptx is read with
// DocumentFormat.OpenXml; the old binary formats (.doc, .xls, .ppt) and .rtf/.odt/.ods are not read.
using System.Collections.Generic;

namespace Aspose.Slides
{
    /// <summary>
    /// A paragraph of a shape's text.
    /// </summary>
    public class Paragraph
    {
        internal Paragraph(IEnumerable<string> portions)
        {
            Text = string.Concat(portions);
        }

        public string Text { get; private set; }
    }
}
