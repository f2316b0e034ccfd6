// Stand-in for the CrystalDecisions report engine and viewer. A plain stand-in: a report is the
// file name, its selection formula and any DataTable handed to its tables; the viewer shows these
// and prints them as text. No report file is read and no database is queried.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Printing;
using System.Text;
using System.Windows.Forms;

namespace CrystalDecisions.Shared
{
    public enum OpenReportMethod { OpenReportByDefault }
    public enum PaperOrientation { Portrait, Landscape }

    public class ConnectionInfo
    {
        public string ServerName { get; set; }
        public string DatabaseName { get; set; }
        public string UserID { get; set; }
        public string Password { get; set; }
        public bool IntegratedSecurity { get; set; }
        public bool AllowCustomConnection { get; set; }
    }

    public class TableLogOnInfo
    {
        private ConnectionInfo connectionInfo = new ConnectionInfo();
        public ConnectionInfo ConnectionInfo { get { return connectionInfo; } set { connectionInfo = value; } }
    }
}

namespace CrystalDecisions.CrystalReports.Engine
{
    using CrystalDecisions.Shared;

    public class FormulaFieldDefinition
    {
        public string FormulaName { get; set; }
        public string Text { get; set; }
    }

    public class FormulaFieldDefinitions
    {
        internal readonly List<FormulaFieldDefinition> Items = new List<FormulaFieldDefinition>();
        public int Count { get { return Items.Count; } }
        public FormulaFieldDefinition this[int index] { get { return Items[index]; } }
    }

    public class DataDefinition
    {
        private readonly FormulaFieldDefinitions formulaFields = new FormulaFieldDefinitions();
        public FormulaFieldDefinitions FormulaFields { get { return formulaFields; } }
    }

    public class Table
    {
        private readonly TableLogOnInfo logOnInfo = new TableLogOnInfo();
        public string Name { get; set; }
        public DataTable Data { get; private set; }
        public TableLogOnInfo LogOnInfo { get { return logOnInfo; } }
        public void SetDataSource(DataTable table) { Data = table; }
        public void ApplyLogOnInfo(TableLogOnInfo info) { logOnInfo.ConnectionInfo = info.ConnectionInfo; }
    }

    public class Tables
    {
        internal readonly List<Table> Items = new List<Table>();
        public int Count { get { return Items.Count; } }
        public Table this[int index] { get { return Items[index]; } }
    }

    public class Database
    {
        private readonly Tables tables = new Tables();
        public Tables Tables { get { return tables; } }
    }

    public class Subreports : IEnumerable
    {
        internal readonly List<ReportDocument> Items = new List<ReportDocument>();

        public ReportDocument this[string name]
        {
            get
            {
                foreach (ReportDocument r in Items)
                    if (r.Name == name) return r;
                throw new ArgumentException("Subreport not found: " + name);
            }
        }

        public IEnumerator GetEnumerator() { return Items.GetEnumerator(); }
    }

    public class PrintOptions
    {
        public PaperOrientation PaperOrientation { get; set; }
        public string PrinterName { get; set; }
    }

    public class ReportDocument : IDisposable
    {
        private string recordSelectionFormula = "";
        private readonly Subreports subreports = new Subreports();
        private readonly DataDefinition dataDefinition = new DataDefinition();
        private readonly Database database = new Database();
        private readonly PrintOptions printOptions = new PrintOptions();

        public string Name { get; private set; }
        public string FileName { get; private set; }
        public string RecordSelectionFormula { get { return recordSelectionFormula; } set { recordSelectionFormula = value ?? ""; } }
        public Subreports Subreports { get { return subreports; } }
        public DataDefinition DataDefinition { get { return dataDefinition; } }
        public Database Database { get { return database; } }
        public PrintOptions PrintOptions { get { return printOptions; } }
        public string LogonUser { get; private set; }

        /// <summary>
        /// This only records the file name and takes Name from it, without opening the file, unlike
        /// CrystalDecisions, which loads the report definition from the file.
        /// </summary>
        public void Load(string fileName, OpenReportMethod method)
        {
            FileName = fileName;
            Name = System.IO.Path.GetFileNameWithoutExtension(fileName);
        }

        /// <summary>
        /// The password is dropped and only the user name is kept, whereas the real method applies
        /// both credentials to the report's tables.
        /// </summary>
        public void SetDatabaseLogon(string user, string password) { LogonUser = user; }

        /// <summary>The report as text: name, selection formula and the rows of its data tables.</summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(Name);
            if (RecordSelectionFormula != "") sb.AppendLine(RecordSelectionFormula);
            foreach (Table t in database.Tables.Items)
            {
                if (t.Data == null) continue;
                foreach (DataRow row in t.Data.Rows)
                    sb.AppendLine(string.Join("\t", Array.ConvertAll(row.ItemArray, Convert.ToString)));
            }
            return sb.ToString();
        }

        public void Close() { }
        /// <summary>
        /// Dispose and Close release nothing here, while the real ReportDocument frees the loaded
        /// report.
        /// </summary>
        public void Dispose() { }
    }
}

namespace CrystalDecisions.Windows.Forms
{
    using CrystalDecisions.CrystalReports.Engine;

    public class CrystalReportViewer : UserControl
    {
        private readonly TextBox view = new TextBox { Multiline = true, ReadOnly = true, Dock = DockStyle.Fill, ScrollBars = ScrollBars.Both };

        public CrystalReportViewer() { Controls.Add(view); }

        public int ActiveViewIndex { get; set; }
        public string SelectionFormula { get; set; }
        public string ViewTimeSelectionFormula { get; set; }
        public object ReportSource { get; set; }
        public bool DisplayGroupTree { get; set; }

        public override void Refresh()
        {
            view.Text = ReportSource == null ? "" : ReportSource.ToString();
            base.Refresh();
        }

        /// <summary>
        /// This prints the viewer's plain text through a PrintDocument on the default printer, not
        /// the rendered report pages.
        /// </summary>
        public void PrintReport()
        {
            Refresh();
            PrintDocument doc = new PrintDocument();
            doc.PrintPage += delegate (object s, PrintPageEventArgs e)
            {
                e.Graphics.DrawString(view.Text, view.Font, Brushes.Black, e.MarginBounds);
            };
            doc.Print();
        }
    }
}
