// Replacement written for this project for Aspose (Words, Cells, Slides), a paid library whose licence
// is never used and which no registry here serves. Text out of .docx, .xlsx and .pptx is read with
// DocumentFormat.OpenXml; the old binary formats (.doc, .xls, .ppt) and .rtf/.odt/.ods are not read.
using System.Collections.Generic;

namespace Aspose.Cells
{
    /// <summary>
    /// The worksheets of a workbook, in the workbook's order, and which of them is active.
    /// </summary>
    public class WorksheetCollection
    {
        internal WorksheetCollection(List<List<SortedDictionary<int, string>>> sheets)
        {
            Sheets = sheets;
        }

        /// <summary>
        /// Each sheet's rows; each row's cell texts by column (from 0).
        /// </summary>
        internal List<List<SortedDictionary<int, string>>> Sheets { get; private set; }

        public int Count
        {
            get { return Sheets.Count; }
        }

        public int ActiveSheetIndex { get; set; }
    }
}
