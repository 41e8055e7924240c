/*
 * Reads cell text from numbered worksheets of the workbook in the shared field wb, and converts
 * between A1-style coordinates and row and column numbers. The read methods take a range's Value2,
 * a 1-based two-dimensional array for multi-cell ranges, and walk it down a column or across a row
 * until an empty cell or a given end cell. The address helpers share one path. ColumnLetters and
 * RowNumber split a coordinate, ToIndex and ToName convert column letters to and from numbers, and
 * SheetsCoordinates, RowMove, ColumnMove and RoColMove combine them to shift a coordinate.
 */
using Microsoft.Office.Interop.Excel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
namespace ConfigMode.Common
{
    public partial class ExcelEdit
    {
        //读取垂直方向
        public List<string> ReadRowsCoumntExcel(int SheetNumber, string StartCell, string EndCell = "", int ColumnSpan = 0)
        {
            // Reads down a single column starting at StartCell. Without EndCell, it stops after
            // the first blank row. With EndCell, it returns one entry per row, and blank cells
            // become "".
            Worksheet objSheet = (Worksheet)wb.Worksheets[SheetNumber];
            // rows counts consecutive empty rows. The break is tested at the top of the next pass,
            // so the empty row that set it to 1 is never added, and reading stops there.
            int length, rows = 0;
            Range range;
            List<string> li = new List<string>();

            if (EndCell == "")
            {
                // Returns true when every element is null or only whitespace. It also returns true
                // for an empty array.
                Func<object[], bool> isnull = o =>
                {
                    bool allNull = true;
                    foreach (var a in o)
                    {
                        if (a != null && a.ToString().Trim() != "")
                        {
                            allNull = false;
                            break;
                        }
                    }
                    return allNull;
                };//判断数组是否全为null 
                if (ColumnSpan != 0)
                {
                    // The end column is the start column index plus ColumnSpan. For example, a
                    // start of "B3" with ColumnSpan 2 gives 2+2=4, which is "D", so the range read
                    // is B3:D65536.
                    string _EndCell = ToName(ColumnSpan + ToIndex(ColumnLetters(StartCell)));
                    Range rangeAbl = objSheet.Range[StartCell, _EndCell + "65536"];
                    var oo = (object[,])rangeAbl.Value2;//数据 
                    // row is the number of columns read, which is ColumnSpan+1.
                    int row = oo.GetLength(1);
                    object[] o1 = new object[row];
                    for (int i = 0; i < oo.GetLength(0); i++)//GetLength(0)表示行数
                    {
                        // Copies cells 1 to row of row i+1 into o1. All of those copied cells
                        // decide whether the row counts as empty.
                        for (int j = 1; j <= row; j++) o1[j - 1] = oo[i + 1, j];
                        if (rows == 1) break;//判断是否空行
                        if (!isnull(o1))
                        {
                            // Although the whole row decides emptiness, only its first cell is
                            // stored. A row with a blank first cell but text further right adds
                            // "".
                            li.Add(oo[i + 1, 1] == null ? "" : oo[i + 1, 1].ToString());
                            rows = 0;
                        }
                        else rows++;
                    };
                }
                else
                {
                    // End(xlDown) jumps from the top-left cell to the last cell of the contiguous
                    // filled block below it.
                    length = objSheet.Range[StartCell, ColumnLetters(StartCell) + "65536"].get_End(XlDirection.xlDown).Row;
                    // When the jump lands beyond row 100000, as happens when nothing lies below,
                    // length falls back to the start row.
                    if (length > 100000) length = RowNumber(StartCell);
                    // The end row is one past the block. For example, with StartCell "B3" and
                    // length 10, the move is 10-3+1=8 rows, so B3:B11 is read, and its trailing
                    // empty cell ends the loop. In the fallback case this gives B3:B4, which still
                    // has two cells, so Value2 is an array.
                    range = objSheet.Cells.Range[StartCell, RowMove(StartCell, length - RowNumber(StartCell) + 1)];
                    object[,] values = (object[,])range.Value2;
                    for (int i = 0; i < range.Count; i++)
                    {
                        if (rows == 1) break;//判断是否空行
                        // Unlike the ColumnSpan branch, only null counts as empty here, so a
                        // whitespace string is kept.
                        if (values[i + 1, 1] != null)
                        {
                            li.Add(values[i + 1, 1].ToString());
                            rows = 0;
                        }
                        else rows++;
                    }
                }
                return li;
            }
            else
            {
                // a is the inclusive row count; for example, A2 to A5 gives 4. It is 0 only when
                // EndCell sits one row above StartCell.
                int a = RowNumber(EndCell) - RowNumber(StartCell) + 1;
                if (a == 0) return li;
                range = objSheet.Cells.Range[StartCell, EndCell];
                object v = range.Value2;
                // A one-cell range returns a scalar Value2, not an array, so it is handled before
                // the cast.
                if (range.Count == 1) { li.Add(v == null ? "" : v.ToString()); return li; }
                object[,] values = (object[,])v;
                for (int i = 0; i < a; i++)
                {
                    if (values[i + 1, 1] != null) li.Add(values[i + 1, 1].ToString());
                    else li.Add("");
                }
                return li;
            }
        }
        /// <summary>
        /// 读取水平方向
        /// </summary>
        public List<string> ReadColsCoumntExcel(int SheetNumber, string StartCell, string EndCell = "")
        {
            Worksheet objSheet = (Worksheet)wb.Worksheets[SheetNumber];
            int columns = 0;
            List<string> li = new List<string>();

            if (EndCell == "")
            {
                // Scans the start row from StartCell up to column ZZ, which is column 702.
                Range Range = objSheet.Cells.Range[StartCell, "ZZ" + RowNumber(StartCell)];
                object[,] values = (object[,])Range.Value2;
                for (int i = 0; i < Range.Count; i++)
                {
                    // Reading stops at the first null cell, and that cell is not added.
                    if (columns == 1) break;//判断是否空列
                    // An exception while reading a cell only writes a marker line to the console,
                    // and the loop continues with the next column.
                    try
                    {
                        if (values[1, i + 1] != null)
                        {
                            li.Add(values[1, i + 1].ToString());
                            columns = 0;
                        }
                        else columns++;
                    }
                    catch
                    {
                        Console.WriteLine(this.ToString() + ":716");
                    }
                }
                return li;
            }
            else
            {
                // a is a column difference, not a count, so the loop below reads a+1 cells. When
                // StartCell and EndCell share a column, a is 0 and an empty list is returned.
                int a = ToIndex(ColumnLetters(EndCell)) - ToIndex(ColumnLetters(StartCell));
                if (a == 0) return li;
                Range range = objSheet.Cells.Range[StartCell, EndCell];
                object[,] values = (object[,])range.Value2;
                for (int i = 0; i <= a; i++)
                {
                    if (values[1, i + 1] != null) li.Add(values[1, i + 1].ToString());
                    else li.Add("");
                }
                return li;
            }
        }
        /// <summary>
        /// 读取单个文本内容
        /// </summary>
        /// <param name="Value">单元格坐标</param>
        public string ReadValue(int SheetNumber, string Value)
        {
            Worksheet worksheet = wb.Worksheets[SheetNumber] as Worksheet;

            // Value2 yields the raw stored value, not the displayed text, and an empty cell gives
            // "".
            Range range = worksheet.Cells.Range[Value, Value];
            string s = "";
            object value = range.Value2;
            if (value != null) s = value.ToString();
            return s;

        }
        /// <summary>
        /// 得到合并单元格区域
        /// </summary>
        /// <param name="ra">任意单元格</param>
        public Range GetMergeRange(int SheetNumber, Range ra)
        {
            // Returns the merged block that contains ra. For a cell that is not merged, this is
            // the cell itself.
            return ra.MergeArea;
        }
        /// <summary>
        /// 获取单元格文本
        /// </summary>
        /// <param name="SheetNumber">Sheet序号</param>
        /// <param name="ra">单元格区域</param>
        public string ReadRange(int SheetNumber, Range ra)
        {
            Worksheet worksheet = wb.Worksheets[SheetNumber] as Worksheet;
            // Text is the formatted text as displayed. A merged block holds its content in its
            // top-left cell, so that cell is read through MergeArea's Row and Column.
            if (ra.MergeCells)
                return Convert.ToString(worksheet.Cells[ra.MergeArea.Row, ra.MergeArea.Column].Text);
            else
                return Convert.ToString(ra.Text);

        }
        /// <summary>
        /// Same as the Range overload, but first resolves the coordinate string to a single cell.
        /// </summary>
        public string ReadRange(int SheetNumber, string ra)
        {
            Worksheet worksheet = wb.Worksheets[SheetNumber] as Worksheet;
            Range range = worksheet.Cells.Range[ra, ra];
            if (range.MergeCells)
                return Convert.ToString(worksheet.Cells[range.MergeArea.Row, range.MergeArea.Column].Text);
            else
                return Convert.ToString(range.Text);

        }
        /// <summary>
        /// Keeps every non-digit character, upper-cased; for example, "b12" gives "B".
        /// </summary>
        private static string ColumnLetters(string value)
        {
            string _a = "";
            value = value.ToUpper();
            foreach (var item in value)
            {
                if (item >= '0' && item <= '9') continue;
                else _a += item;
            }
            return _a;
        }
        /// <summary>
        /// Keeps every character that is not a letter and parses the result. "B12" gives 12, and a
        /// string with no number, such as "B", gives 0.
        /// </summary>
        private static int RowNumber(string value)
        {
            string _a = "";
            value = value.ToUpper();
            foreach (var item in value)
            {
                if (item >= 'A' && item <= 'Z') continue;
                else _a += item;
            }
            int A = 0;
            int.TryParse(_a, out A);
            return A;
        }
        /// <summary>
        /// 获取sheet的总行数与列数
        /// </summary>
        /// <param name="SheetNumber">Sheet序号</param>
        public string SheetsCoordinates(int SheetNumber)
        {
            Worksheet objSheet = (Worksheet)wb.Worksheets[SheetNumber];
            // These are the sizes of the used range, not its far corner. For example, a used range
            // of C2:E10 gives 9 rows and 3 columns, so the method returns "C9".
            int rowCount = objSheet.UsedRange.Rows.Count;
            int columnCount = objSheet.UsedRange.Columns.Count;
            return ToName(columnCount) + rowCount;
        }
        /// <summary>
        /// 获取sheet的总行数与列数
        /// </summary>
        /// <param name="SheetNumber">Sheet序号</param>
        public int[] IntsSheetsCoordinates(int SheetNumber)
        {
            Worksheet objSheet = (Worksheet)wb.Worksheets[SheetNumber];
            int rowCount = objSheet.UsedRange.Rows.Count;
            int columnCount = objSheet.UsedRange.Columns.Count;
            // The result is ordered as row, then column.
            return new int[] { rowCount, columnCount };
        }
        /// <summary>
        /// 转换成单元格坐标
        /// </summary>
        public static string SheetsCoordinates(Range range)
        {
            int r = range.Row;
            int c = range.Column;
            return ToName(c) + r;
        }
        /// <summary>
        /// 转换成单元格坐标
        /// </summary>
        public static string SheetsCoordinates(int Row, int Column)
        {
            return ToName(Column) + Row;
        }
        /// <summary>
        /// Returns row first, then column; for example, "C7" gives [7, 3].
        /// </summary>
        public static int[] SheetsCoordinates(string Value)
        {
            int[] s = new int[2];
            s[1] = ToIndex(ColumnLetters(Value));
            s[0] = RowNumber(Value);
            return s;
        }

