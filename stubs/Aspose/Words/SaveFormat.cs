// Replacement written for this project for Aspose (Words, Cells, Slides), a paid library whose licence
// is never used and which no registry here serves. Text out of .docx, .xlsx and .pptx is read with
// DocumentFormat.OpenXml; the old binary formats (.doc, .xls, .ppt) and .rtf/.odt/.ods are not read.

namespace Aspose.Words
{
    /// <summary>
    /// The formats a document can be saved in; this replacement saves text only and refuses Pdf,
    /// which needs a renderer.
    /// </summary>
    public enum SaveFormat
    {
        Text,
        Pdf
    }
}
