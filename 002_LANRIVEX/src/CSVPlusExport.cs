/*
 * Writes the rows of a Janus GridEX to a text file as separator-delimited values, one line per
 * record row, using either all rows or only the selected ones. Group header rows are first
 * expanded in place into their child rows, and only rows of type Record produce output. A
 * root-table column is written only when visible: bare if its caption is listed in numericFields,
 * and in double quotes otherwise. The method returns true on success; an early stop or an error
 * shows a MsgBox and returns false.
 */
namespace LANRIVEX
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using Janus.Windows.GridEX;

    public class CSVPlusExport
    {
        /// <summary>
        /// headerPerRecord repeats the caption row before every record and suppresses the single
        /// top header. showHeader affects only that top header. appendixField is written verbatim
        /// after the last value of each record line.
        /// </summary>
        public static bool ExportToCSV(GridEX grid, string fileName, bool selectionOnly,
                                       string seperator, string[] numericFields, string appendixField,
                                       bool headerPerRecord, bool showHeader
            )
        {
            StreamWriter writer = null;

            try
            {
                FileInfo fi = new FileInfo(fileName);
                // The file is deleted and recreated before any check, so an early return below
                // leaves an empty file behind.
                fi.Delete();
                writer = fi.CreateText();

                int i = 0;
                int j = 0;

                if (selectionOnly && grid.SelectedItems.Count < 1)
                {
                    MsgBox.Show("Geen geselecteerde records gevonden.");
                    writer.Close();
                    return false;
                }

                if (grid.RowCount < 1)
                {
                    writer.Close();
                    MsgBox.Show("Geen te exporteren records gevonden.");

                    return false;
                }

                var rows = new GridEXRow[0];

                if (selectionOnly)
                {
                    rows = new GridEXRow[grid.SelectedItems.Count];

                    int teller = 0;

                    foreach (GridEXSelectedItem item in grid.SelectedItems)
                        rows[teller++] = item.GetRow();
                }
                else
                    rows = grid.GetRows();

                // A grouped grid gives its group rows; their records follow each of them.
                var expanded = new List<GridEXRow>(rows);
                // The loop bound is re-read on each pass, and children are inserted right after
                // their header, so nested group headers are reached and expanded too. For example,
                // [G1, G2], where G1 holds r1 and r2, becomes [G1, r1, r2, G2, ...].
                for (int g = 0; g < expanded.Count; g++)
                    if (expanded[g].RowType == RowType.GroupHeader)
                        expanded.InsertRange(g + 1, expanded[g].GetChildRows());
                rows = expanded.ToArray();

                //data
                string strNumeric = "";

                if (numericFields != null)
                {
                    foreach (string element in numericFields)
                    {
                        // Each name is wrapped in semicolons, so {"Amount","Qty"} gives
                        // ";amount;;qty;". A column counts as numeric when its lowercased caption
                        // occurs anywhere in this string.
                        strNumeric += ";" + element.ToLower() + ";";
                    }
                }

                //header
                if (!headerPerRecord && showHeader)
                {
                    foreach (GridEXColumn column in grid.RootTable.Columns)
                    {
                        if (!column.Visible) continue;
                        // Each visible caption is followed by the separator. With text columns A
                        // and B and separator ";", the line is "A";"B"; .
                        if (strNumeric.LastIndexOf(column.Caption.ToLower()) > -1)
                            writer.Write(column.Caption + seperator);
                        else
                            writer.Write("\"" + column.Caption + "\"" + seperator);
                    }

                    writer.WriteLine();
                }


                var progressForm = new frmExportToExcel(rows.Length);
                progressForm.Show();

                //write records
                foreach (GridEXRow row in rows)
                {
                    // i counts only written Record rows, so the progress value follows records
                    // written rather than rows visited.
                    progressForm.Value = i + 1;

                    // A failure on one row shows its stack trace, and the loop goes on with the
                    // next row.
                    try
                    {
                        if (row.RowType == RowType.Record)
                        {
                            //header per record
                            if (headerPerRecord)
                            {
                                foreach (GridEXColumn column in grid.RootTable.Columns)
                                {
                                    if (!column.Visible) continue;
                                    if (strNumeric.LastIndexOf(column.Caption.ToLower()) > -1)
                                        writer.Write(column.Caption + seperator);
                                    else
                                        writer.Write("\"" + column.Caption + "\"" + seperator);
                                }
                            }

                            // j counts the visible columns written so far. The separator goes
                            // before every value except the first, so record lines get no
                            // separator between values and the appendix.
                            j = 1;
                            for (int k = 0; k < grid.RootTable.Columns.Count; k++)
                            {
                                if (grid.RootTable.Columns[k].Visible)
                                {
                                    if (j > 1)
                                    {
                                        writer.Write(seperator);
                                    }

                                    // Numeric values are written bare, with line breaks removed
                                    // and double quotes turned into single quotes. Other values
                                    // are quoted: null gives "", strings lose line breaks and have
                                    // double quotes replaced, so Say "hi" becomes "Say 'hi'".
                                    // DateTime uses the current culture's short date, and anything
                                    // else uses ToString.
                                    if (strNumeric.LastIndexOf(row.Cells[k].Column.Caption.ToLower()) > -1)
                                        writer.Write((Convert.ToString(row.Cells[k].Value).Replace("\n", "").Replace("\r", "").Replace("\"", "'") ?? ""));
                                    else
                                        if (row.Cells[k].Value == null)
                                            writer.Write("\"\"");
                                        else
                                            if (row.Cells[k].Value.GetType() == typeof (string))
                                                writer.Write("\"" + row.Cells[k].Value.ToString().Replace("\n", "").Replace("\r", "").Replace("\"", "'") + "\"");
                                            else
                                                if (row.Cells[k].Value.GetType() == typeof (DateTime))
                                                    writer.Write("\"" + ((DateTime) row.Cells[k].Value).ToShortDateString() + "\"");
                                                else
                                                    writer.Write("\"" + row.Cells[k].Value.ToString() + "\"");
                                    j++;
                                }
                            }
                            // A null or empty appendix is skipped.
                            if (appendixField != null && appendixField != "")
                            {
                                writer.Write(appendixField);
                            }
                            writer.WriteLine("");
                            i++;
                        }
                    }
                    catch (Exception ex)
                    {
                        MsgBox.Show(ex.StackTrace);
                    }
                }

                progressForm.Close();
                writer.Close();
            }
            catch (Exception ex)
            {
                // writer is still null only when the failure came before CreateText returned.
                if (writer != null)
                    writer.Close();

                MsgBox.Show("Er is een fout opgetreden bij het exporteren naar .CSV: " + ex.Message);
                return false;
            }

            return true;
        }
    }
}
