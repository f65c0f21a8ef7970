// Replacement written for this project for Aspose (Words, Cells, Slides), a paid library whose licence
// is never used and which no registry here serves. Text out of .docx, .xlsx and .pptx is read with
// DocumentFormat.OpenXml; the old binary formats (.doc, .xls, .ppt) and .rtf/.odt/.ods are not read.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Aspose.Slides
{
    /// <summary>
    /// The paragraphs of a text frame or a text placeholder.
    /// </summary>
    public class Paragraphs : ReadOnlyCollection<Paragraph>
    {
        internal Paragraphs(List<List<string>> paragraphs)
            : base(paragraphs.Select(p => new Paragraph(p)).ToList())
        {
        }
    }
}
