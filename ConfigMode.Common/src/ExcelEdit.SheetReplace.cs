/*
 * Copies a worksheet from another open workbook into the workbook held in wb, and adds file
 * hyperlinks to cells. SheetReplace picks its branch by whether ListSheetName already holds the
 * name. A new name is appended or inserted at a position. An existing name has its sheet deleted
 * and the copy put back at the same position. Both branches find the source sheet by trimmed name,
 * copy it and call ReadSheet, with DisplayAlerts switched off so Excel shows no prompts during the
 * copy.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Office.Interop.Excel;
using System.Reflection;

namespace ConfigMode.Common
{
    public partial class ExcelEdit
    {
        /// <summary>
        /// Excel sheet替换
        /// </summary>
        /// <param name="workbook">wb</param>
        /// <param name="strSheetName">sheet名</param>
        /// <param name="pasteIndex">0：追加到最后 其他：插入到具体index之后</param>
        public void SheetReplace(Microsoft.Office.Interop.Excel.Workbook workbook, string strSheetName, int pasteIndex = 0)
        {
            Microsoft.Office.Interop.Excel.Worksheet worksheet;
            // Saved so the user's alert setting can be put back after the copy.
            bool alerts = app.DisplayAlerts;
            if (!ListSheetName.Contains(strSheetName))
            {
                app.DisplayAlerts = false;

                //获取被拷贝的sheet的名称
                bool IsExist = false;  //是否在对应表中存在
                string srcName = "";   //被替换的下拉条目名
                for (int i = 0; i < workbook.Worksheets.Count; i++)
                {

                    // Worksheets is 1-based, hence i + 1. Both names are trimmed before comparing,
                    // so " Data" matches "Data", but srcName keeps the sheet's untrimmed name for
                    // the lookup below.
                    if (workbook.Worksheets[i + 1].Name.Trim() == strSheetName.Trim())
                    {
                        IsExist = true;
                        srcName = workbook.Worksheets[i+1].Name;
                        break;
                    }
                }

                if (!IsExist)
                    return;

                Microsoft.Office.Interop.Excel.Worksheet workSheet = workbook.Worksheets[srcName];//或得被替换的sheet
                if(pasteIndex == 0) { //进行替换操作
                    // pasteIndex 0 copies after the last sheet; otherwise the copy goes after the
                    // sheet at that 1-based position, so 2 makes it the third sheet.
                    workSheet.Copy(Type.Missing, wb.Sheets[wb.Sheets.Count]);
                } else {
                    workSheet.Copy(Type.Missing, wb.Sheets[pasteIndex]);
                }
                // ReadSheet runs after the copy, so it sees the workbook with the new sheet.
                ReadSheet(false, 1);

                app.DisplayAlerts = alerts;
            } else {
                app.DisplayAlerts = false;

                //获取被拷贝的sheet的名称
                bool IsExist = false;  //是否在对应表中存在
                string srcName = "";   //被替换的下拉条目名
                for (int i = 0; i < workbook.Worksheets.Count; i++)
                {

                    if (workbook.Worksheets[i + 1].Name.Trim() == strSheetName.Trim())
                    {
                        IsExist = true;
                        srcName = workbook.Worksheets[i+1].Name;
                        break;
                    }
                }

                if (!IsExist)
                    return;

                // index is 0-based in ListSheetName, while wb.Sheets is 1-based.
                int index = ListSheetName.IndexOf(strSheetName); //原来的index
                ////删掉当前要替换的sheet
                DelSheet(strSheetName);

                ////插入选中的到index处
                worksheet = workbook.Worksheets[srcName];
                if (index > 0)
                {
                    // Copying after wb.Sheets[index] puts the new sheet at position index + 1; for
                    // example, index 2 places it after the second sheet, making it the third.
                    worksheet.Copy(Type.Missing, wb.Sheets[index]);
                }
                else
                {
                    // Index 0 has no sheet to follow, so the copy goes before the first sheet
                    // instead.
                    worksheet.Copy(wb.Sheets[index + 1], Type.Missing);
                }
                ReadSheet(false, 1);

                app.DisplayAlerts = alerts;
            }

        }

        /// <summary>
        /// excel路径添加 超链接
        /// </summary>
        /// <param name="SheetNumber">sheet号 1，2...</param>
        /// <param name="Value">表格字母编号 A2,B3...</param>
        /// <param name="path">目标路径</param>
        public void Hyperlink_path(int SheetNumber, string Value, string path)
        {
            // SheetNumber is 1-based, as wb.Worksheets is.
            Microsoft.Office.Interop.Excel.Worksheet worksheet = wb.Worksheets[SheetNumber];
            Microsoft.Office.Interop.Excel.Range range;
            // Value is an A1-style address such as "B3". path becomes the link target, and the
            // missing arguments leave subaddress, tip and display text unset.
            range = worksheet.Range[Value, System.Reflection.Missing.Value];
            //添加超链接
            worksheet.Hyperlinks.Add(range, path, System.Type.Missing, System.Type.Missing, System.Type.Missing);
        }
    }
}
