/*
 * Writes tabular data to a semicolon-separated text file, either from a DataTable or from a Janus
 * GridEX grid, where the grid export can be limited to the selected rows. Both overloads replace
 * any existing file, write one header line of column captions, then write one line per record with
 * every value wrapped in double quotes. A frmExportToExcel progress form stays open while the rows
 * are written. Problems are reported to the user through MsgBox rather than thrown. A return value
 * of true means the whole loop finished. A row that throws is reported and skipped, and the export
 * goes on with the next row.
 */
using System;
using System.Data;
using Janus.Windows.GridEX;
using System.IO;
using System.Windows.Forms;

namespace LANRIVEX
{
    public class CSVExport
    {
        #region CSV

        // Export to CSV
        public static bool ExportToCSV(DataTable dtData, string fileName)
        {
            StreamWriter swOut = null;

            try
            {
                FileInfo fileInf = new FileInfo(fileName);
                // FileInfo.Delete does not throw when the file is missing, so an existing file is
                // always replaced. Because this runs before the empty check, a table with no rows
                // still leaves an empty file behind.
                fileInf.Delete();
                swOut = fileInf.CreateText();

                // i counts the rows written so far and drives the progress value.
                int i = 0;
                int j = 0;

                // An empty table gives false after the user has been told, and no header line is
                // written.
                if (dtData.Rows.Count < 1)
                {
                    swOut.Close();
                    MsgBox.Show("Geen te exporteren records gevonden.");
                    return false;
                }

                for (int k = 0; k < dtData.Columns.Count; k++)
                {
                    // Every caption is followed by a separator, so each line ends with a trailing
                    // ';'. For example, columns Name and City give "Name;City;". Captions are
                    // written as they are, without quotes.
                    swOut.Write(dtData.Columns[k].Caption + ";");
                }
                swOut.WriteLine("");

                // The progress form's maximum is the row count. Its Value is set to i + 1 before
                // each row, so it moves from 1 to Rows.Count.
                frmExportToExcel f = new frmExportToExcel(dtData.Rows.Count);
                f.Show();

                foreach (DataRow row in dtData.Rows)
                {
                    // i only increases after a row succeeds, so after a failed row the same
                    // progress value is shown again.
                    f.Value = i + 1;
                    try
                    {

                        j = 1;

                        for (int k = 0; k < dtData.Columns.Count; k++)
                        {
                            // DBNull is not null, so it goes to the last branch. DBNull.ToString()
                            // is empty, so it also comes out as "";.
                            if (row[k] == null)
                            {
                                swOut.Write("\"\";");
                            }
                            else if (row[k].GetType() == typeof(string))
                            {
                                // Line breaks are removed and double quotes become single quotes,
                                // so a quoted field never contains a quote or spans lines. For
                                // example, He said "hi"<CR><LF> becomes "He said 'hi'";. A
                                // semicolon inside the text stays within the quotes.
                                swOut.Write("\"" + row[k].ToString().Replace("\n", "").Replace("\r", "").Replace("\"", "'") + "\";");
                            }
                            else if (row[k].GetType() == typeof(DateTime))
                            {
                                // ToShortDateString uses the current culture and drops the time
                                // part.
                                swOut.Write("\"" + ((DateTime)row[k]).ToShortDateString() + "\";");
                            }
                            else
                            {
                                // Numbers and other values use their culture-dependent ToString,
                                // so the decimal separator follows the machine's settings.
                                swOut.Write("\"" + row[k].ToString() + "\";");
                            }

                            j++;
                        }

                        swOut.WriteLine("");
                        i++;
                    }
                    catch (Exception ex)
                    {
                        // The stack trace is shown and the loop continues with the next row
                        // instead of stopping the export.
                        MsgBox.Show(ex.StackTrace);
                    }
                }

                f.Close();
                swOut.Close();
            }
            catch (Exception e)
            {
                // The writer is closed here as well, so the file is released even when an error
                // occurs partway through.
                if (swOut != null) swOut.Close();
                MsgBox.Show("Er is een fout opgetreden bij het exporteren naar .CSV: " + e.Message);
                return false;
            }

            return true;
        }

