// Replacement written for this project for Aspose (Words, Cells, Slides), a paid library whose licence
// is never used and which no registry here serves. Text out of .docx, .xlsx and .pptx is read with
// DocumentFormat.OpenXml; the old binary formats (.doc, .xls, .ppt) and .rtf/.odt/.ods are not read.

namespace Aspose.Slides
{
    /// <summary>
    /// A shape of a slide with text: a placeholder's text is in its TextHolder, another shape's in
    /// its TextFrame.
    /// </summary>
    public class Shape
    {
        internal Shape(ShapeText text)
        {
            var paragraphs = new Paragraphs(text.Paragraphs);
            if (text.IsPlaceholder)
            {
                Placeholder = new TextHolder(paragraphs);
            }
            else
            {
                TextFrame = new TextFrame(paragraphs);
            }
        }

        public TextFrame TextFrame { get; private set; }

        public Placeholder Placeholder { get; private set; }

        public bool IsTextHolder
        {
            get { return Placeholder is TextHolder; }
        }
    }
}
