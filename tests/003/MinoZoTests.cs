/*
 * Runs the MinoZo user administration against a real MariaDB database. Each test gets a newly
 * created database whose tables come from the MinoZo.sql script, plus one administrator user, and
 * the static clsModule.DatabaseConnection is pointed at the same open ODBC connection the helpers
 * use. The tests log on through the login form, save and reload a user group with one right and
 * one member, and delete a user from the user view, while Dialogs answers and records the message
 * boxes.
 */
using System;
using System.Collections.Generic;
using System.Data.Odbc;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using LANRIVEX;
using LANRIVEX.Components;
using LANRIVEX.Database;
using LANRIVEX.MinoZo;
using Tests.Lanrivex;
using Xunit;

namespace Tests.Licensing
{
    /// <summary>
    /// MinoZo on a fresh MariaDB database through ODBC, its tables made from 003's SQL file.
    /// </summary>
    public class MinoZoTests : IDisposable
    {
        const string Server = "Driver=/usr/lib/x86_64-linux-gnu/odbc/libmaodbc.so;Server=localhost;User=ixmelor;Password=ixmelor;";
        private readonly OdbcConnection con;

        public MinoZoTests()
        {
            EntryAssembly.Ensure();
            using (var admin = new OdbcConnection(Server))
            {
                admin.Open();
                new OdbcCommand("DROP DATABASE IF EXISTS ixmelor_test_minozo", admin).ExecuteNonQuery();
                new OdbcCommand("CREATE DATABASE ixmelor_test_minozo", admin).ExecuteNonQuery();
            }
            // The MSSQL sql_mode switches MariaDB to its SQL Server compatibility mode, matching
            // the SQL Server dialect the framework is set to below.
            con = new OdbcConnection(Server + "Database=ixmelor_test_minozo;InitStmt=SET sql_mode=MSSQL;");
            con.Open();
            // The script is split on every semicolon and blank pieces are skipped, so no statement
            // in it may contain a semicolon of its own, not even inside a string.
            foreach (string statement in File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "sql", "MinoZo.sql")).Split(';'))
                if (statement.Trim().Length > 0) new OdbcCommand(statement, con).ExecuteNonQuery();
            clsModule.DatabaseConnection = new OdbcDBConnection(con) { DatabaseType = DatabaseTypes.MSSQLServer };
            AddUser("administrator", "geheim");
        }

        public void Dispose()
        {
            con.Dispose();
        }

        private long AddUser(string name, string password)
        {
            // Passwords are stored as the upper-case hex SHA-1 of their UTF-8 bytes, with
            // BitConverter's dashes removed; logging on as the users added here works only if the
            // framework hashes the same way.
            string hash = BitConverter.ToString(SHA1.Create().ComputeHash(Encoding.UTF8.GetBytes(password))).Replace("-", "");
            Query("INSERT INTO tblUsers (userName, userPw) VALUES (?, ?)", name, hash);
            return Convert.ToInt64(Query("SELECT userID FROM tblUsers WHERE userName = ?", name));
        }

        private object Query(string sql, params object[] values)
        {
            var cmd = new OdbcCommand(sql, con);
            // ODBC parameters are positional, so each ? takes the next value added, and the name
            // "p" plays no part.
            foreach (object value in values) cmd.Parameters.AddWithValue("p", value);
            // ExecuteScalar gives the first column of the first row, or null when there is no row;
            // for an INSERT the result is not used.
            return cmd.ExecuteScalar();
        }

        /// <summary>
        /// Empties the name and password stored under the current user's root key, so that Logon
        /// has to show its dialog; the log-on test calls this both before and after it runs.
        /// </summary>
        private static void ClearStoredLogon()
        {
            WindowsRegister.SetRegistryValue(enHKeys.HKEY_CURRENT_USER, "", "Username", "");
            WindowsRegister.SetRegistryValue(enHKeys.HKEY_CURRENT_USER, "", "UserPassword", "");
        }

        [Fact]
        public void LogOnRefusesAWrongPasswordAndAcceptsTheRightOneAndRemembersIt()
        {
            ClearStoredLogon();
            int attempts = 0;
            try
            {
                using (var dialogs = new Dialogs())
                {
                    // OnForm is called for each form shown. Its handler fills the login form only
                    // while the number of attempts equals the number of messages so far: attempt
                    // one, with no message yet, uses a wrong password; after its error message,
                    // attempt two uses the right one.
                    dialogs.OnForm = form =>
                    {
                        if (!(form is frmLogin) || attempts != dialogs.Messages.Count) return;
                        form.Controls.Find("tbUserName", true)[0].Text = "administrator";
                        form.Controls.Find("tbPassword", true)[0].Text = attempts++ == 0 ? "fout" : "geheim";
                        Dialogs.Click(form, "btnOK");
                    };
                    clsUser user = clsModule.Logon(true);
                    Assert.Equal("administrator", user.UserName);
                    Assert.Equal(new[] { "Onbekende gebruikersnaam of onjuist wachtwoord." }, dialogs.Messages);
                    // auto-logon: the next log-on reads the stored name and password, no dialog
                    Assert.Equal(user.UserID, clsModule.Logon(true).UserID);
                    // The count is still 2, so the second log-on never filled a login form.
                    Assert.Equal(2, attempts);
                }
            }
            finally
            {
                ClearStoredLogon();
            }
        }

        [Fact]
        public void UserGroupIsSavedWithMembersAndRightsAndReadBack()
        {
            long jan = AddUser("jan", "jan1");
            // The rights tree has right 1 with child right 2, and a separate top-level right 3;
            // Nodes[0].Nodes[0] below is right 2.
            Right users = new Right("Gebruikers", 1, null);
            var rights = new List<Right> { users, new Right("Gebruikers wijzigen", 2, users), new Right("Rapporten", 3, null) };
            using (var dialogs = new Dialogs())
            using (var form = new frmUserGroup(rights))
            {
                form.Show();
                form.Controls.Find("tbGroupName", true)[0].Text = "Beheer";
                ((TreeView)form.Controls.Find("treeViewRights", true)[0]).Nodes[0].Nodes[0].Checked = true;
                ((TabControl)form.Controls.Find("tabControl", true)[0]).SelectedIndex = 1;
                var avail = (LANRIVEXGrid)form.Controls.Find("availGrid", true)[0];
                // The first column of the available-users grid holds the user id; the new user's
                // row is made current and selected so that btnAdd takes it.
                DataGridViewRow row = avail.Rows.Cast<DataGridViewRow>().First(r => Convert.ToInt64(r.Cells[0].Value) == jan);
                avail.CurrentCell = row.Cells[1];
                row.Selected = true;
                // adding a member saves the new group first, then OK saves it again
                ((Button)form.Controls.Find("btnAdd", true)[0]).PerformClick();
                ((Button)form.Controls.Find("btnOK", true)[0]).PerformClick();
                Assert.Equal(DialogResult.OK, form.DialogResult);
                Assert.Empty(dialogs.Messages);
            }
            long groupId = Convert.ToInt64(Query("SELECT ID FROM tblUserGroups WHERE groupName = ?", "Beheer"));
            clsUser member = new clsUser("jan", "jan1");
            Assert.True(member.IsMemberOfGroup(groupId));
            // Only the ticked child right is granted: right 2 is held and its parent, right 1, is
            // not, so ticking a child does not grant its parent.
            Assert.True(member.CheckUserRight(2));
            Assert.False(member.CheckUserRight(1));
            using (var form = new frmUserGroup(groupId, rights))
            {
                var tree = (TreeView)form.Controls.Find("treeViewRights", true)[0];
                // Reopening the group by id restores the ticks exactly as they were saved and
                // lists the one member in selectedGrid.
                Assert.Equal(new[] { false, true, false }, new[] { tree.Nodes[0].Checked, tree.Nodes[0].Nodes[0].Checked, tree.Nodes[1].Checked });
                Assert.Equal(1, ((LANRIVEXGrid)form.Controls.Find("selectedGrid", true)[0]).RowCount);
            }
        }

        [Fact]
        public void DeletedUserIsInactiveAndNoLongerListed()
        {
            long piet = AddUser("piet", "piet1");
            using (var dialogs = new Dialogs { Answer = DialogResult.Yes })
            using (var form = new Form())
            {
                var view = new vwUser { Dock = DockStyle.Fill };
                form.Controls.Add(view);
                form.Show();
                // Two users are listed: the administrator from the constructor and the user just
                // added.
                Assert.Equal(2, view.mainGrid.RowCount);
                view.mainGrid.CurrentCell = view.mainGrid.Rows.Cast<DataGridViewRow>().First(r => r.Cells["Username"].Value.ToString() == "piet").Cells["Username"];
                ToolBarButton delete = view.toolbar.Buttons.Cast<ToolBarButton>().First(b => (string)b.Tag == "delete");
                // The toolbar handler is private, so it is called by reflection with the delete
                // button, the same call a click on that button makes.
                typeof(vwUser).GetMethod("toolbar_ButtonClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(view, new object[] { view.toolbar, new ToolBarButtonClickEventArgs(delete) });
                Assert.Equal(new[] { "Weet u zeker dat u deze gebruiker wilt verwijderen?" }, dialogs.Messages);
                Assert.Equal(1, view.mainGrid.RowCount);
                Assert.Equal("administrator", view.mainGrid.GetValue("Username"));
            }
            // The user's row stays in tblUsers with inactive set to 1, while the view above lists
            // only the administrator.
            Assert.Equal(1, Convert.ToInt32(Query("SELECT inactive FROM tblUsers WHERE userID = ?", piet)));
        }
    }
}
