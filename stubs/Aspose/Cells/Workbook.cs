// Replacement written for this project for Aspose (Words, Cells, Slides), a paid library whose licence
// is never used and which no registry here serves. Text out of .docx, .xlsx and .pptx is read with
// DocumentFormat.OpenXml; the old binary formats (.doc, .xls, .ppt) and .rtf/.odt/.ods are not read.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using DocumentFormat.OpenXml.Packaging;
using S = DocumentFormat.OpenXml.Spreadsheet;

namespace Aspose.Cells
{
    /// <summary>
    /// A spreadsheet loaded for its cell texts, from an .xlsx package; other formats (.xls, .ods)
    /// are refused with NotSupportedException.
    /// </summary>
    public class Workbook
    {
        public Workbook(string file)
        {
            if (!OfficeFile.IsZipPackage(file) || OfficeFile.IsBinaryOfficeFile(file))
            {
                throw OfficeFile.NotReadable(file, ".xlsx");
            }
            Worksheets = new WorksheetCollection(ReadSheets(file));
        }

        public WorksheetCollection Worksheets { get; private set; }

        /// <summary>
        /// Writes the active worksheet as text to the stream, which stays open: one line for each
        /// row, the cells separated by the options' separator.
        /// </summary>
        public void Save(Stream stream, TxtSaveOptions saveOptions)
        {
            var rows = Worksheets.Sheets[Worksheets.ActiveSheetIndex];
            using (var writer = new StreamWriter(stream, new UTF8Encoding(false), 4096, true))
            {
                foreach (var row in rows)
                {
                    int lastColumn = row.Count == 0 ? -1 : row.Keys.Max();
                    var cells = new string[lastColumn + 1];
                    for (int column = 0; column <= lastColumn; column++)
                    {
                        string text;
                        cells[column] = row.TryGetValue(column, out text) ? text : string.Empty;
                    }
                    writer.WriteLine(string.Join(saveOptions.Separator.ToString(), cells));
                }
            }
        }

        private static List<List<SortedDictionary<int, string>>> ReadSheets(string file)
        {
            var sheets = new List<List<SortedDictionary<int, string>>>();
            using (SpreadsheetDocument document = SpreadsheetDocument.Open(file, false))
            {
                WorkbookPart workbookPart = document.WorkbookPart;
                var sharedStrings = workbookPart.SharedStringTablePart == null || workbookPart.SharedStringTablePart.SharedStringTable == null
                    ? new List<string>()
                    : workbookPart.SharedStringTablePart.SharedStringTable.Elements<S.SharedStringItem>().Select(i => i.InnerText).ToList();
                foreach (S.Sheet sheet in workbookPart.Workbook.Sheets.Elements<S.Sheet>())
                {
                    var rows = new List<SortedDictionary<int, string>>();
                    var worksheetPart = workbookPart.GetPartById(sheet.Id) as WorksheetPart;
                    if (worksheetPart != null)
                    {
                        foreach (S.Row row in worksheetPart.Worksheet.Descendants<S.Row>())
                        {
                            var cells = new SortedDictionary<int, string>();
                            int next = 0;
                            foreach (S.Cell cell in row.Elements<S.Cell>())
                            {
                                int column = cell.CellReference != null ? ColumnIndex(cell.CellReference.Value) : next;
                                cells[column] = CellText(cell, sharedStrings);
                                next = column + 1;
                            }
                            rows.Add(cells);
                        }
                    }
                    sheets.Add(rows);
                }
            }
            return sheets;
        }

        private static string CellText(S.Cell cell, List<string> sharedStrings)
        {
            if (cell.DataType != null && cell.DataType.Value == S.CellValues.InlineString)
            {
                return cell.InlineString == null ? string.Empty : cell.InlineString.InnerText;
            }
            string value = cell.CellValue == null ? string.Empty : cell.CellValue.Text;
            if (cell.DataType != null && cell.DataType.Value == S.CellValues.SharedString)
            {
                int index;
                return int.TryParse(value, out index) && index >= 0 && index < sharedStrings.Count ? sharedStrings[index] : string.Empty;
            }
            if (cell.DataType != null && cell.DataType.Value == S.CellValues.Boolean)
            {
                return value == "1" ? "TRUE" : "FALSE";
            }
            return value;
        }

        /// <summary>
        /// The column (from 0) of a cell reference such as "C12".
        /// </summary>
        private static int ColumnIndex(string reference)
        {
            int column = 0;
            foreach (char c in reference)
            {
                if (!char.IsLetter(c))
                {
                    break;
                }
                column = column * 26 + (char.ToUpperInvariant(c) - 'A' + 1);
            }
            return column - 1;
        }
    }
}
