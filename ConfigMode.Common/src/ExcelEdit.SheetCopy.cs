/*
 * Copies worksheets into the workbook held in wb through Excel interop, either by clipboard copy
 * and paste into a freshly added sheet or by Worksheet.Copy. ListSheetName is treated as mirroring
 * wb's sheet order, so sheet n matches list index n-1.
 */
using Microsoft.Office.Interop.Excel;
using System;

namespace ConfigMode.Common
{
    public partial class ExcelEdit
    {
        /// <summary>
        /// 指定sheet拷贝到指定表格中
        /// </summary>
        public void PasteNewSheet(Workbook workbook, int SheetNumber1)
        {
            //新建同名表
            AddSheet(workbook.Worksheets[SheetNumber1].Name);

            //拷贝数据
            Worksheet excel_source_Sheet = workbook.Worksheets[SheetNumber1] as Worksheet;
            // The new sheet is looked up at position ListSheetName.Count, which assumes AddSheet
            // has just appended it as the last tracked sheet.
            Worksheet excel_dest_Sheet = wb.Worksheets[ListSheetName.Count] as Worksheet;

            //粘贴数据
            Range Range = excel_source_Sheet.Cells;
            Range.Copy(Type.Missing);//拷贝
            // Column widths are applied from the clipboard first, then the contents are pasted at
            // A1.
            excel_dest_Sheet.Cells.PasteSpecial(XlPasteType.xlPasteColumnWidths, XlPasteSpecialOperation.xlPasteSpecialOperationNone, Type.Missing, Type.Missing);//设置列宽
            excel_dest_Sheet.Paste(excel_dest_Sheet.Range["A1", Type.Missing], Type.Missing);//拷贝数据
        }


        /// <summary>
        /// 表复制到对应表格的最后一张表之前
        /// </summary>
        public void SheetCopy(Workbook workbook, int SheetNumber1)
        {
            //关闭提示
            bool alerts = app.DisplayAlerts;
            // The previous alert setting is saved so it can be restored after Excel's prompts are
            // suppressed during the copy.
            app.DisplayAlerts = false;

            //将指定表拷贝到目标表格的最后一张表之前
            string sheetName = workbook.Worksheets[SheetNumber1].Name;
            Worksheet source = workbook.Worksheets[sheetName] as Worksheet;
            Worksheet dest = wb.Sheets[wb.Sheets.Count] as Worksheet;

            // Passing dest as the Before argument places the copy ahead of the last sheet; with 3
            // sheets the copy becomes sheet 3.
            source.Copy(dest, Type.Missing);

            //恢复提示
            app.DisplayAlerts = alerts;
        }

        /// <summary>
        /// 指定表拷贝到目标表
        /// </summary>
        public void SheetCopy(int SheetNumber1, int DestSheetNumber)
        {
            bool alerts = app.DisplayAlerts;
            app.DisplayAlerts = false;
            string sheetName = wb.Worksheets[SheetNumber1].Name;

            //将table表搬运到指定表格
            Worksheet source = wb.Worksheets[sheetName] as Worksheet;
            Worksheet dest = wb.Sheets[DestSheetNumber] as Worksheet;
            // Passing dest as the After argument places the copy at position DestSheetNumber + 1.
            source.Copy(Type.Missing, dest);

            // With DestSheetNumber 2, the copy becomes sheet 3, so its name goes at zero-based
            // list index 2, or is appended when dest was the last tracked sheet.
            if (DestSheetNumber == ListSheetName.Count)
            {
                ListSheetName.Add(wb.Sheets[DestSheetNumber + 1].Name);
            }
            else
            {
                ListSheetName.Insert(DestSheetNumber, wb.Sheets[DestSheetNumber + 1].Name);
            }
            app.DisplayAlerts = alerts;
        }
    }
}
