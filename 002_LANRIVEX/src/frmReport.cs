/*
 * Shows a Crystal report in a maximized window. The shorter constructors fill the missing
 * arguments with defaults and pass everything on to the eleven-argument constructor. That
 * constructor stores its arguments, optionally registers an ODBC data source, loads the report
 * file, merges extra record selection formulas into the report and its subreports, and fills
 * string formula fields. It then calls SetDatabase before handing the report to the viewer. After
 * construction, callers can print, choose printer and orientation, or reach the loaded
 * ReportDocument, and closing the form closes and disposes that document.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Drawing.Printing;

namespace LANRIVEX
{
	/// <summary>
	/// Summary description for frmReport.
	/// </summary>
	public class frmReport : LANRIVEX.Components.frmLanrivexBaseForm
	{
		#region Private variables
		private CrystalDecisions.Windows.Forms.CrystalReportViewer reportViewer;
        private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ImageList imageList1;
		private CrystalDecisions.CrystalReports.Engine.ReportDocument report;
        /// <summary>
        /// These settings are static, so they are shared by all instances: each construction
        /// overwrites them, and ExportThread reads whatever the last construction stored.
        /// </summary>
        private static string reportFileName;
        private static LANRIVEX.Database.SqlDBConnection dbCon;
        private static string recordSelectionFormula;
        private static System.Collections.Hashtable FormulaFields;
        private static bool useOdbcDatabaseConnection;
        private static string dsnName;
        private static System.Collections.Hashtable recordSelectionFormulaSubReports;
        private System.Windows.Forms.OpenFileDialog openFileDialog1;
		#endregion

        /// <summary>
        /// Defaults used here: empty selection formula, no group tree, no formula fields, no ODBC,
        /// no subreport formulas and no DataTable.
        /// </summary>
        public frmReport(string reportFileName, LANRIVEX.Database.SqlDBConnection dbCon)
            : this(reportFileName, dbCon, "", false, null, false, null, null)
        {

        }

        public frmReport(string reportFileName, LANRIVEX.Database.SqlDBConnection dbCon, string recordSelectionFormula) : this(reportFileName, dbCon, recordSelectionFormula,false,null,false,null,null)
		{
		}

        public frmReport(string reportFileName, LANRIVEX.Database.SqlDBConnection dbCon, string recordSelectionFormula, bool DisplayGroupTree, Hashtable FormulaFields, bool useOdbcDatabaseConnection, string dsnName)
            : this(reportFileName, dbCon, recordSelectionFormula, DisplayGroupTree, FormulaFields, useOdbcDatabaseConnection, dsnName, null)
		{

		}
        public frmReport(string reportFileName, LANRIVEX.Database.SqlDBConnection dbCon, string recordSelectionFormula, bool DisplayGroupTree, Hashtable FormulaFields, bool useOdbcDatabaseConnection, string dsnName, Hashtable recordSelectionFormulaSubReports)
            : this(reportFileName, dbCon, recordSelectionFormula, DisplayGroupTree, FormulaFields, useOdbcDatabaseConnection, dsnName, recordSelectionFormulaSubReports, false, null)
        {

        }
        public frmReport(string reportFileName,LANRIVEX.Database.SqlDBConnection dbCon, string recordSelectionFormula, bool DisplayGroupTree, Hashtable FormulaFields, bool useOdbcDatabaseConnection, string dsnName, Hashtable recordSelectionFormulaSubReports, bool exportReport, string fileName)
            : this(reportFileName, dbCon, recordSelectionFormula, DisplayGroupTree, FormulaFields, useOdbcDatabaseConnection, dsnName, recordSelectionFormulaSubReports, exportReport, fileName, null)
        {
        }

        /// <summary>
        /// A DataTable whose TableName picks the report table that is fed from memory instead of
        /// the database; when null, every main-report table gets the logon info.
        /// </summary>
        private System.Data.DataTable dtTable = null;
        public frmReport(string reportFileName, LANRIVEX.Database.SqlDBConnection dbCon, string recordSelectionFormula, bool DisplayGroupTree, Hashtable FormulaFields, bool useOdbcDatabaseConnection, string dsnName, Hashtable recordSelectionFormulaSubReports, bool exportReport, string fileName, System.Data.DataTable dtTable)
		{
            this.dtTable = dtTable;
			frmReport.reportFileName					= reportFileName;
            frmReport.dbCon                             = dbCon;
            frmReport.recordSelectionFormula            = recordSelectionFormula;
            frmReport.FormulaFields                     = FormulaFields;
            frmReport.useOdbcDatabaseConnection         = useOdbcDatabaseConnection;
            frmReport.dsnName                           = dsnName;
            frmReport.recordSelectionFormulaSubReports  = recordSelectionFormulaSubReports;

            // The DSN is first removed with ClearODBC and then registered for the SQL Server
            // driver. Its attributes are key=value pairs, each ending in a null character, and the
            // list ends with a double null.
            if (useOdbcDatabaseConnection)
            {
                LANRIVEX.Database.OdbcDBConnection.ClearODBC(dsnName);
                if (dbCon.UseNTVerification)
                {
                    LANRIVEX.Database.OdbcDBConnection.SQLConfigDataSource(new IntPtr(0),
                        4,
                        "SQL Server",
                        "DSN=" + dsnName + "\0Server=" + dbCon.ServerName + "\0Database=" + dbCon.DatabaseName +
                        "\0Trusted_Connection=Yes\0\0");
                }
                else
                {
                    // Without NT verification the DSN names only the server and database; user
                    // name and password are applied later by SetDatabase through ConnectionInfo.
                    LANRIVEX.Database.OdbcDBConnection.SQLConfigDataSource(new IntPtr(0),
                        4,
                        "SQL Server",
                        "DSN=" + dsnName + "\0SERVER=" + dbCon.ServerName +
                        "\0DATABASE=" + dbCon.DatabaseName +
                        "\0");
                }
            }
            
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			report = new CrystalDecisions.CrystalReports.Engine.ReportDocument();
            report.Load(reportFileName, CrystalDecisions.Shared.OpenReportMethod.OpenReportByDefault);
            // A null formula leaves the report's own formula untouched. For example, a report
            // formula {A.x} > 1 and a caller formula {A.y} = 2 become "( {A.x} > 1) AND ({A.y} =
            // 2)".
            if (recordSelectionFormula != null)
            {
                if (report.RecordSelectionFormula.Trim() != "")
                {
                    if (recordSelectionFormula != null && recordSelectionFormula.Trim() != "")
                    {
                        report.RecordSelectionFormula = "( " + report.RecordSelectionFormula + ") AND (" + recordSelectionFormula + ")";
                    }
                }
                else
                {
                    // When the report has no formula of its own, the caller's string replaces it,
                    // even if that string is empty or blank.
                    report.RecordSelectionFormula = recordSelectionFormula;
                }
            }

            if(recordSelectionFormulaSubReports != null)
            {
                System.Collections.IDictionaryEnumerator enumarator = recordSelectionFormulaSubReports.GetEnumerator();
                while(enumarator.MoveNext())
                {
                    try
                    {
                        // Each key must name a subreport and each value holds its extra formula. A
                        // failed lookup or assignment shows a message box for that key, and the
                        // loop goes on with the remaining entries.
                        CrystalDecisions.CrystalReports.Engine.ReportDocument subreport = report.Subreports[enumarator.Key.ToString()];
                        if (subreport.RecordSelectionFormula.Trim() != "")
                        {
                            if (enumarator.Value.ToString().Trim() != "")
                            {
                                subreport.RecordSelectionFormula = "( " + subreport.RecordSelectionFormula + ") AND ("+ enumarator.Value.ToString().Trim() + ")";
                            }
                        }
                        else
                        {
                            subreport.RecordSelectionFormula = enumarator.Value.ToString().Trim();
                        }
                    }
                    catch(Exception ex)
                    {
                        MsgBox.Show("Fout bij instellen recordselectionformula subreport: " + enumarator.Key.ToString() + ". Fout: " + ex.Message);
                    }
                }
            }

            if (FormulaFields != null)
            {
                System.Collections.IDictionaryEnumerator enumarator = FormulaFields.GetEnumerator();
                while (enumarator.MoveNext())
                {
                    for (int i = 0; i < report.DataDefinition.FormulaFields.Count; i++)
                    {
                        // Keys are given without braces, so "Title" matches the field {Title}. The
                        // value becomes a quoted string literal with single quotes doubled: O'Neil
                        // becomes 'O''Neil'. Only main-report formula fields are searched.
                        if (report.DataDefinition.FormulaFields[i].FormulaName == "{" + enumarator.Key.ToString() + "}")
                        {
                            report.DataDefinition.FormulaFields[i].Text = "'" + enumarator.Value.ToString().Replace("'", "''") + "'";
                        }
                    }
                }
            }

			// This runs after the formulas are set and before the viewer gets the report, so the
			// viewer's Refresh uses the final connection settings.
			SetDatabase();
			reportViewer.ReportSource = report;
            reportViewer.DisplayGroupTree = DisplayGroupTree;

			reportViewer.Refresh();
            ShowInTaskbar = true;
		}
		#region SetDatabase
        public void SetDatabase()
        {
            // With no connection object the tables keep the logon stored in the report file.
            if (dbCon != null)
            {
                // A report-wide logon is applied only when NT verification and ODBC are both in
                // use.
                if (dbCon.UseNTVerification && useOdbcDatabaseConnection)
                {
                    report.SetDatabaseLogon(dbCon.UserName, dbCon.PassWord);
                }

                CrystalDecisions.Shared.ConnectionInfo crConnectionInfo = new CrystalDecisions.Shared.ConnectionInfo();
                // On the ODBC path the server comes from the DSN registered in the constructor, so
                // ServerName is left unset.
                if (!useOdbcDatabaseConnection)
                {
                    crConnectionInfo.ServerName = dbCon.ServerName;
                }
                crConnectionInfo.DatabaseName = dbCon.DatabaseName;
                crConnectionInfo.UserID = dbCon.UserName;
                crConnectionInfo.Password = dbCon.PassWord;
                crConnectionInfo.IntegratedSecurity = dbCon.UseNTVerification;
                crConnectionInfo.AllowCustomConnection = true;

                CrystalDecisions.CrystalReports.Engine.Table report_Table = null;
                for (int i = 0; i < report.Database.Tables.Count; i++)
                {
                    report_Table = report.Database.Tables[i];
                    // The name comparison ignores case, so a DataTable named "Orders" feeds a
                    // report table named "ORDERS"; any table without a match gets the shared
                    // ConnectionInfo instead.
                    if (dtTable != null && dtTable.TableName != null && report_Table.Name != null && dtTable.TableName.ToLower() == report_Table.Name.ToLower())
                    {
                        report_Table.SetDataSource(dtTable);
                    }
                    else
                    {
                        CrystalDecisions.Shared.TableLogOnInfo tableLogOnInfo = report_Table.LogOnInfo;
                        tableLogOnInfo.ConnectionInfo = crConnectionInfo;
                        try
                        {
                            // A failure here is ignored, and the table keeps the logon it had
                            // before.
                            report_Table.ApplyLogOnInfo(tableLogOnInfo);
                        }
                        catch (Exception)
                        {
                        }
                    }
                }

                // Subreport tables always receive the ConnectionInfo and never the DataTable; a
                // failure shows the message together with the table's index in that subreport.
                foreach (CrystalDecisions.CrystalReports.Engine.ReportDocument subRepDoc in report.Subreports)
                {
                    for (int i = 0; i < subRepDoc.Database.Tables.Count; i++)
                    {
                        report_Table = subRepDoc.Database.Tables[i];
                        CrystalDecisions.Shared.TableLogOnInfo tableLogOnInfo = report_Table.LogOnInfo;
                        tableLogOnInfo.ConnectionInfo = crConnectionInfo;
                        try
                        {
                            report_Table.ApplyLogOnInfo(tableLogOnInfo);
                        }
                        catch (Exception e)
                        {
                            MsgBox.Show(e.Message + " In table: " + i);
                        }
                    }
                }
            }
        }
		#endregion

        public void Print()
        {
            reportViewer.PrintReport();
        }

        #region ReportDocument
        public CrystalDecisions.CrystalReports.Engine.ReportDocument ReportDocument
        {
            get
            {
                return report;
            }
        }
        #endregion

        #region ReportPrintOptions
        /// <summary>
        /// Write-only: the Landscape flag of the default page settings sets the paper orientation,
        /// and the printer name is copied. Nothing happens when no report is loaded.
        /// </summary>
        public PrinterSettings ReportPrintOptions
        {
            set
            {
                if (report != null)
                {
                    report.PrintOptions.PaperOrientation = (value.DefaultPageSettings.Landscape ? CrystalDecisions.Shared.PaperOrientation.Landscape : CrystalDecisions.Shared.PaperOrientation.Portrait);
                    report.PrintOptions.PrinterName = value.PrinterName;
                }
            }
        }
        #endregion

		#region Dispose
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Only the designer container is disposed here; the report document is closed in
			// frmReport_FormClosed.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmReport));
			this.reportViewer = new CrystalDecisions.Windows.Forms.CrystalReportViewer();
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.SuspendLayout();
            // 
            // reportViewer
            // 
            this.reportViewer.ActiveViewIndex = -1;
            this.reportViewer.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.reportViewer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.reportViewer.Location = new System.Drawing.Point(0, 0);
            this.reportViewer.Name = "reportViewer";
            this.reportViewer.SelectionFormula = "";
            this.reportViewer.Size = new System.Drawing.Size(654, 396);
            this.reportViewer.TabIndex = 0;
            this.reportViewer.ViewTimeSelectionFormula = "";
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "WINWORD.ICO");
            // 
            // openFileDialog1
            // 
            this.openFileDialog1.FileName = "openFileDialog1";
            // 
            // frmReport
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.ClientSize = new System.Drawing.Size(654, 396);
            this.Controls.Add(this.reportViewer);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "frmReport";
            this.ShowInTaskbar = true;
            this.Text = "Afdrukken";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.frmReport_FormClosed);
            this.ResumeLayout(false);

		}
		#endregion


        private void frmReport_FormClosed(object sender, System.Windows.Forms.FormClosedEventArgs e)
        {
            //Close the report
            try
            {
                // The report is closed and disposed, then finalizers are awaited and a collection
                // is forced. Any exception during this is ignored, so closing the form always
                // completes.
                report.Close();
                report.Dispose();

                GC.WaitForPendingFinalizers();
                GC.Collect();
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Closes the form with DialogResult set to Yes, which a caller that showed the form
        /// modally receives as the result.
        /// </summary>
        private void btnExport_Click(object sender, System.EventArgs e)
        {
            this.DialogResult = System.Windows.Forms.DialogResult.Yes;
            this.Close();
            
        }

        /// <summary>
        /// Static export file name that ExportThread passes on; it starts empty.
        /// </summary>
        private static string FileName = "";
        
        /// <summary>
        /// Waits 30 seconds, then builds a new form from the static settings with the group tree
        /// off, exportReport set to true and FileName as the target. No DataTable is passed, so
        /// every table uses the logon info.
        /// </summary>
        private static void ExportThread()
        {
            System.Threading.Thread.Sleep(30000);
            new frmReport(frmReport.reportFileName, frmReport.dbCon, frmReport.recordSelectionFormula, false, frmReport.FormulaFields, frmReport.useOdbcDatabaseConnection, frmReport.dsnName, frmReport.recordSelectionFormulaSubReports, true, frmReport.FileName);
        }
	}
}
