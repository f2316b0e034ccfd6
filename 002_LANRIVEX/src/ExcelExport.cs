/*
 * Exports a GridEX grid to Excel through COM interop. The overloads fill in defaults and forward,
 * so a plain export uses selectionOnly false and a selection export uses true. The Excel
 * application, workbook and worksheet are kept in static fields shared by all exports. The
 * window-deactivate handler tears them down.
 */
using System;
using System.Windows.Forms;
using System.Drawing.Imaging;
using Janus.Windows.GridEX;
using Microsoft.Office;
using Microsoft.Office.Interop;
using System.Runtime.InteropServices;
using Excel = Microsoft.Office.Interop.Excel;

namespace LANRIVEX
{
	public partial class ExcelExport 
	{
		private static Excel.Application excel = null;

		public static bool ExportCompleteToExcel(Janus.Windows.GridEX.GridEX grid, Boolean ShowExcelFile,
			String fileName)
		{
			return ExportCompleteToExcel(grid, ShowExcelFile, fileName, false);
		}

		public static bool ExportCompleteToExcel(Janus.Windows.GridEX.GridEX grid, Boolean ShowExcelFile,
			String fileName, Boolean selectionOnly)
		{
			return ExportCompleteToExcel(grid, ShowExcelFile, fileName, selectionOnly, true);
		}

		/// <summary>
		/// Matches the exact runtime type only: decimal, double or float give true. A boxed int or
		/// a null gives false.
		/// </summary>
		private static Boolean IsNumericWithDecimals(Object value)
		{
			if (value == null) 
				return false;
            if (value.GetType() == typeof(decimal))
				return true;
            if (value.GetType() == typeof(double))
				return true;
            if (value.GetType() == typeof(float))
				return true;
			return false;
		}

		private static Excel.Workbook workbook = null;
		private static Excel.Worksheet worksheet = null;

		/// <summary>
		/// Closes the workbooks and quits Excel before releasing the COM objects. It then nulls the
		/// static fields so the next export starts without stale references.
		/// </summary>
		private static void excel_WindowDeactivate(Excel.Workbook Wb, Excel.Window Wn)
        {
            excel.Workbooks.Close();
            excel.Quit();

            Marshal.ReleaseComObject(excel);
            Marshal.ReleaseComObject(workbook);
            Marshal.ReleaseComObject(worksheet);

            excel = null;
            workbook = null;
            worksheet = null;
            // Forces a collection so that leftover runtime wrappers for the released COM objects
            // can be cleaned up.
            GC.Collect();
        }

		public static bool ExportSelectionToExcel(Janus.Windows.GridEX.GridEX grid, Boolean ShowExcelFile,
			String fileName)
		{
			return ExportCompleteToExcel(grid, ShowExcelFile, fileName, true);
		}

	}
}
