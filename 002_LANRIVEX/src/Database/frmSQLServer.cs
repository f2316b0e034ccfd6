/*
 * A dialog that collects SQL Server connection settings, tests them and hands them back through
 * read-only properties. When a connection name is given, the constructor prefills the controls
 * from registry values under database\<name>, and a successful OK writes them back there, with the
 * password and connection string passed through LANRIVEXEncryption. Dropping down the server list
 * enumerates SQL Server instances. Dropping down the database list connects with the current
 * server and credentials and runs sp_databases. Changing the server, user name or password clears
 * the database list so entries from earlier settings are not offered.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Data.SqlClient;
using System.Data;
using System.Data.Sql;
using LANRIVEX;



namespace LANRIVEX.Database
{
    public partial class frmSQLServer : LANRIVEX.Components.frmLanrivexBaseForm
    {
        /// <summary>
        /// This is read fresh on every call, from the constructor and from both key handlers, so
        /// the label tracks toggles made while the form is open.
        /// </summary>
        private Boolean capsOn
        {
            get
            {
                // The warning label follows the toggle state of the Caps Lock key.
                return Control.IsKeyLocked(Keys.CapsLock);
            }
        }

        /// <summary>
        /// These fields back the public properties and are set only by btnOK_Click after a
        /// successful connection test. After Cancel they keep their initial values: null, and true
        /// for useNTVerification.
        /// </summary>
        private String userName = null;
        private String password = null;
        private String server = null;
        private String database = null;
        private Boolean useNTVerification = true;

        /// <summary>
        /// The user
        /// </summary>
        public String UserName
        {
            get
            {
                return this.userName;
            }
        }

        /// <summary>
        /// The password
        /// </summary>
        public String Password
        {
            get
            {
                return this.password;
            }
        }

        /// <summary>
        /// The sql server
        /// </summary>
        public String SQLServer
        {
            get
            {
                return this.server;
            }
        }

        /// <summary>
        /// The selected database
        /// </summary>
        public String Database
        {
            get
            {
                return this.database;
            }
        }


        /// <summary>
        /// This is the registry subkey name under database\. A null or empty value turns off both
        /// the prefill in the constructor and the save in btnOK_Click.
        /// </summary>
        private String connectionName = null;
        private String connectionString = null;

        /// <summary>
        /// The created connectionstring from the users input
        /// </summary>
        public String ConnectionString
        {
            get 
            {
                return this.connectionString;
            }
        }

        /// <summary>
        /// Determines whether the connection uses the Windows NT verification.
        /// </summary>
        public Boolean UseNTVerification
        {
            get 
            {
                return this.useNTVerification;
            }
        }


        public frmSQLServer(String connectionName, String description)
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            this.connectionName = connectionName;

            // The label starts out matching the current Caps Lock state instead of waiting for the
            // first key event.
            this.laWarning.Visible = capsOn;

             

            if (connectionName != null && connectionName != "")
            {
                // Get the username, password and server
                Boolean encrypted = WindowsRegister.GetRegistryValue(enHKeys.HKEY_LOCAL_MACHINE, @"database\" + connectionName, "encrypted", "") == "1";

                // A stored encrypted value of "1" means the password was saved encrypted and is
                // decrypted here. Any other value, including a missing one, reads the password as
                // plain text. btnOK_Click always stores "1".
                if (encrypted)
                {
                    this.tbPassword.Text = (new LANRIVEXEncryption()).Decrypt(WindowsRegister.GetRegistryValue(enHKeys.HKEY_LOCAL_MACHINE, @"database\" + connectionName, "password", ""));
                }
                else
                {
                    this.tbPassword.Text = WindowsRegister.GetRegistryValue(enHKeys.HKEY_LOCAL_MACHINE, @"database\" + connectionName, "password", "");
                }

                this.tbUsername.Text        = WindowsRegister.GetRegistryValue(enHKeys.HKEY_LOCAL_MACHINE, @"database\" + connectionName, "userName", ""); ;
                this.cmbServer.Text         = WindowsRegister.GetRegistryValue(enHKeys.HKEY_LOCAL_MACHINE, @"database\" + connectionName, "server", "");
                // A missing value defaults to "1", so NT verification stays on. The designer
                // starts the box checked with both text boxes disabled. Only a stored "0" changes
                // Checked, which fires chUseNTVerification_CheckedChanged and enables them.
                this.cbUseNTVerification.Checked = WindowsRegister.GetRegistryValue(enHKeys.HKEY_LOCAL_MACHINE, @"database\" + connectionName, "useNTVerification", "1") == "1" ? true : false;
                cmbDatabase.Text = WindowsRegister.GetRegistryValue(enHKeys.HKEY_LOCAL_MACHINE, @"database\" + connectionName, "database", "");
            }


            // With the designer title "Selecteer Database" and description "Main", the title
            // becomes "Selecteer Database: Main". Without a description it becomes "Selecteer
            // Database.".
            if (description != null && description != "")
            {
                this.Text += ": " + description;
            }
            else
            {
                this.Text += ".";
            }

            this.ShowInTaskbar = true;

        }



    

       

        /// <summary>
        /// Refills the server combo from SqlDataSourceEnumerator. Each row becomes ServerName or
        /// ServerName\InstanceName, so SRV1 with instance SQLEXPRESS gives SRV1\SQLEXPRESS. Only
        /// NotImplementedException is caught here, which leaves the list empty; other exceptions
        /// reach the caller.
        /// </summary>
        public void LoadSqlServers()
        {
            cmbServer.Items.Clear();

            SqlDataSourceEnumerator instance = SqlDataSourceEnumerator.Instance;
            DataTable dataSources;
            try
            {
                dataSources = instance.GetDataSources();
            }
            catch (NotImplementedException)
            {
                // Mono cannot enumerate servers: the name is typed.
                return;
            }

            foreach (DataRow dataRow in dataSources.Rows)
            {

                if (dataRow["InstanceName"].ToString() != "")
                {
                    cmbServer.Items.Add(dataRow["ServerName"].ToString() + @"\" + dataRow["InstanceName"].ToString());
                }
                else
                {
                    cmbServer.Items.Add(dataRow["ServerName"].ToString());
                }
            }
        }

        /// <summary>
        /// Returns the value unchanged unless it holds ; = ' or " or has leading or trailing white
        /// space. In that case it is wrapped in double quotes with inner double quotes doubled, so
        /// pa;ss"w becomes "pa;ss""w".
        /// </summary>
        private static String QuoteConnectionValue(String value)
        {
            if (value.IndexOfAny(new char[] { ';', '=', '\'', '"' }) < 0 && value.Trim() == value)
            {
                return value;
            }
            return "\"" + value.Replace("\"", "\"\"") + "\"";
        }

        #region Windows Form Designer generated code

        private void btnCancel_Click(object sender, System.EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        /// <summary>
        /// Builds a connection string and proves it by opening a connection. Only then does it copy
        /// the inputs into the fields and, when a connection name is set, into the registry. Any
        /// failure shows a message and returns with the dialog still open.
        /// </summary>
        private void btnOK_Click(object sender, System.EventArgs e)
        {
            // Controleer of er wel een sql-server en database is verbonden

            if (cmbDatabase.Visible)
            {
                if (cmbDatabase.Text == "" || cmbServer.Text == "")
                {
                    MsgBox.Show("Selecteer een server en een database.");
                    return;
                }
            }


             

            // Controleer of er verbinding kan worden gemaakt met de sql-server en database
            String mConnectionString = "";

            if (cbUseNTVerification.Checked)
            {
                // Server SRV1 and database Sales give
                // SERVER=SRV1;Trusted_Connection=Yes;Database=Sales; and the user name and
                // password boxes play no part on this path.
                mConnectionString = "SERVER=" + cmbServer.Text + ";" +
                                        "Trusted_Connection=Yes;" +
                                        "Database=" + cmbDatabase.Text + ";";
            }
            else
            {
                mConnectionString = "SERVER=" + cmbServer.Text + ";" +
                    "UID=" + QuoteConnectionValue(tbUsername.Text) + ";" +
                    "PWD=" + QuoteConnectionValue(tbPassword.Text) + ";" +
                     "Database=" + cmbDatabase.Text + ";";
            }

            SqlConnection conn = new SqlConnection(mConnectionString);
            
            try
            {
                // Opening is the test; the connection is closed at once and not kept.
                conn.Open();
                conn.Close();
            }
            catch (SqlException ex)
            {
                // SQL errors are formatted by SqlDBConnection.GetSqlExceptionInfo, while other
                // errors show their plain message. Returning here keeps the dialog open with the
                // inputs as entered.
                MsgBox.Show("Fout bij verbinden met de SQL-Server: " + SqlDBConnection.GetSqlExceptionInfo(ex));
                return;
            }
            catch (Exception ex)
            {
                MsgBox.Show("Fout bij verbinden met de SQL-Server: " + ex.Message);
                return;
            }

            // Gelukt

            this.userName = this.tbUsername.Text;
            // The fields are copied from the controls only after the test succeeded, so the
            // properties never hold untested settings.
            this.password = this.tbPassword.Text;
            this.server = this.cmbServer.Text;
            this.database = this.cmbDatabase.Text;
            this.useNTVerification = cbUseNTVerification.Checked;
            this.connectionString = mConnectionString;

            // The connection string and password are stored encrypted, and encrypted is set to "1"
            // so the constructor decrypts the password next time. User name and password are saved
            // even when NT verification is on. useNTVerification is written as "1" or "0", the
            // values the constructor compares against.
            if (connectionName != null && connectionName != "")
            {
                LANRIVEXEncryption encr = new LANRIVEXEncryption();

                // In het register stoppen
                WindowsRegister.SetRegistryValue(enHKeys.HKEY_LOCAL_MACHINE, @"database\" + connectionName, "connectionString", encr.Encrypt(this.connectionString));
                WindowsRegister.SetRegistryValue(enHKeys.HKEY_LOCAL_MACHINE, @"database\" + connectionName, "userName", this.userName);
                WindowsRegister.SetRegistryValue(enHKeys.HKEY_LOCAL_MACHINE, @"database\" + connectionName, "password", encr.Encrypt(this.password));
                WindowsRegister.SetRegistryValue(enHKeys.HKEY_LOCAL_MACHINE, @"database\" + connectionName, "server", this.server);
                WindowsRegister.SetRegistryValue(enHKeys.HKEY_LOCAL_MACHINE, @"database\" + connectionName, "encrypted", "1");
                WindowsRegister.SetRegistryValue(enHKeys.HKEY_LOCAL_MACHINE, @"database\" + connectionName, "database", this.database);
                WindowsRegister.SetRegistryValue(enHKeys.HKEY_LOCAL_MACHINE, @"database\" + connectionName, "useNTVerification", this.useNTVerification ? "1" : "0");
            }


            // Weer terug
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        /// <summary>
        /// Only the Enabled state changes. The text stays and is still saved by btnOK_Click.
        /// </summary>
        private void chUseNTVerification_CheckedChanged(object sender, System.EventArgs e)
        {
            if (cbUseNTVerification.Checked)
            {
                tbPassword.Enabled = false;
                tbUsername.Enabled = false;
            }
            else
            {
                tbPassword.Enabled = true;
                tbUsername.Enabled = true;
            }
        }

 

        /// <summary>
        /// KeyPreview is on in the designer, so the form sees key presses and releases before the
        /// focused control and refreshes the warning on both.
        /// </summary>
        private void frmSQLServer_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            laWarning.Visible = capsOn;

        }

        private void frmSQLServer_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            laWarning.Visible = capsOn;
        }

        #endregion

        private void cmbDatabase_Entered(object sender, System.EventArgs e)
        {
        
        }

        /// <summary>
        /// Clearing the list on any change to the user name, password or server drops databases
        /// listed for the previous settings; cmbDatabase_DropDown refills it.
        /// </summary>
        private void tbUsername_TextChanged(object sender, System.EventArgs e)
        {
            cmbDatabase.Items.Clear();
            
        }

        private void tbPassword_TextChanged(object sender, System.EventArgs e)
        {
            cmbDatabase.Items.Clear();
        }

        private void cmbServer_TextChanged(object sender, System.EventArgs e)
        {
            cmbDatabase.Items.Clear();
        }

        private void cmbServer_Enter(object sender, System.EventArgs e)
        {
       
        }

        private void cmbDatabase_SelectedIndexChanged(object sender, System.EventArgs e)
        {
        
        }

        private void cmbServer_SelectedIndexChanged(object sender, System.EventArgs e)
        {
        
        }

        private void cmbServer_Click(object sender, System.EventArgs e)
        {
        
        }

        private void cmbDatabase_Click(object sender, System.EventArgs e)
        {
        
        }

        /// <summary>
        /// The wait cursor covers the server enumeration, which can take a while.
        /// </summary>
        private void cmbServer_DropDown(object sender, System.EventArgs e)
        {
            this.Cursor = Cursors.WaitCursor;
            LoadSqlServers();
            this.Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// The connection string here has no Database part, so the connection opens on the login's
        /// default database. sp_databases then returns rows whose Database_name column fills the
        /// list.
        /// </summary>
        private void cmbDatabase_DropDown(object sender, System.EventArgs e)
        {
            this.Cursor = Cursors.WaitCursor;

            String mConnectionString = "";

            
            // Zet databases in de combobox

            if (cbUseNTVerification.Checked)
            {
                mConnectionString = "SERVER=" + cmbServer.Text + ";" +
                    "Trusted_Connection=Yes;";
            }
            else
            {
                mConnectionString = "SERVER=" + cmbServer.Text + ";" +
                    "UID=" + QuoteConnectionValue(tbUsername.Text) + ";" +
                    "PWD=" + QuoteConnectionValue(tbPassword.Text);
            }

            try
            {

                // Items are cleared before connecting, so after a failure the list stays empty.
                cmbDatabase.Items.Clear();
                
                SqlConnection conn = new SqlConnection(mConnectionString);
                conn.Open();

                // The procedure name is sent as command text; SQL Server runs a batch whose first
                // statement is a procedure name as a call to that procedure.
                SqlDataAdapter da = new SqlDataAdapter("sp_databases", conn);
                DataTable dt = new DataTable();
                da.Fill(dt);
                conn.Close();

                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    cmbDatabase.Items.Add(dt.Rows[i]["Database_name"].ToString());
                }


            }
            catch(SqlException ex)
            {
                // A SQL error resets the cursor and returns. Other exceptions fall through to the
                // cursor reset at the end.
                MsgBox.Show("Fout bij verbinden met de SQL-Server: " + SqlDBConnection.GetSqlExceptionInfo(ex));
                this.Cursor = Cursors.Arrow;
                return;

            }
            catch (Exception ex)
            {
                MsgBox.Show("Er is een foutopgetreden bij verbinden met de SQL-Server: " + ex.Message);
            }

            this.Cursor = Cursors.Arrow;
            
        }
    }
}
