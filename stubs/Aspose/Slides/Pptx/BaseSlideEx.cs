// Replacement written for this project for Aspose (Words, Cells, Slides), a paid library whose licence
// is never used and which no registry here serves. Text out of .docx, .xlsx and .pptx is read with
// DocumentFormat.OpenXml; the old binary formats (.doc, .xls, .ppt) and .rtf/.odt/.ods are not read.
using System.Collections.Generic;
using System.Linq;

namespace Aspose.Slides.Pptx
{
    /// <summary>
    /// A slide of a .pptx presentation: the text frames of its shapes.
    /// </summary>
    public class BaseSlideEx
    {
        internal BaseSlideEx(List<ShapeText> shapes)
        {
            TextFrames = shapes.Select(s => new TextFrameEx(s)).ToArray();
        }

        internal TextFrameEx[] TextFrames { get; private set; }
    }
}
