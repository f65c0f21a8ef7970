// Replacement written for this project for Aspose (Words, Cells, Slides), a paid library whose licence
// is never used and which no registry here serves. Text out of .docx, .xlsx and .pptx is read with
// DocumentFormat.OpenXml; the old binary formats (.doc, .xls, .ppt) and .rtf/.odt/.ods are not read.
using System.Text;

namespace Aspose.Words
{
    /// <summary>
    /// How a document is loaded: the encoding of a plain text file.
    /// </summary>
    public class LoadOptions
    {
        public Encoding Encoding { get; set; }
    }
}
