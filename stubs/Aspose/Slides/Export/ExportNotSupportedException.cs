// Replacement written for this project for Aspose (Words, Cells, Slides), a paid library whose licence
// is never used and which no registry here serves. Text out of .docx, .xlsx and .pptx is read with
// DocumentFormat.OpenXml; the old binary formats (.doc, .xls, .ppt) and .rtf/.odt/.ods are not read.
// Saving or rendering a presentation (to PDF, to images) is a renderer, which this replacement
// does not have: that is the one thing of this namespace, the exception that says so.
using System;

namespace Aspose.Slides.Export
{
    /// <summary>
    /// Says that a presentation cannot be saved as PDF or images: this replacement renders
    /// nothing.
    /// </summary>
    public class ExportNotSupportedException : NotSupportedException
    {
        public ExportNotSupportedException()
            : base("This replacement for Aspose.Slides does not render presentations to PDF or images.")
        {
        }
    }
}
