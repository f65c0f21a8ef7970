// Replacement written for this project for Aspose (Words, Cells, Slides), a paid library whose licence
// is never used and which no registry here serves. Text out of .docx, .xlsx and .pptx is read with
// DocumentFormat.OpenXml; the old binary formats (.doc, .xls, .ppt) and .rtf/.odt/.ods are not read.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Aspose.Slides.Pptx
{
    /// <summary>
    /// A .pptx presentation loaded for its text; the file is read at once and closed again.
    /// </summary>
    public class PresentationEx : IDisposable
    {
        public PresentationEx(string file)
        {
            Slides = PptxReader.Read(file).Select(s => new BaseSlideEx(s)).ToList().AsReadOnly();
        }

        public IList<BaseSlideEx> Slides { get; private set; }

        /// <summary>
        /// Nothing stays open once the presentation is loaded, so there is nothing to release.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
