// Replacement written for this project for Aspose (Words, Cells, Slides), a paid library whose licence
// is never used and which no registry here serves. Text out of .docx, .xlsx and .pptx is read with
// DocumentFormat.OpenXml; the old binary formats (.doc, .xls, .ppt) and .rtf/.odt/.ods are not read.
using System.Collections.Generic;
using System.Linq;

namespace Aspose.Slides
{
    /// <summary>
    /// A presentation loaded for its text. A binary .ppt file is refused with
    /// NotSupportedException; a file in the .pptx format is read.
    /// </summary>
    public class Presentation
    {
        public Presentation(string file)
        {
            SlideList = PptxReader.Read(file).Select(s => new Slide(s)).ToList();
            Slides = new SlideCollection(this);
        }

        internal List<Slide> SlideList { get; private set; }

        public SlideCollection Slides { get; private set; }

        /// <summary>
        /// The slide at <paramref name="position"/> (from 1).
        /// </summary>
        public Slide GetSlideByPosition(int position)
        {
            return SlideList[position - 1];
        }
    }
}
