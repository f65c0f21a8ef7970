// Replacement written for this project for Aspose (Words, Cells, Slides), a paid library whose licence
// is never used and which no registry here serves. Text out of .docx, .xlsx and .pptx is read with
// DocumentFormat.OpenXml; the old binary formats (.doc, .xls, .ppt) and .rtf/.odt/.ods are not read.
using Aspose.Slides.Pptx;

namespace Aspose.Slides.Util
{
    /// <summary>
    /// Helpers on slides.
    /// </summary>
    public static class SlideUtil
    {
        /// <summary>
        /// The text frames of all shapes of the slide that hold text, grouped shapes included.
        /// </summary>
        public static TextFrameEx[] GetAllTextBoxes(BaseSlideEx slide)
        {
            return (TextFrameEx[])slide.TextFrames.Clone();
        }
    }
}
