/*
 * Wraps Excel interop calls on a workbook: listing sheet names, colouring a cell, deleting
 * columns, fetching a sheet by name, searching a range and ending Excel processes. The methods
 * share the class's workbook fields: ReadSheet reads from the wbs collection, while the other
 * sheet methods use wb. SetCellColor goes through GetSheet to resolve the sheet name. The kill
 * methods end processes by window handle, by the app field, or by process name.
 */
using Microsoft.Office.Interop.Excel;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Drawing;
using System.Text.RegularExpressions;


namespace ConfigMode.Common
{
    public partial class ExcelEdit
    {
        /// <summary>
        /// 初始化ReadSheet
        /// </summary>
        /// <param  name="Visible">True为隐藏表中符合名称规则的以XXXXX代替,False为读取全部</param>
        public void ReadSheet(bool Visible = false, int index = 1)
        {
            // The list is rebuilt on each call, so it only holds names from the latest workbook
            // read.
            ListSheetName.Clear();
            // Worksheets is 1-based in Excel, so the loop counts from 0 and reads item i + 1.
            for (int i = 0; i < wbs[index].Worksheets.Count; i++)
            {
                var tmp = wbs[index].Worksheets[i + 1];
                var stmp = tmp.Visible;

                if (Visible)
                {
                    if (stmp == (int)Microsoft.Office.Interop.Excel.XlSheetVisibility.xlSheetVisible)
                    {
                        ListSheetName.Add(tmp.Name);
                    }
                    else
                    {
                        // Only hidden sheets reach this test: names matching the pattern are
                        // masked as "XXXXX", and any other hidden name is listed as is.
                        if (!Regex.IsMatch(tmp.Name, @"(^A|D|P)\d{1,}.\d{1,}"))
                        {
                            ListSheetName.Add(tmp.Name);
                        }
                        else
                        {
                            ListSheetName.Add("XXXXX");
                        }
                    }
                }
                else if (!Visible)
                {
                    // With Visible false, every sheet name is added, hidden or not.
                    ListSheetName.Add(tmp.Name);
                }
            }
        }
        /// <summary>
        /// 设置指定单元格的字体颜色
        /// </summary>
        /// <param  name="wsn">sheet name</param>
        /// <param  name="x">行号</param>
        /// <param  name="y">列号</param>
        /// <param  name="rgb">rgb值[r,g,b](0~255)</param>
        public void SetCellColor(string wsn, int x, int y, int[] rgb)
        {
            Microsoft.Office.Interop.Excel.Worksheet wc = GetSheet<Microsoft.Office.Interop.Excel.Worksheet>(wsn);
            // ToOle turns the colour into the OLE integer Excel expects, which is R + G*256 +
            // B*65536. For example, [255,0,0] gives 255, which is red. rgb must hold at least
            // three values.
            wc.Cells[x, y].Font.Color = System.Drawing.ColorTranslator.ToOle(System.Drawing.Color.FromArgb(rgb[0],rgb[1],rgb[2]));
        }
        /// <summary>
        /// Column Delete
        /// </summary>
        /// <param name="SheetNumber">SheetNumber</param>
        /// <param name="Column">Column</param>
        /// <param name="Count">Count</param>
        public void DeleteColumn(int SheetNumber, int Column, int Count = 1)
        {
            Worksheet ws = (Worksheet)wb.Worksheets[SheetNumber];
            // Builds a column span such as "C:D" for Column 3 and Count 2, covering Count columns
            // from Column onward.
            Range range = (Range)ws.Columns[string.Format("{0}:{1}", ToName(Column), ToName(Column + Count - 1)), Type.Missing];
            range.Delete(Microsoft.Office.Interop.Excel.XlDeleteShiftDirection.xlShiftUp);
        }
        /// <summary>
        /// sheetname 출력
        /// </summary>
        /// <exception cref="InvalidCastException">parameter error</exception>
        public T GetSheet<T>(string SheetName)
        {
            Worksheet wss = (Worksheet)wb.Worksheets[SheetName];
            // The cast goes through object so any T compiles. A T that the worksheet is not throws
            // InvalidCastException.
            T tmp = (T)(object)wss;
            return tmp;
        }

        public void KillExcelApp2(IntPtr ipt)
        {
            int id;
            // Maps the window handle to the id of the process that owns it, then ends that
            // process.
            GetWindowThreadProcessId(ipt, out id);
            Process p = Process.GetProcessById(id);
            p.Kill();


        }



        public void KillExcelApp()
        {
            try
            {
                if (app != null)
                {
                    // Quit is asked for first, then the process owning the app's window is killed.
                    // Any exception in these steps is swallowed.
                    app.Quit();
                    IntPtr t = new IntPtr(app.Hwnd);
                    int k;
                    GetWindowThreadProcessId(t, out k);
                    Process p = Process.GetProcessById(k);
                    p.Kill();
                }


            }
            catch
            {
            }
        }
        public void killExcelPrcoss()
        {
            try
            {
                Process[] processes = Process.GetProcesses();

                // 遍历所有进程,杀掉Excel进程 
                foreach (Process process in processes)
                {
                    // This matches every process named EXCEL, not only the one this class opened.
                    if (process.ProcessName == "EXCEL")
                        process.Kill();
                }
            }
            catch (Exception e)
            {
                System.Console.WriteLine(ToString() + ":590");
                // The failure is logged to the console and rethrown wrapped, with the original as
                // the inner exception.
                throw new Exception("", e);
            }

        }

        public IList<Range> ReturnSearchedValue(int SheetNumber, string StartCell, string EndCell, string  value, bool PartialMatch = true)
        {
            Worksheet ws = (Worksheet)wb.Worksheets[SheetNumber];

            XlLookAt xlat;

            if (PartialMatch==true)
            {
                xlat = XlLookAt.xlPart;
            }
            else
            {
                xlat = XlLookAt.xlWhole;
            }

           

            // This searches cell values row by row and ignores case. PartialMatch chooses a partial
            // (contains) or whole-cell match. It returns null when nothing matches.
            Range Range_xx = ((_Worksheet)ws).Range[StartCell, EndCell].Find(value, Type.Missing,
                XlFindLookIn.xlValues, xlat,
                XlSearchOrder.xlByRows, XlSearchDirection.xlNext, false, false, Type.Missing);
            // If Find matched nothing, this is null, and the loop below returns an empty list.
            Range Found_Range = Range_xx;
            Range range = ((_Worksheet)ws).Range[StartCell, EndCell]; //"O6", "O34"
            List<Range> result = new List<Range>();

            while (true)
            {
                // Pauses 1 ms once per 255 matches collected.
                System.Threading.Thread.Sleep(1);

                for (int i = 0; i < 255; i++)
                {
                    for (int j = 0; j < result.Count; j++)
                    {
                        // FindNext wraps back to the first match after the last one, so reaching a
                        // cell already in the list ends the search. For example, with matches at
                        // A1 and A3: A1 is added, then A3, then FindNext returns A1 again, which
                        // is found here, so [A1, A3] is returned.
                        if (result[j].Column == Found_Range.Column && result[j].Row == Found_Range.Row)
                        {
                            return result;
                        }
                    }
                    if (Found_Range != null)
                    {
                        result.Add(Found_Range);
                        // FindNext continues from the given cell within the same range and uses
                        // the options of the earlier Find.
                        Found_Range = range.FindNext(Found_Range);
                    }

                    if (Found_Range == null)
                    { return result; }
                }
            }
        }
    }
}
