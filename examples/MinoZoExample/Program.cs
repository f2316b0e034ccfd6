using System;
using System.Collections.Generic;
using System.Data.Odbc;
using System.Drawing;
using System.Windows.Forms;
using LANRIVEX;
using LANRIVEX.Database;
using LANRIVEX.MinoZo;

namespace MinoZoExample
{
	/// <summary>
	/// Does the host program's part for the framework's user management (MinoZo): connects to the
	/// example database through ODBC, logs on and shows the users and the user groups with their
	/// toolbars, exports and dialogs. Usage: MinoZoExample.exe [ODBC data source name]
	/// </summary>
	static class Program
	{
		[STAThread]
		static void Main(string[] args)
		{
			OdbcConnection con = new OdbcConnection("Dsn=" + (args.Length > 0 ? args[0] : "ixmelor_minozo") + ";");
			con.Open();
			clsModule.DatabaseConnection = new OdbcDBConnection(con) { DatabaseType = DatabaseTypes.MSSQLServer };
			clsUser user;
			try
			{
				user = clsModule.Logon(true);
			}
			catch (Exception ex)
			{
				MsgBox.Show(ex.Message);
				return;
			}
			// the host's rights, as the user-group editor shows them: each root before its children
			Right users = new Right("Gebruikers beheren", 1, null);
			Right reports = new Right("Rapporten", 3, null);
			List<Right> rights = new List<Right> { users, new Right("Wachtwoorden opnieuw instellen", 2, users), reports, new Right("Rapporten exporteren", 4, reports) };

			TabControl tabs = new TabControl { Dock = DockStyle.Fill };
			tabs.TabPages.Add("Gebruikers");
			tabs.TabPages[0].Controls.Add(new vwUser { Dock = DockStyle.Fill });
			tabs.TabPages.Add("Gebruikersgroepen");
			tabs.TabPages[1].Controls.Add(new vwUserGroup(rights) { Dock = DockStyle.Fill });
			Form form = new Form { Text = "MinoZo - " + user.UserName, Size = new Size(980, 520) };
			form.Controls.Add(tabs);
			Application.Run(form);
		}
	}
}
