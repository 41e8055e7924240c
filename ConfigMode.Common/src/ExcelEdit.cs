/*
 * Drives a hidden Excel instance through COM interop to create or open a workbook, manage its
 * worksheets, and read and write cells. A constructor starts the application, and Create or Open
 * must then set wb, because every sheet and cell method goes through it. The cell methods that
 * take a sheet name look the sheet up again with GetSheet on each access. Cells are addressed as
 * row then column. ListSheetName records the names of sheets added by AddSheet and of sheets
 * renamed by number.
 */
using Microsoft.Office.Interop.Excel;

using System;
using System.Collections.Generic;
using Excel = Microsoft.Office.Interop.Excel;
using System.Runtime.InteropServices;

namespace ConfigMode.Common
{
    public partial class ExcelEdit
    {
        /// <summary>
        /// Win32 call that returns the id of the thread owning a window and writes the owning
        /// process id to ProcessId.
        /// </summary>
        [DllImport("User32.dll", EntryPoint = "GetWindowThreadProcessId")]
        public static extern int GetWindowThreadProcessId(IntPtr hWnd, out int ProcessId);
        private bool closebit = false;
        public string mFilename;
        public Excel.Application app;
        public Excel.Workbooks wbs;
        public Excel.Workbook wb;
        public Excel.Worksheets wss;
        public Excel.Worksheet ws;
        public List<string> ListSheetName = new List<string>();
        public ExcelEdit()
        {
            app = new Excel.Application();
            app.Visible = false;
            app.DisplayAlerts = false;
            wbs = app.Workbooks;
        }
        /// <summary>
        /// Starts its own hidden application but keeps the caller's Workbooks collection, so Open
        /// works on that collection until Create replaces it.
        /// </summary>
        public ExcelEdit(Excel.Workbooks wbs)
        {
            app = new Excel.Application();
            app.Visible = false;
            app.DisplayAlerts = false;
            this.wbs = wbs;
        }
        public void Create()
        {
            // This reuses the application from the constructor, which is hidden and shows no
            // alerts.
            if (app == null) app = new Excel.Application();
            wbs = app.Workbooks;
            wb = wbs.Add(true);
        }
        public void Create(string name)
        {
            // Worksheets are indexed from 1, so this renames the first sheet of the new workbook.
            if (app == null) app = new Excel.Application();
            wbs = app.Workbooks;
            wb = wbs.Add(true);
            ws = wb.Sheets[1];
            ws.Name = name;
        }
        public void Open(string FileName)
        {
            wb = wbs.Open(FileName, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                    Type.Missing, XlPlatform.xlWindows, Type.Missing,
                    Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
            mFilename = FileName;
        }
        public Excel.Worksheet GetSheet(string SheetName)
        {
            Excel.Worksheet test = (Excel.Worksheet)wb.Worksheets[SheetName];
            return test;
        }
        public Excel.Worksheet AddSheet(string SheetName)
        {
            // The new sheet is inserted after the current last worksheet, so sheets keep the order
            // they were added in.
            Excel.Worksheet ws1 = (Excel.Worksheet)wb.Worksheets[wb.Worksheets.Count];
            Excel.Worksheet ws = (Excel.Worksheet)wb.Worksheets.Add(Type.Missing, ws1, Type.Missing, Type.Missing);
            ws.Name = SheetName;
            ListSheetName.Add(ws.Name);
            return ws;
        }
        public void DelSheet(string SheetName)
        {
            // Alerts are turned off so Delete does not stop for a confirmation dialog. Afterwards
            // they are set back to their previous value.
            bool alerts = app.DisplayAlerts;
            app.DisplayAlerts = false;
            Excel.Worksheet ws1 = (Excel.Worksheet)wb.Worksheets[SheetName];
            ws1.Delete();
            app.DisplayAlerts = alerts;
            ReadSheet(false, 1);
        }
        public Excel.Worksheet ReNameSheet(string OldSheetName, string NewSheetName)
        {
            Excel.Worksheet ws = (Excel.Worksheet)wb.Worksheets[OldSheetName];
            ws.Name = NewSheetName;
            return ws;
        }
        public Excel.Worksheet ReNameSheet(int OldSheetNum, string NewSheetName)
        {
            // OldSheetNum is 1-based for Excel, while the list is 0-based, so sheet 3 maps to
            // ListSheetName[2]; this only holds if the list mirrors workbook order.
            Excel.Worksheet ws = (Excel.Worksheet)wb.Worksheets[OldSheetNum];
            ws.Name = NewSheetName;
            ListSheetName[OldSheetNum - 1] = ws.Name;
            return ws;
        }
        public Excel.Worksheet ReNameSheet(Worksheet Sheet, string NewSheetName)
        {
            Sheet.Name = NewSheetName;
            return Sheet;
        }
        public void SetCellValue(Worksheet ws, int x, int y, object value)
        {
            ws.Cells[x, y] = value;
        }
        public void SetCellValue(string ws, int x, int y, object value, bool stylede = true)
        {
            GetSheet(ws).Cells[x, y] = value;
            // value must not be null here, because GetType is called on it.
            if (stylede)
            {
                // Only a boxed int gets the "0" format. For example, 42 gets "0", while 42L, 4.2
                // or "42" get "@", which shows the cell as text.
                if (value.GetType() == typeof(int))
                {
                    GetSheet(ws).Cells[x, y].NumberFormat = "0";
                }
                else
                {
                    GetSheet(ws).Cells[x, y].NumberFormat = "@";
                }
            }
        }
        public void SetCellValue(string ws, string range, object value)
        {

            int[] Cell = SheetsCoordinates(range);
            // The value is written as its ToString text.
            GetSheet(ws).Cells[Cell[0], Cell[1]] = value.ToString();
        }
        public void SetCellValue_Formula(string ws, int x, int y, object value)
        {
            GetSheet(ws).Cells[x, y].Formula = value;
            // The "0" format is applied after the formula is set, so the formula's result is shown
            // as a whole number.
            GetSheet(ws).Cells[x, y].NumberFormat = "0";
        }
        public void SetCell<T>(string ws, string InitPosition, T[,] value, string format = "")
        {
            int[] cell = SheetsCoordinates(InitPosition);
            // The block ends at column start + width - 1 and row start + height - 1. For example,
            // a start at row 2, column 3 with a 4x5 array gives column 7 (passed to ToName) and
            // row 5.
            string EndPosition = ToName(cell[1] + value.GetLength(1) - 1) + (cell[0] + value.GetLength(0) - 1).ToString();
            ((Excel._Worksheet)GetSheet(ws)).Range[InitPosition, EndPosition].Value2 = value;
            // With no format given, the whole block gets "0" only when the array is exactly
            // int[,]; any other element type is formatted as text.
            if (format == "")
                if (value.GetType() == typeof(int[,]))
                {
                    ((Excel._Worksheet)GetSheet(ws)).Range[InitPosition, EndPosition].NumberFormat = "0";
                }
                else
                {
                    ((Excel._Worksheet)GetSheet(ws)).Range[InitPosition, EndPosition].NumberFormat = "@";
                }
            else
                ((Excel._Worksheet)GetSheet(ws)).Range[InitPosition, EndPosition].NumberFormat = format;
            ((Excel._Worksheet)GetSheet(ws)).Range[InitPosition, EndPosition].Value2 = value;

        }
        public string GetCellValue(string ws, int x, int y)
        {
            string value;
            // x is the row and y the column, so (5, 2) is looked up as ToName(2) followed by "5".
            string position = ToName(y) + x.ToString();
            // Value2 may be a string, a double or null; it is turned into its text, or null for an
            // empty cell.
            value = ((object)((Excel._Worksheet)GetSheet(ws)).get_Range(position, System.Reflection.Missing.Value).Value2)?.ToString();
            return value;
        }
    }
}
