/*
 * Drives Excel through COM interop on the workbook field wb, picking each sheet by its index in
 * wb.Worksheets. It can embed a file as an icon OLE object placed in a cell, merge or unmerge
 * cells given by row and column numbers, and center text across a range. The methods share no
 * state besides wb. Merging and unmerging turn Excel alerts off around the call and then restore
 * them.
 */
using Microsoft.Office.Interop.Excel;
using System;

namespace ConfigMode.Common
{
    public partial class ExcelEdit
    {
        public void OLEObjectAdd(int SheetNumber, string Value, string path)
        {

            //选择Excel表内容  SheetNumber:表序号 
            Worksheet sheet = (Worksheet)wb.Worksheets[SheetNumber];

            //创建新的OLEObjects对象 OLEObjectName192929292:可定义成其他名字 如:Pic2 Pic3
            OLEObjects OLEObjectName192929292 = (OLEObjects)sheet.OLEObjects(System.Reflection.Missing.Value);


            //插入的单元格位置
            Range r = sheet.Range[Value, System.Reflection.Missing.Value];//选择第一个单元格
            // These are dynamic because the Range properties come back as object, and the
            // arithmetic below needs their numeric values.
            dynamic Top = r.Top, Left = r.Left, Width = r.Width, Height = r.Height;

            //创建OLE
            dynamic rs = OLEObjectName192929292.Add(System.Reflection.Missing.Value,
                                              path,
                                              false,   // 链接 现实为图标 不需要设置为True
                                              true,   //显示图标
                                              System.Reflection.Missing.Value,
                                              0,   
                                              path,          //显示图标的路径
                                              Left + 1, Top + 1, Width, Height);   //设置显示方式


            // The icon is set 2 points shorter than the cell, so with a cell height of 15 it
            // becomes 13 and sits inside the cell, which starts 1 point lower.
            rs.Height = Height - 2;//设置显示高度比单元格高度小2
            // If the icon is 60 wide and the cell is 48, the width becomes 46; a narrower icon
            // keeps its own width.
            rs.Width = rs.Width > Width ? Width - 2 : rs.Width;//显示宽度超出单元格宽度时缩小到单元格宽度内
        }

        /// <summary>
        /// 合并单元格
        /// </summary>
        public void MergeCells(int SheetNumber, int RowS, int ColS, int RowCount = 0, int ColCount = 0)
        {
            Worksheet sheet = (Worksheet)wb.Worksheets[SheetNumber];
            string startname = ToName(ColS) + RowS.ToString();
            // RowCount and ColCount count the extra rows and columns past the start cell, so the
            // default 0 merges a single cell. For example, RowS 2, ColS 1, RowCount 1 and ColCount
            // 2 give an end cell of ToName(3) + "3".
            string endname = ToName(ColS + ColCount) + (RowS + RowCount).ToString();
            Range r = sheet.Range[startname, endname];
            // Alerts are turned off so that Excel's prompt about losing values in the merged cells
            // does not block the call. They are then set back to their previous value.
            bool alerts = r.Application.DisplayAlerts;
            r.Application.DisplayAlerts = false;
            r.Merge(System.Reflection.Missing.Value);
            r.Application.DisplayAlerts = alerts;
        }

        /// <summary>
        /// 取消合并合并后的单元格,如果要单独设置格子的样式,要从右下往左上设置
        /// </summary>
        public void UnmergeCells(int SheetNumber, int RowS, int ColS)
        {
            Worksheet sheet = (Worksheet)wb.Worksheets[SheetNumber];
            string startname = ToName(ColS) + RowS.ToString();
            // Only the single start cell is passed as the range to unmerge.
            Range r = sheet.Range[startname, System.Reflection.Missing.Value];
            bool alerts = r.Application.DisplayAlerts;
            r.Application.DisplayAlerts = false;
            r.UnMerge();
            r.Application.DisplayAlerts = alerts;
        }

        /// <summary>
        /// 设置合并后的单元格文字居中
        /// </summary>
        public void RangeHorizontalAlignment(int SheetNumber, string x, string endx)
        {
            Worksheet sheet = (Worksheet)wb.Worksheets[SheetNumber];
            // Center-across-selection centers the text over the cells without merging them.
            sheet.Range[x, endx].HorizontalAlignment = XlHAlign.xlHAlignCenterAcrossSelection;//在选定区域中居中xlCenterAcrossSelection
        }
    }
}
