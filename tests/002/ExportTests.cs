/*
 * Exports the three-row test table, and a grid filled from it, to CSV, to CSV with options and to
 * an XML workbook in a temporary file, then reads the file back and checks its exact text. The
 * constructor sets the invariant culture so decimals are written with a dot. Dispose deletes the
 * file; xUnit builds a new instance for every test, so each test gets its own file.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using LANRIVEX;
using Xunit;

namespace Tests.Lanrivex
{
    public class ExportTests : IDisposable
    {
        /// <summary>
        /// Path.GetTempFileName already creates an empty file, so every export here overwrites an
        /// existing file rather than creating one.
        /// </summary>
        private readonly string file = Path.GetTempFileName();

        public ExportTests()
        {
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
        }

        public void Dispose() { File.Delete(file); }

        [Fact]
        public void CsvOfDataTableHasCaptionsAndQuotedValues()
        {
            // Exporting a DataTable writes every column, ID included, and ends each line with the
            // separator. The first name's embedded double quotes come out as single quotes inside
            // the quoted value. Four lines means one caption line plus three rows.
            Assert.True(CSVExport.ExportToCSV(TableConnection.People(), file));
            var lines = File.ReadAllLines(file);
            Assert.Equal("ID;Name;Amount;", lines[0]);
            Assert.Equal("\"1\";\"Ann 'A'\";\"1.5\";", lines[1]);
            Assert.Equal(4, lines.Length);
        }

        [Fact]
        public void CsvOfGridWritesVisibleColumnsOfAllOrSelectedRows()
        {
            Form form;
            var grid = TableConnection.ShowGrid(out form);
            using (form)
            {
                // The grid from ShowGrid hides ID, so only Name and Amount are written; false
                // exports every row.
                Assert.True(CSVExport.ExportToCSV(grid, file, false));
                Assert.Equal(new[] { "Name;Amount;", "\"Ann 'A'\";\"1.5\";", "\"Bob\";\"2.25\";", "\"Cees\";\"3\";" }, File.ReadAllLines(file));

                // Rows are selected in the order 2 then 0, yet the file lists row 0 first, so a
                // selection export follows grid order, not the order of selection.
                grid.ClearSelection();
                grid.Rows[2].Selected = true;
                grid.Rows[0].Selected = true;
                Assert.True(CSVExport.ExportToCSV(grid, file, true));
                Assert.Equal(new[] { "Name;Amount;", "\"Ann 'A'\";\"1.5\";", "\"Cees\";\"3\";" }, File.ReadAllLines(file));
            }
        }

        [Fact]
        public void CsvPlusWritesSeparatorNumericFieldsAndAppendix()
        {
            Form form;
            var grid = TableConnection.ShowGrid(out form);
            using (form)
            {
                // As the assertions show, Amount is named as numeric in lower case and still
                // matches, so matching ignores case; its caption and values are then written
                // unquoted. The "#" takes the place of the separator at the end of a data line,
                // while the caption line keeps its trailing comma.
                Assert.True(CSVPlusExport.ExportToCSV(grid, file, false, ",", new[] { "amount" }, "#", false, true));
                var lines = File.ReadAllLines(file);
                Assert.Equal("\"Name\",Amount,", lines[0]);
                Assert.Equal("\"Bob\",2.25#", lines[2]);

                // With no numeric columns every field is quoted, and the third line holds the
                // captions followed by the last row's values, with no separator at the end.
                Assert.True(CSVPlusExport.ExportToCSV(grid, file, false, ";", null, null, true, true));
                Assert.Equal("\"Name\";\"Amount\";\"Cees\";\"3\"", File.ReadAllLines(file)[2]);
            }
        }

        [Fact]
        public void ExcelWorkbookHoldsBoldCaptionsAndVisibleValues()
        {
            Form form;
            var grid = TableConnection.ShowGrid(out form);
            using (form)
            {
                Assert.True(ExcelExport.ExportCompleteToExcel(grid, false, file));
            }
            // The workbook is SpreadsheetML, so elements and attributes are looked up in its
            // namespace.
            XNamespace ss = "urn:schemas-microsoft-com:office:spreadsheet";
            var doc = XDocument.Load(file);
            var rows = doc.Descendants(ss + "Row").ToList();
            // Four Row elements: one caption row and three data rows, with ID again left out.
            Assert.Equal(4, rows.Count);
            var header = rows[0].Elements(ss + "Cell").ToList();
            Assert.Equal(new[] { "Name", "Amount" }, header.Select(c => c.Value));
            // The bold style is found as the only Style that has a Font element; every caption
            // cell must refer to it.
            var boldStyle = doc.Descendants(ss + "Style").Single(s => s.Element(ss + "Font") != null).Attribute(ss + "ID").Value;
            Assert.All(header, c => Assert.Equal(boldStyle, c.Attribute(ss + "StyleID").Value));
            // The second data row's Amount is typed Number with the format 0.00, so the cell keeps
            // 2.25 and only its display is fixed at two decimals.
            var amount = rows[2].Elements(ss + "Cell").Last();
            Assert.Equal("2.25", amount.Value);
            Assert.Equal("Number", amount.Element(ss + "Data").Attribute(ss + "Type").Value);
            var numberStyle = doc.Descendants(ss + "Style").Single(s => s.Attribute(ss + "ID").Value == amount.Attribute(ss + "StyleID").Value);
            Assert.Equal("0.00", numberStyle.Element(ss + "NumberFormat").Attribute(ss + "Format").Value);
        }
    }
}
