// Replacement written for this project for Aspose (Words, Cells, Slides), a paid library whose licence
// is never used and which no registry here serves. Text out of .docx, .xlsx and .pptx is read with
// DocumentFormat.OpenXml; the old binary formats (.doc, .xls, .ppt) and .rtf/.odt/.ods are not read.

namespace Aspose.Slides
{
    /// <summary>
    /// The slides of a presentation, by position from 1.
    /// </summary>
    public class SlideCollection
    {
        private readonly Presentation presentation;

        internal SlideCollection(Presentation presentation)
        {
            this.presentation = presentation;
        }

        /// <summary>
        /// The position of the last slide (the number of slides).
        /// </summary>
        public int LastSlidePosition
        {
            get { return presentation.SlideList.Count; }
        }
    }
}
