/*
 * Drives an Excel workbook through COM interop to save or close it and to change sheet layout: row
 * heights, column widths, fills, fonts, wrapping, borders, inserting and deleting rows and
 * columns, and copying ranges. Every method works on the shared app, wb and wbs fields, and each
 * sheet method picks its sheet by number from wb.Worksheets, which Excel counts from 1. Save and
 * SaveAs close the workbook and quit Excel, so any layout call must come before them. They set
 * closebit so that a later Close does not close the workbook a second time.
 */
namespace ConfigMode.Common
{
    using Microsoft.Office.Interop.Excel;
    using System;
    using System.Reflection;
    using System.Runtime.InteropServices;

    public partial class ExcelEdit
    {
        public bool Save()
        {
            // Only a non-empty file name lets the save run; an empty mFilename returns false and
            // leaves the workbook open.
            if (this.mFilename != "")
            {
                try
                {
                    // Turning alerts off keeps Excel from showing prompts while it saves and
                    // closes.
                    this.app.DisplayAlerts = false;
                    this.wb.Save();
                    this.wb.Close(Missing.Value, Missing.Value, Missing.Value);
                    // The COM reference is released right after the close, so wb must not be used
                    // again after a successful Save.
                    Marshal.ReleaseComObject(this.wb);
                    // closebit tells Close that the workbook is already shut, so Close skips its
                    // own workbook close.
                    this.closebit= true;
                    this.app.Quit();
                    return true;
                }
                catch (Exception)
                {
                    // Any failure writes a tag to the console and returns false, and the steps
                    // before the failing one stay done, so the workbook may already be saved or
                    // closed.
                    Console.WriteLine(this.ToString()+":381");
                    return false;
                }
            }
            return false;
        }

