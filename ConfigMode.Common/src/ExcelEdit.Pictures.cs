/*
 * Embeds an image file in a named worksheet, sized and placed to cover the given cell range.
 */
using System;

using Microsoft.Office.Interop.Excel;

namespace ConfigMode.Common {
	public partial class ExcelEdit {
		public void InsertPictures( string r, string ws, string Filename ) {
			// Passing r as both corners makes the range exactly r, which may be one cell or a
			// block such as "B2:D5".
			Range rng = ( (_Worksheet) GetSheet( ws ) ).Range[ r, r ] as Range;
			try {
				var Left = (float) Convert.ToSingle( rng.Left );
				var Top = (float) Convert.ToSingle( rng.Top );
				var Width = (float) Convert.ToSingle( rng.Width );
				var Height = (float) Convert.ToSingle( rng.Height );

				// The image is embedded in the workbook, not linked to the file.
				GetSheet( ws ).Shapes.AddPicture( Filename, Microsoft.Office.Core.MsoTriState.msoFalse, Microsoft.Office.Core.MsoTriState.msoTrue, Left, Top, Width, Height );
			}
			catch {
			}
		}
	}
}
