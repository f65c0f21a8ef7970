// Replacement written for this project for Aspose (Words, Cells, Slides), a paid library whose licence
// is never used and which no registry here serves. Text out of .docx, .xlsx and .pptx is read with
// DocumentFormat.OpenXml; the old binary formats (.doc, .xls, .ppt) and .rtf/.odt/.ods are not read.
using System.Collections.Generic;
using System.Linq;

namespace Aspose.Slides.Pptx
{
    /// <summary>
    /// A paragraph of a text frame: its portions.
    /// </summary>
    public class ParagraphEx
    {
        internal ParagraphEx(List<string> portions)
        {
            Portions = portions.Select(p => new PortionEx(p)).ToList().AsReadOnly();
        }

        public IList<PortionEx> Portions { get; private set; }
    }
}