        public bool SaveAs(object FileName)
        {
            try
            {
                // The workbook is saved under the new name in exclusive access mode, and every
                // other option keeps its default.
                this.wb.SaveAs(FileName, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, XlSaveAsAccessMode.xlExclusive, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                this.wb.Close(Missing.Value, Missing.Value, Missing.Value);
                this.closebit= true;
                this.app.Quit();
                return true;
            }
            catch (Exception)
            {
                Console.WriteLine(this.ToString()+":402");
                return false;
            }
        }

        /// <summary>
        /// Any exception is swallowed, so if an early step throws, the later ones never run: Excel
        /// is not quit and the fields keep their values.
        /// </summary>
        public void Close()
        {
            try
            {
                this.app.DisplayAlerts = false;
                // Passing false closes without saving, so edits not saved before are discarded.
                if (!this.closebit) this.wb.Close(false, Type.Missing, Type.Missing);
                // This closes every workbook still open in the workbooks collection before Excel
                // quits.
                this.wbs.Close();
                this.app.DisplayAlerts = true;
                this.app.Quit();
                // Clearing the fields and forcing a collection lets the runtime drop its COM
                // wrappers, so Excel can exit.
                this.wb = null;
                this.wbs = null;
                this.app = null;
                GC.Collect();
            }
            catch
            {
            }
        }

        public bool GetValue(int SheetNumber, string rw)
        {
            Microsoft.Office.Interop.Excel._Worksheet worksheet = this.wb.Worksheets[SheetNumber];
            Range range = worksheet.Range[rw, rw];
            // The result is true only when Excel reports the whole range as merged.
            if (range.MergeCells == true)
            {
                return true;
            }
            return false;
        }

        public void SetHeightOfRow(int SheetNumber, int Row, string Value, int Count = 1)
        {
            Microsoft.Office.Interop.Excel._Worksheet worksheet = this.wb.Worksheets[SheetNumber];
            // The address covers Count rows starting at Row; for example, Row 3 and Count 2 give
            // "3:4".
            Range range = worksheet.Rows[Row.ToString()+":"+(Row + Count - 1).ToString(), Type.Missing];
            range.RowHeight = Value;
        }

        public void SetWidthOfColumn(int SheetNumber, int Column, string Value, int Count = 1)
        {
            string str = this.ToName(Column);
            Microsoft.Office.Interop.Excel._Worksheet worksheet = this.wb.Worksheets[SheetNumber];
            // Only the single column named by ToName(Column) gets the width.
            Range range = worksheet.Columns[str, Type.Missing];
            range.ColumnWidth = Value;
        }

        public void ExcelBackGround(int SheetNumber, string range, int ColorI)
        {
            Microsoft.Office.Interop.Excel._Worksheet worksheet = this.wb.Worksheets[SheetNumber];
            // Passing the same address twice selects that range, and the color is an index into
            // the workbook palette.
            worksheet.Range[range, range].Interior.ColorIndex = ColorI;
        }

        public void ExcelFontandHor(int SheetNumber, string range)
        {
            Microsoft.Office.Interop.Excel._Worksheet worksheet = this.wb.Worksheets[SheetNumber];
            worksheet.Range[range, range].Font.Bold = true;
            worksheet.Range[range, range].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        }

        public void ExcelWrapText(int SheetNumber, string range)
        {
            Microsoft.Office.Interop.Excel._Worksheet worksheet = this.wb.Worksheets[SheetNumber];
            // Sets WrapText on the range itself, so only these cells change and the shared style
            // is left as it is.
            dynamic cells = worksheet.Range[range, range];
            // The value is set on the range and not on the cells' style.
            cells.WrapText = true;
        }

        public void DeleteRow(int SheetNumber, int Row, int Count = 1)
        {
            Microsoft.Office.Interop.Excel._Worksheet _worksheet = this.wb.Worksheets[SheetNumber];
            Range range = _worksheet.Rows[Row.ToString()+":"+(Row + Count - 1).ToString(), Type.Missing];
            // The rows below move up by the number of deleted rows.
            range.Delete(XlDeleteShiftDirection.xlShiftUp);
        }

        public void AddRow(int SheetNumber, int Row, int Count = 1)
        {
            Microsoft.Office.Interop.Excel._Worksheet worksheet = this.wb.Worksheets[SheetNumber];
            Range range = worksheet.Rows[Row.ToString()+":"+(Row + Count - 1).ToString(), Type.Missing];
            // New blank rows go in at Row, and the rows already there move down by Count.
            range.Insert(XlDirection.xlDown, Missing.Value);
        }

        public void AddColumn(int SheetNumber, int Column, int Count = 1)
        {
            Microsoft.Office.Interop.Excel._Worksheet worksheet = this.wb.Worksheets[SheetNumber];
            // The address spans whole columns; for example, Column 2 and Count 3 give ToName(2) +
            // ":" + ToName(4), and existing columns move right.
            Range range = worksheet.Columns[this.ToName(Column) + ":" + this.ToName(Column + Count - 1), Type.Missing];
            range.Insert(XlDirection.xlDown, Missing.Value);
        }

        /// <summary>
        /// The result is the 1-based position, counted from RowStartIndex, of the first row whose
        /// columns A to J are all empty. For example, start 5 with the first empty row at 7 gives
        /// 3, and 0 means no empty row was found within the used range.
        /// </summary>
        public int GetRowCut(int SheetNumber, int RowStartIndex)
        {
            int num = 0;
            Microsoft.Office.Interop.Excel._Worksheet worksheet = this.wb.Worksheets[SheetNumber];
            int count = worksheet.UsedRange.Rows.Count;
            for (int i = RowStartIndex; i <= count; i++)
            {
                bool isnull = true;
                // A row counts as empty only if every value read from A to J has empty text.
                this.ReadColsCoumntExcel(SheetNumber, "A" + i, "J" + i).ForEach(f => { if (f.ToString() != "") { isnull = false; } });
                if (isnull)
                {
                    num = (i - RowStartIndex) + 1;
                    break;
                }
            }
            return num;
        }

        public void BorderF(int SheetNumber, int RowS, int ColS, int RowCount = 1, int ColCount = 1)
        {
            Microsoft.Office.Interop.Excel._Worksheet worksheet = this.wb.Worksheets[SheetNumber];
            string startCell = this.ToName(ColS) + RowS.ToString();
            // The end cell is the last of the counted cells. For example, ColS 1, RowS 2 and both
            // counts 1 give the single cell at column 1 row 2.
            string endCell = this.ToName(ColS + ColCount - 1) + (RowS + RowCount - 1).ToString();
            Range range = worksheet.Range[startCell, endCell];
            // Setting LineStyle on the Borders collection draws a continuous line on the range's
            // edges and inner lines.
            range.Borders.LineStyle = XlLineStyle.xlContinuous;
        }

        public void Copys(int SheetNumber1, int SheetNumber2, string Sheet1RangeS, string Sheet1RangeE, string Sheet2RangeS, string Sheet2RangeE, bool ColumnWidths = false)
        {
            Microsoft.Office.Interop.Excel._Worksheet sh = wb.Worksheets[SheetNumber1];
            Microsoft.Office.Interop.Excel._Worksheet sh2 = wb.Worksheets[SheetNumber2];
            Range Sheet1Range = sh.Range[Sheet1RangeS, Sheet1RangeE];
            Range Sheet2Range = sh2.Range[Sheet2RangeS, Sheet2RangeE];
            if (ColumnWidths)
            {
                // With ColumnWidths set, the source goes to the clipboard, the widths alone are
                // pasted into the target, and then a direct copy brings the values and formats.
                Sheet1Range.Copy(Missing.Value);
                Sheet2Range.PasteSpecial(XlPasteType.xlPasteColumnWidths, XlPasteSpecialOperation.xlPasteSpecialOperationNone, Missing.Value, Missing.Value);
                Sheet1Range.Copy(Sheet2Range);
            }
            else Sheet1Range.Copy(Sheet2Range);
        }

        /// <summary>
        /// Only the target's top-left cell is given, so Excel fills a block of the source's size
        /// starting there.
        /// </summary>
        public void Copys(int SheetNumber1, int SheetNumber2, string Sheet1RangeS, string Sheet1RangeE, string Sheet2RangeS, bool ColumnWidths = false)
        {
            Microsoft.Office.Interop.Excel._Worksheet sh = wb.Worksheets[SheetNumber1];
            Microsoft.Office.Interop.Excel._Worksheet sh2 = wb.Worksheets[SheetNumber2];
            Range Sheet1Range = sh.Range[Sheet1RangeS, Sheet1RangeE];
            Range Sheet2Range = sh2.Range[Sheet2RangeS, Type.Missing];
            if (ColumnWidths)
            {
                Sheet1Range.Copy(Missing.Value);
                Sheet2Range.PasteSpecial(XlPasteType.xlPasteColumnWidths, XlPasteSpecialOperation.xlPasteSpecialOperationNone, Missing.Value, Missing.Value);
                Sheet1Range.Copy(Sheet2Range);
            }
            else Sheet1Range.Copy(Sheet2Range);
        }

        public void CopyRow(int SheetNumber1, int SheetNumber2,int Sheet1Row,int Sheet2Row,int Count = 1, bool ColumnWidths = false)
        {
            Microsoft.Office.Interop.Excel._Worksheet sh = wb.Worksheets[SheetNumber1];
            Microsoft.Office.Interop.Excel._Worksheet sh2 = wb.Worksheets[SheetNumber2];
            // Both row addresses span Count rows; for example, Sheet1Row 2 and Count 3 give "2:4".
            string r1 = Sheet1Row.ToString() + ":" + (Sheet1Row + Count - 1).ToString();
            string r2 = Sheet2Row.ToString() + ":" + (Sheet2Row + Count - 1).ToString();
            Range Sheet1Range = sh.Rows[r1, Type.Missing];
            Range Sheet2Range = sh2.Rows[r2, Type.Missing];
            if (ColumnWidths)
            {
                Sheet1Range.Copy(Missing.Value);
                Sheet2Range.PasteSpecial(XlPasteType.xlPasteColumnWidths, XlPasteSpecialOperation.xlPasteSpecialOperationNone, Missing.Value, Missing.Value);
                Sheet1Range.Copy(Sheet2Range);
            }
            else Sheet1Range.Copy(Sheet2Range);
        }
    }
}
