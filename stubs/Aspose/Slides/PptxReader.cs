// Replacement written for this project for Aspose (Words, Cells, Slides), a paid library whose licence
// is never used and which no registry here serves. Text out of .docx, .xlsx and .pptx is read with
// DocumentFormat.OpenXml; the old binary formats (.doc, .xls, .ppt) and .rtf/.odt/.ods are not read.
using System.Collections.Generic;
using System.Linq;
using DocumentFormat.OpenXml.Packaging;
using A = DocumentFormat.OpenXml.Drawing;
using P = DocumentFormat.OpenXml.Presentation;

namespace Aspose.Slides
{
    /// <summary>
    /// The text of a shape of a slide: whether the shape is a layout placeholder, and its
    /// paragraphs, each as the texts of its runs.
    /// </summary>
    internal class ShapeText
    {
        public bool IsPlaceholder;
        public List<List<string>> Paragraphs;
    }

    /// <summary>
    /// Reads the text of the shapes of each slide of a .pptx package, in slide order.
    /// </summary>
    internal static class PptxReader
    {
        public static List<List<ShapeText>> Read(string fileName)
        {
            if (!OfficeFile.IsZipPackage(fileName))
            {
                throw OfficeFile.NotReadable(fileName, ".pptx");
            }
            var slides = new List<List<ShapeText>>();
            using (PresentationDocument document = PresentationDocument.Open(fileName, false))
            {
                PresentationPart presentationPart = document.PresentationPart;
                if (presentationPart == null || presentationPart.Presentation.SlideIdList == null)
                {
                    return slides;
                }
                foreach (P.SlideId slideId in presentationPart.Presentation.SlideIdList.Elements<P.SlideId>())
                {
                    var slidePart = (SlidePart)presentationPart.GetPartById(slideId.RelationshipId);
                    slides.Add(slidePart.Slide.Descendants<P.Shape>()
                        .Where(shape => shape.TextBody != null)
                        .Select(ReadShape)
                        .ToList());
                }
            }
            return slides;
        }

        private static ShapeText ReadShape(P.Shape shape)
        {
            bool placeholder = shape.NonVisualShapeProperties != null
                && shape.NonVisualShapeProperties.ApplicationNonVisualDrawingProperties != null
                && shape.NonVisualShapeProperties.ApplicationNonVisualDrawingProperties.PlaceholderShape != null;
            return new ShapeText
            {
                IsPlaceholder = placeholder,
                Paragraphs = shape.TextBody.Elements<A.Paragraph>()
                    .Select(p => p.Elements().Where(e => e is A.Run || e is A.Field).Select(e => e.InnerText).ToList())
                    .ToList()
            };
        }
    }
}
