// Replacement written for this project for Aspose (Words, Cells, Slides), a paid library whose licence
// is never used and which no registry here serves. Text out of .docx, .xlsx and .pptx is read with
// DocumentFormat.OpenXml; the old binary formats (.doc, .xls, .ppt) and .rtf/.odt/.ods are not read.

namespace Aspose.Cells
{
    /// <summary>
    /// How a worksheet is saved as text: the character between the cells of a row.
    /// </summary>
    public class TxtSaveOptions
    {
        public TxtSaveOptions()
        {
            Separator = ',';
        }

        public char Separator { get; set; }
    }
}
