// Replacement of Microsoft.Office.Interop.Excel: only the members that TelteRex's ExportToExcel
// calls. Excel itself is not driven; the workbook is kept in memory and SaveAs writes it with
// ClosedXML. Sheet indexes are 1-based as in Excel.
using System;
using System.Collections.Generic;
using System.IO;
using ClosedXML.Excel;

namespace Microsoft.Office.Interop.Excel
{
    public enum XlFileFormat { xlWorkbookNormal = -4143 }
    public enum XlSaveAsAccessMode { xlExclusive = 3 }
    public enum XlSaveConflictResolution { xlLocalSessionChanges = 2 }
    public enum XlCellType { xlCellTypeLastCell = 11 }

    public class Application
    {
        public Workbooks Workbooks { get; } = new Workbooks();

        public void Quit() { }
    }

    public class Workbooks
    {
        /// <summary>A new workbook holds one sheet, as Excel's default.</summary>
        public Workbook Add(object template)
        {
            Workbook workbook = new Workbook();
            workbook.Sheets.Add(null, null, null, null);
            return workbook;
        }
    }

    public class Workbook
    {
        private string fileName;

        public Workbook()
        {
            Sheets = new Sheets();
        }

        public Sheets Sheets { get; }
        public Sheets Worksheets { get { return Sheets; } }

        public void SaveAs(object filename, object fileFormat, object password, object writeResPassword,
            object readOnlyRecommended, object createBackup, XlSaveAsAccessMode accessMode,
            object conflictResolution, object addToMru, object textCodepage, object textVisualLayout, object local)
        {
            fileName = (string)filename;
            using (XLWorkbook book = new XLWorkbook())
            {
                foreach (Worksheet sheet in Sheets.list)
                {
                    IXLWorksheet xlSheet = book.Worksheets.Add(sheet.Name);
                    foreach (KeyValuePair<(int, int), object> cell in sheet.values)
                    {
                        xlSheet.Cell(cell.Key.Item1, cell.Key.Item2).Value = XLCellValue.FromObject(cell.Value);
                    }
                }
                // ClosedXML refuses an .xls name in SaveAs, so the workbook goes through a stream.
                using (FileStream stream = File.Create(fileName))
                {
                    book.SaveAs(stream);
                }
            }
        }

        /// <summary>Saves again under the last name when saveChanges is true.</summary>
        public void Close(object saveChanges, object filename, object routeWorkbook)
        {
            if (saveChanges is bool save && save && fileName != null)
            {
                SaveAs(fileName, XlFileFormat.xlWorkbookNormal, null, null, null, null, XlSaveAsAccessMode.xlExclusive, null, null, null, null, null);
            }
        }
    }

    public class Sheets
    {
        internal readonly List<Worksheet> list = new List<Worksheet>();

        /// <summary>As Excel does with no Before or After: the new sheet goes ahead of the active one and becomes active.</summary>
        public object Add(object before, object after, object count, object type)
        {
            Worksheet sheet = new Worksheet { Name = "Sheet" + (list.Count + 1) };
            list.Insert(0, sheet);
            return sheet;
        }

        public object get_Item(object index)
        {
            return list[Convert.ToInt32(index) - 1];
        }

        [System.Runtime.CompilerServices.IndexerName("Sheet")]
        public object this[object index]
        {
            get { return get_Item(index); }
        }
    }

    public class Worksheet
    {
        internal readonly SortedDictionary<(int, int), object> values = new SortedDictionary<(int, int), object>();

        public string Name { get; set; }

        public Range Cells { get { return new Range(this, 1); } }

        public Range UsedRange { get { return new Range(this, 1); } }
    }

    public class Range
    {
        private readonly Worksheet sheet;

        internal Range(Worksheet sheet, int row)
        {
            this.sheet = sheet;
            Row = row;
        }

        public int Row { get; }

        public object this[object row, object column]
        {
            set { sheet.values[(Convert.ToInt32(row), Convert.ToInt32(column))] = value; }
        }

        /// <summary>The last cell: its row is the largest that holds a value (row 1 on an empty sheet).</summary>
        public Range SpecialCells(XlCellType type, object value)
        {
            int lastRow = 1;
            foreach ((int, int) key in sheet.values.Keys)
            {
                lastRow = Math.Max(lastRow, key.Item1);
            }
            return new Range(sheet, lastRow);
        }
    }
}
