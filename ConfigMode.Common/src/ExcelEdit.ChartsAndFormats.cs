/*
 * Builds charts and conditional formats on worksheets of the shared workbook wb, and saves that
 * workbook in place. InsertActiveChart adds a chart object at a given position, fed from a cell
 * range, and gives surface charts extra styling: axis, view, floor picture and legend keys.
 * FormatSelection adds a cell-value format condition and uses RandomFontColor when no color is
 * given. SaveNotClose works through the shared app, wb and mFilename fields.
 */
using System;
using System.Linq;
using Excel = Microsoft.Office.Interop.Excel;
using System.Reflection;
using vShip;
namespace ConfigMode.Common
{
    public partial class ExcelEdit
    {
        //生成图表 默认的起始位置为
        // x 500
        // y 10
        // width 600
        // height 500 place[0] - x,place[1] - y,place[2] - width,place[3] - height,
        public void InsertActiveChart(int SheetNumber, string start, string end, Excel.XlChartType type, Excel.XlRowCol x, double[] place = null, string ImagePath = "")
        {
            // If place is omitted, the chart goes at x 500, y 10 with size 600 by 500. A supplied
            // array needs at least four entries for the Add call below.
            if(place == null)
            {
                place = new double[] {
                    500,10,600,500
                };
            }
            // Excel's Worksheets collection is indexed from 1.
            Excel.Worksheet sheet = (Excel.Worksheet)wb.Worksheets[SheetNumber];
            Excel.ChartObjects xlCharts = (Excel.ChartObjects)sheet.ChartObjects(Type.Missing);
            Excel.ChartObject myChart = xlCharts.Add(place[0],place[1],place[2],place[3]);
            Excel.Chart chartPage = myChart.Chart;
            Excel.Range range = sheet.Range[start, end];
            // The x argument chooses whether series are read from the rows or the columns of the
            // range.
            chartPage.SetSourceData(range, x);
            chartPage.ChartType = type;
            // Only surface charts get the styling below; other chart types keep Excel's defaults.
            if(type == Excel.XlChartType.xlSurface)
            {
                Excel.Axis zAxis1, x_axis1;
                zAxis1 = (Excel.Axis)chartPage.Axes(Excel.XlAxisType.xlValue, Excel.XlAxisGroup.xlPrimary);

                // Automatic spacing must be switched off so that the fixed MajorUnit of 21 takes
                // effect.
                zAxis1.MajorUnitIsAuto = false;
                zAxis1.MajorUnit = 21;

                x_axis1 = (Excel.Axis)chartPage.Axes(Excel.XlAxisType.xlSeriesAxis, Excel.XlAxisGroup.xlPrimary);// x轴水平设置为反向
                x_axis1.ReversePlotOrder = true;
                // The picture is applied only when a path is given and the file exists; otherwise
                // the floor is left as it is.
                if(ImagePath != ""&& System.IO.File.Exists(ImagePath))
                {
                    chartPage.Floor.Format.Fill.UserPicture(ImagePath);
                }
                //设置图表区字体的大小
                Excel.ChartArea objChartArea;
                objChartArea = chartPage.ChartArea;
                objChartArea.Font.Size = 96;
                chartPage.Legend.IncludeInLayout = false;
                var objLegend = chartPage.Legend.LegendEntries(System.Reflection.Missing.Value);

                // Rotation 0, elevation 90 and perspective 0 show the surface from straight above.
                chartPage.Rotation = 0;
                chartPage.Elevation = 90;
                chartPage.Perspective = 0;

                // LegendEntries is indexed from 1, so the loop runs from 1 to Count inclusive.
                int i = 1;
                while (i <= objLegend.Count)
                {
                    var operationFilter = objLegend.Item( i);
                    int seriesIndex = operationFilter.Index;
                    operationFilter.LegendKey.Interior.PatternColorIndex = Excel.XlColorIndex.xlColorIndexNone;
                    Random ran = new Random();
                    operationFilter.LegendKey.Border.LineStyle = Excel.XlLineStyle.xlDash; //边框线条为虚线
                    operationFilter.LegendKey.Border.Weight = Excel.XlBorderWeight.xlThick; //边框线条为较粗
                    // Random.Next excludes its upper bound, so each border gets an RGB value from
                    // 0 up to 0xFFFFFE.
                    operationFilter.LegendKey.Border.Color = ran.Next(0x000000,0xffffff);
                    i = i +1;
                }
            }
        }

        //根据条件格式化条件数据块
        //数据块位置 例如：”SE10“，”SE218“ 这里是数据块的范围。
        //formula = ">3" or methodmulti = Excel.XlFormatConditionOperator.xlGreater
        //color => random
        public void FormatSelection(int SheetNumber, string startrange, string endrange, Excel.XlFormatConditionOperator xlc, string formula, int color = 0)
        {
            Excel.Worksheet sheet = (Excel.Worksheet)wb.Worksheets[SheetNumber];
            Excel.Range range = sheet.Range[startrange, endrange];
            Excel.FormatCondition fc = range.FormatConditions.Add(Excel.XlFormatConditionType.xlCellValue, xlc, formula);
            // A color of 0 means pick a random FontColor member and use its integer value as the
            // ColorIndex.
            fc.Interior.ColorIndex = color == 0 ? (int)RandomFontColor() : color;
        }
        public static FontColor RandomFontColor()
        {
            FontColor[] values = System.Enum.GetValues(typeof(FontColor)) as FontColor[];
            Random random = new Random();
            // The upper bound is exclusive, so any index from 0 to Length-1 can be chosen.
            FontColor randomBar = values[random.Next(0, values.Length)];
            return randomBar;
        }

        public bool SaveNotClose()
        {
            // An empty file name returns false without touching the workbook.
            if (this.mFilename == "")
                return false;
            try
            {
                // Alerts are turned off so that Save does not stop on a dialog.
                app.DisplayAlerts = false;
                wb.Save();

                return true;
            }
            catch (Exception e)
            {
                // Any exception from saving is written to the console, and the method returns
                // false.
                Console.WriteLine(ToString()+":381");
                return false;
            }
        }
    }
}