        // Export to CSV
        public static bool ExportToCSV(GridEX grid, string fileName, bool selectionOnly)
        {
            StreamWriter swOut = null;

            try
            {
                FileInfo fileInf = new FileInfo(fileName);
                fileInf.Delete();
                swOut = fileInf.CreateText();

                int i = 0;
                int j = 0;

                // The selection check comes before the row-count check, so with selectionOnly and
                // nothing selected the user gets the "no selected records" message.
                if (selectionOnly && grid.SelectedItems.Count < 1)
                {
                    MsgBox.Show("Geen geselecteerde records gevonden.");
                    swOut.Close();
                    return false;
                }
                if (grid.RowCount < 1)
                {
                    swOut.Close();
                    MsgBox.Show("Geen te exporteren records gevonden.");
                    return false;
                }

                // Only visible columns are written. The value loops below apply the same Visible
                // test, so header and data columns stay aligned.
                for (int k = 0; k < grid.RootTable.Columns.Count; k++)
                {
                    if (grid.RootTable.Columns[k].Visible)
                    {
                        swOut.Write(grid.RootTable.Columns[k].Caption + ";");
                    }
                }
                swOut.WriteLine("");

                GridEXRow[] gridRows = null;
                if (selectionOnly)
                {
                    // The selected items are copied into an array of their rows, so both modes
                    // loop over the same GridEXRow[] type.
                    gridRows = new GridEXRow[grid.SelectedItems.Count];
                    int index = 0;
                    foreach (GridEXSelectedItem i2 in grid.SelectedItems)
                    {
                        gridRows[index++] = i2.GetRow();
                    }
                }
                else gridRows = grid.GetRows();

                // The maximum is the number of top-level rows, and group headers count as one
                // entry each.
                frmExportToExcel f = new frmExportToExcel(gridRows.Length);
                f.Show();

                foreach (GridEXRow row in gridRows)
                {
                    f.Value = i + 1;
                    try
                    {
                        // Records are written directly and group headers are expanded into their
                        // child records. Other row types produce no output.
                        if (row.RowType == RowType.Record)
                        {

                            j = 1;

                            for (int k = 0; k < grid.RootTable.Columns.Count; k++)
                            {
                                if (grid.RootTable.Columns[k].Visible)
                                {
                                    // Cells[k] is read with the same index k as
                                    // RootTable.Columns[k], which relies on the cell order
                                    // matching the root table's column order.
                                    if (row.Cells[k].Value == null)
                                    {
                                        swOut.Write("\"\";");
                                    }
                                    else if (row.Cells[k].Value.GetType() == typeof(string))
                                    {
                                        swOut.Write("\"" + row.Cells[k].Value.ToString().Replace("\n", "").Replace("\r", "").Replace("\"", "'") + "\";");
                                    }
                                    else if (row.Cells[k].Value.GetType() == typeof(DateTime))
                                    {
                                        swOut.Write("\"" + ((DateTime)row.Cells[k].Value).ToShortDateString() + "\";");
                                    }
                                    else
                                    {
                                        swOut.Write("\"" + row.Cells[k].Value.ToString() + "\";");
                                    }
                                    j++;
                                }

                            }
                            swOut.WriteLine("");
                            i++;

                        }
                        else if (row.RowType == RowType.GroupHeader)
                        {
                            // Only direct child records are written. A child that is itself a
                            // group header is passed over, so nested groups below the first level
                            // are not exported.
                            foreach (GridEXRow childrow in row.GetChildRows())
                            {
                                if (childrow.RowType == RowType.Record)
                                {

                                    j = 1;

                                    for (int k = 0; k < grid.RootTable.Columns.Count; k++)
                                    {
                                        if (grid.RootTable.Columns[k].Visible)
                                        {
                                            if (childrow.Cells[k].Value == null)
                                            {
                                                swOut.Write("\"\";");
                                            }
                                            else if (childrow.Cells[k].Value.GetType() == typeof(string))
                                            {
                                                swOut.Write("\"" + childrow.Cells[k].Value.ToString().Replace("\n", "").Replace("\r", "").Replace("\"", "'") + "\";");
                                            }
                                            else if (childrow.Cells[k].Value.GetType() == typeof(DateTime))
                                            {
                                                swOut.Write("\"" + ((DateTime)childrow.Cells[k].Value).ToShortDateString() + "\";");
                                            }
                                            else
                                            {
                                                swOut.Write("\"" + childrow.Cells[k].Value.ToString() + "\";");
                                            }
                                            j++;
                                        }

                                    }
                                    swOut.WriteLine("");
                                    i++;

                                }

                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        MsgBox.Show(ex.StackTrace);
                    }
                   
                }

                f.Close();
                swOut.Close();

            }
            catch (Exception e)
            {
                // Any failure outside the per-row catch, such as being unable to delete or create
                // the file, ends up here and gives false.
                if (swOut != null) swOut.Close();
                MsgBox.Show("Er is een fout opgetreden bij het exporteren naar .CSV: " + e.Message);
                return false;
            }

            return true;
        }
        #endregion
    }

}