        /// <summary>
        /// 行移动(返回处理后的坐标)
        /// </summary>
        /// <param name="value">要移动的行数</param>
        public static string RowMove(string Coord, int value)
        {
            // For example, RowMove("B3", 8) gives "B11", and a negative value moves the coordinate
            // up.
            int[] s = SheetsCoordinates(Coord);
            s[0] += value;
            return ToName(s[1]) + s[0];
        }
        /// <summary>
        /// 行移动(返回处理后的坐标)
        /// </summary>
        public static string RowMove(Range range, int value)
        {
            // The Range is first turned into the coordinate of its top-left cell.
            int[] s = SheetsCoordinates(SheetsCoordinates(range));
            s[0] += value;
            return ToName(s[1]) + s[0];
        }
        /// <summary>
        /// 列移动(返回处理后的坐标)
        /// </summary>
        public static string ColumnMove(string Coord, int value)
        {
            // For example, ColumnMove("Z5", 1) gives column 27, which is "AA5".
            int[] s = SheetsCoordinates(Coord);
            s[1] += value;
            return ToName(s[1]) + s[0];
        }
        /// <summary>
        /// 列移动(返回处理后的坐标)
        /// </summary>
        public static string ColumnMove(Range range, int value)
        {
            int[] s = SheetsCoordinates(SheetsCoordinates(range));
            s[1] += value;
            return ToName(s[1]) + s[0];
        }
        /// <summary>
        /// 行列移动(返回处理后的坐标)
        /// </summary>
        /// <param name="Coord">单元格坐标</param>
        /// <param name="Row">要移动的行数</param>
        /// <param name="Column">要移动的列数</param>
        public static string RoColMove(string Coord, int Row, int Column)
        {
            // An empty coordinate is passed through as "".
            if (Coord == "") return "";
            int[] s = SheetsCoordinates(Coord);
            return SheetsCoordinates(s[0] + Row, s[1] + Column);
        }
        public static string RoColMove(Range range, int Row, int Column)
        {
            return SheetsCoordinates(range.Row + Row, range.Column + Column);
        }
        /// <summary>
        /// 列名转列序号
        /// </summary>
        /// <param name="columnName">列名</param>
        public static int ToIndex(string columnName)
        {
            // The pattern has no anchors, so any string with at least one letter passes, and every
            // character is then weighted as a base-26 digit.
            if (!Regex.IsMatch(columnName.ToUpper(), @"[A-Z]+")) { return 0; }
            int index = 0;
            char[] chars = columnName.ToUpper().ToCharArray();
            for (int i = 0; i < chars.Length; i++)
            {
                // A counts as 1 and Z as 26. For example, "AB" gives 1*26 + 2 = 28.
                index += ((int)chars[i] - (int)'A' + 1) * (int)Math.Pow(26, chars.Length - i - 1);
            }
            return index;
        }
        /// <summary>
        /// 列序号转列名 
        /// </summary>
        /// <param name="index">列序号</param>
        public static string ToName(int index)
        {
            // Makes the index zero-based. An index of 0 or less returns "".
            index--;
            if (index < 0)
            {
                return "";
            }
            List<string> chars = new List<string>();
            do
            {
                // Letters have no zero digit, so each higher position takes one off. Tracing 28:
                // the index becomes 27, which gives 'B' and leaves (27-1)/26=1. The decrement then
                // makes it 0, which gives 'A', so the result is "AB".
                if (chars.Count > 0) index--;
                chars.Insert(0, ((char)(index % 26 + (int)'A')).ToString());
                index = (index - index % 26) / 26;
            } while (index > 0);
            string columnName = string.Join(string.Empty, chars.ToArray());
            return columnName;
        }
        /// <summary>
        /// 锁定列标和行号，其中之一或之二.
        /// </summary>
        public static string AbsRange(string value)
        {
            // r takes the first run of letters and c the first run of digits.
            string r = Regex.Match(value, @"[a-zA-Z]{1,}").Value.ToString();
            string c = Regex.Match(value, @"\d{1,}").Value.ToString();
            // Every occurrence of r is prefixed with "$".
            value = Regex.Replace(value, string.Format(@"({0})", r), @"$" + r);
            // In a replacement string "$$" writes a single literal "$". For example, "B12" becomes
            // "$B12" after the first step and "$B$12" after this one.
            return Regex.Replace(value, string.Format(@"({0})", c), @"$$" + c);
        }
        public string AcquireValidString(int SheetNumber, string value)
        {
            Worksheet objSheet = (Worksheet)wb.Worksheets[SheetNumber];
            Range objCellRange = (Range)objSheet.Range[value, value];
            // Formula1 is the first formula or list source of the cell's data-validation rule.
            string str = objCellRange.Validation.Formula1;
            return str;

        }
    }
}
