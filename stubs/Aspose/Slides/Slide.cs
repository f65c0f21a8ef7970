// Replacement written for this project for Aspose (Words, Cells, Slides), a paid library whose licence
// is never used and which no registry here serves. Text out of .docx, .xlsx and .pptx is read with
// DocumentFormat.OpenXml; the old binary formats (.doc, .xls, .ppt) and .rtf/.odt/.ods are not read.
using System.Collections.Generic;
using System.Linq;

namespace Aspose.Slides
{
    /// <summary>
    /// A slide: its shapes that hold text.
    /// </summary>
    public class Slide
    {
        internal Slide(List<ShapeText> shapes)
        {
            Shapes = shapes.Select(s => new Shape(s)).ToList().AsReadOnly();
        }

        public IList<Shape> Shapes { get; private set; }
    }
}
