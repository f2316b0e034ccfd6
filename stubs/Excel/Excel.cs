// Stand-in for the Excel program (Microsoft.Office.Interop.Excel): a workbook of worksheets whose
// cells live in memory and are saved as an Excel 2003 XML workbook (XML Spreadsheet 2003).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Security;
using System.Text;

namespace Microsoft.Office.Interop.Excel
{
    public delegate void AppEvents_WindowDeactivateEventHandler(Workbook Wb, Window Wn);

    public class Window { }

    public class Application
    {
        private readonly Workbooks workbooks = new Workbooks();
        public Workbooks Workbooks { get { return workbooks; } }
        public bool Visible { get; set; }
        /// <summary>
        /// The event is never raised in this stub, unlike Excel, which raises it when a workbook
        /// window is deactivated.
        /// </summary>
        public event AppEvents_WindowDeactivateEventHandler WindowDeactivate;
        public void Quit() { workbooks.Close(); }
    }

    public class Workbooks
    {
        private readonly List<Workbook> items = new List<Workbook>();

        /// <summary>
        /// The template argument is ignored and every new workbook gets a single sheet named
        /// Sheet1, while Excel builds the workbook from a template when one is given.
        /// </summary>
        public Workbook Add(object template = null)
        {
            Workbook wb = new Workbook();
            items.Add(wb);
            return wb;
        }

        public void Close() { items.Clear(); }
    }

    public class Sheets
    {
        internal readonly List<Worksheet> Items = new List<Worksheet>();
        /// <summary>1-based, as in Excel.</summary>
        public object this[object index] { get { return Items[Convert.ToInt32(index) - 1]; } }
        public int Count { get { return Items.Count; } }
    }

    public class Workbook
    {
        private readonly Sheets worksheets = new Sheets();

        public Workbook() { worksheets.Items.Add(new Worksheet { Name = "Sheet1" }); }

        public Sheets Worksheets { get { return worksheets; } }
        public object ActiveSheet { get { return worksheets.Items[0]; } }

        public void Close() { }

        /// <summary>Writes the workbook as an XML Spreadsheet 2003 file.</summary>
        public void SaveAs(string Filename)
        {
            // Only a file name is taken and the output is always XML Spreadsheet 2003 text
            // whatever the extension, whereas Excel's SaveAs also accepts a FileFormat and other
            // arguments.
            List<string> styles = new List<string>();
            StringBuilder body = new StringBuilder();
            foreach (Worksheet ws in worksheets.Items)
            {
                body.Append("<Worksheet ss:Name=\"").Append(SecurityElement.Escape(ws.Name)).Append("\"><Table>\n");
                foreach (KeyValuePair<int, SortedDictionary<int, Range>> row in ws.Rows)
                {
                    body.Append("<Row ss:Index=\"").Append(row.Key).Append("\">");
                    foreach (KeyValuePair<int, Range> cell in row.Value)
                    {
                        Range r = cell.Value;
                        object v = r.Value2;
                        string format = r.NumberFormat == null ? null : r.NumberFormat.ToString();
                        if (v is DateTime && format == null) format = "Short Date";
                        string style = (r.Font.Bold ? "1" : "0") + "|" + format;
                        if (!styles.Contains(style)) styles.Add(style);
                        body.Append("<Cell ss:Index=\"").Append(cell.Key).Append("\" ss:StyleID=\"s").Append(styles.IndexOf(style)).Append("\">");
                        if (v != null)
                        {
                            string type, text;
                            if (v is bool) { type = "Boolean"; text = (bool)v ? "1" : "0"; }
                            else if (v is DateTime) { type = "DateTime"; text = ((DateTime)v).ToString("yyyy-MM-ddTHH:mm:ss.fff", CultureInfo.InvariantCulture); }
                            else if (v is string) { type = "String"; text = (string)v; }
                            else if (v is IConvertible && v.GetType().IsPrimitive || v is decimal) { type = "Number"; text = Convert.ToString(v, CultureInfo.InvariantCulture); }
                            else { type = "String"; text = v.ToString(); }
                            body.Append("<Data ss:Type=\"").Append(type).Append("\">").Append(SecurityElement.Escape(text)).Append("</Data>");
                        }
                        body.Append("</Cell>");
                    }
                    body.Append("</Row>\n");
                }
                body.Append("</Table></Worksheet>\n");
            }
            StringBuilder sb = new StringBuilder();
            sb.Append("<?xml version=\"1.0\"?>\n<?mso-application progid=\"Excel.Sheet\"?>\n");
            sb.Append("<Workbook xmlns=\"urn:schemas-microsoft-com:office:spreadsheet\" xmlns:ss=\"urn:schemas-microsoft-com:office:spreadsheet\">\n<Styles>\n");
            for (int i = 0; i < styles.Count; i++)
            {
                string[] parts = styles[i].Split(new[] { '|' }, 2);
                sb.Append("<Style ss:ID=\"s").Append(i).Append("\">");
                if (parts[0] == "1") sb.Append("<Font ss:Bold=\"1\"/>");
                if (parts[1] != "") sb.Append("<NumberFormat ss:Format=\"").Append(SecurityElement.Escape(parts[1])).Append("\"/>");
                sb.Append("</Style>\n");
            }
            sb.Append("</Styles>\n").Append(body).Append("</Workbook>\n");
            File.WriteAllText(Filename, sb.ToString(), new UTF8Encoding(false));
        }
    }

    public class Worksheet
    {
        internal readonly SortedDictionary<int, SortedDictionary<int, Range>> Rows = new SortedDictionary<int, SortedDictionary<int, Range>>();

        public string Name { get; set; }
        public Cells Cells { get { return new Cells(this); } }
    }

    /// <summary>The cells of a worksheet, addressed 1-based by row and column.</summary>
    public class Cells
    {
        private readonly Worksheet sheet;
        internal Cells(Worksheet sheet) { this.sheet = sheet; }

        public Range this[object row, object column]
        {
            get
            {
                int r = Convert.ToInt32(row), c = Convert.ToInt32(column);
                SortedDictionary<int, Range> cells;
                if (!sheet.Rows.TryGetValue(r, out cells)) sheet.Rows[r] = cells = new SortedDictionary<int, Range>();
                Range range;
                if (!cells.TryGetValue(c, out range)) cells[c] = range = new Range();
                return range;
            }
        }
    }

    public class Font
    {
        public bool Bold { get; set; }
    }

    public class Range
    {
        private readonly Font font = new Font();
        public object Value2 { get; set; }
        public object NumberFormat { get; set; }
        public Font Font { get { return font; } }
    }
}
