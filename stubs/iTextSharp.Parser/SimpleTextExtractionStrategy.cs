// Replacement written for this project for iTextSharp's text extraction (iTextSharp.text.pdf.parser),
// which the served LGPL package iTextSharp.LGPLv2.Core lacks; the text is read by PdfPig.
using System;
using System.Text;
using UglyToad.PdfPig.Content;
using UglyToad.PdfPig.Core;

namespace iTextSharp.text.pdf.parser
{
    /// <summary>
    /// Keeps the glyphs in the order they are drawn: a glyph off the baseline of the one before
    /// starts a new line, and a gap wider than half a space between two glyphs becomes a space.
    /// The text builds up over every page given to the same strategy.
    /// </summary>
    public class SimpleTextExtractionStrategy : ITextExtractionStrategy
    {
        private readonly StringBuilder result = new StringBuilder();
        private PdfPoint lastStart;
        private PdfPoint lastEnd;

        public void RenderText(Letter letter)
        {
            string text = letter.Value;
            if (string.IsNullOrEmpty(text))
            {
                return;
            }
            PdfPoint start = letter.StartBaseLine;
            PdfPoint end = letter.EndBaseLine;
            if (result.Length > 0)
            {
                if (DistanceFromLastLine(start) > 1.0)
                {
                    result.Append('\n');
                }
                else if (result[result.Length - 1] != ' ' && text[0] != ' ')
                {
                    double spacing = Math.Sqrt(Square(start.X - lastEnd.X) + Square(start.Y - lastEnd.Y));
                    // A space is about a quarter of the font size wide.
                    if (spacing > letter.PointSize / 8.0)
                    {
                        result.Append(' ');
                    }
                }
            }
            result.Append(text);
            lastStart = start;
            lastEnd = end;
        }

        public string GetResultantText()
        {
            return result.ToString();
        }

        /// <summary>
        /// How far the point lies from the baseline of the glyph before (the squared distance, as
        /// iText measures it).
        /// </summary>
        private double DistanceFromLastLine(PdfPoint point)
        {
            double dx = lastEnd.X - lastStart.X;
            double dy = lastEnd.Y - lastStart.Y;
            double lengthSquared = dx * dx + dy * dy;
            if (lengthSquared == 0)
            {
                return Square(point.Y - lastStart.Y);
            }
            double cross = dx * (lastStart.Y - point.Y) - dy * (lastStart.X - point.X);
            return cross * cross / lengthSquared;
        }

        private static double Square(double value)
        {
            return value * value;
        }
    }
}
