/*
 * Exports a Janus GridEX to a new Excel workbook through Office interop. ExportCompleteToExcel
 * picks the rows, shows a frmExportToExcel progress form and stores the Excel application,
 * workbook and first sheet in the class's static members. It then calls WriteRow per record row,
 * and WriteRow writes to that stored sheet, so it only works inside an export. Every failure is
 * shown in a message box and returns false.
 */
using System;
using System.Diagnostics;
using System.IO;
using Janus.Windows.GridEX;
using Excel = Microsoft.Office.Interop.Excel;

namespace LANRIVEX
{
	public partial class ExcelExport
	{
		/// <summary>
		/// Writes the visible columns of the grid's rows (or only the selected ones) to a new
		/// workbook, with the captions in bold on row 1 when showHeader is set. The workbook is saved
		/// to fileName when one is given; ShowExcelFile opens it (a temporary file when no name is
		/// given) with the desktop's program for it.
		/// </summary>
		public static bool ExportCompleteToExcel(Janus.Windows.GridEX.GridEX grid, Boolean ShowExcelFile,
			String fileName, Boolean selectionOnly, Boolean showHeader)
		{
			frmExportToExcel f = null;
			try
			{
				// The selection check comes first, so with selectionOnly and nothing selected the
				// selection message is shown even for an empty grid.
				if (selectionOnly && grid.SelectedItems.Count < 1)
				{
					MsgBox.Show("Geen geselecteerde records gevonden.");
					return false;
				}
				if (grid.RowCount < 1)
				{
					MsgBox.Show("Geen te exporteren records gevonden.");
					return false;
				}

				GridEXRow[] gridRows;
				if (selectionOnly)
				{
					gridRows = new GridEXRow[grid.SelectedItems.Count];
					int index = 0;
					foreach (GridEXSelectedItem item in grid.SelectedItems)
						gridRows[index++] = item.GetRow();
				}
				else gridRows = grid.GetRows();

				// Progress counts top-level rows, so a group header is one step however many
				// records it writes.
				f = new frmExportToExcel(gridRows.Length);
				f.Show();

				excel = new Excel.Application();
				workbook = excel.Workbooks.Add();
				worksheet = (Excel.Worksheet)workbook.Worksheets[1];

				int row = 1;
				if (showHeader)
				{
					int col = 1;
					for (int k = 0; k < grid.RootTable.Columns.Count; k++)
					{
						if (!grid.RootTable.Columns[k].Visible) continue;
						worksheet.Cells[row, col].Value2 = grid.RootTable.Columns[k].Caption;
						worksheet.Cells[row, col].Font.Bold = true;
						col++;
					}
					row++;
				}

				// row starts at 2 with a header and 1 without; a header followed by a group of
				// three records fills sheet rows 2 to 4 while progress moves by one. Only direct
				// child records of a group header are written.
				int i = 0;
				foreach (GridEXRow gridRow in gridRows)
				{
					f.Value = ++i;
					if (gridRow.RowType == RowType.Record)
						WriteRow(grid, gridRow, row++);
					else if (gridRow.RowType == RowType.GroupHeader)
						foreach (GridEXRow child in gridRow.GetChildRows())
							if (child.RowType == RowType.Record) WriteRow(grid, child, row++);
				}

				// With ShowExcelFile but no name the workbook goes to the temp folder under a
				// timestamped name; with neither, nothing is saved.
				if (string.IsNullOrEmpty(fileName) && ShowExcelFile)
					fileName = Path.Combine(Path.GetTempPath(), "export_" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".xml");
				if (!string.IsNullOrEmpty(fileName))
					workbook.SaveAs(fileName);
				f.Close();

				if (ShowExcelFile)
				{
					try
					{
						// A failure to open the file still counts as a finished export; the user
						// is told where it was saved.
						Process.Start(fileName);
					}
					catch (Exception)
					{
						MsgBox.Show("Het Excel-bestand is opgeslagen als " + fileName);
					}
				}
				return true;
			}
			catch (Exception e)
			{
				// f is null when the failure came before the progress form was created.
				if (f != null) f.Close();
				MsgBox.Show("Er is een fout opgetreden bij het exporteren naar Excel: " + e.Message);
				return false;
			}
		}

		/// <summary>
		/// Walks the columns the same way as the header, so each value lands under its caption; col
		/// counts visible columns only, e.g. with columns 0 and 2 visible they go to sheet columns
		/// 1 and 2. Values for which IsNumericWithDecimals holds get the two-decimal format.
		/// </summary>
		private static void WriteRow(GridEX grid, GridEXRow gridRow, int row)
		{
			int col = 1;
			for (int k = 0; k < grid.RootTable.Columns.Count; k++)
			{
				if (!grid.RootTable.Columns[k].Visible) continue;
				object value = gridRow.Cells[k].Value;
				Excel.Range cell = worksheet.Cells[row, col++];
				cell.Value2 = value;
				if (IsNumericWithDecimals(value)) cell.NumberFormat = "0.00";
			}
		}
	}
}
