/*
 * Static helpers that open one shared ODBC connection to an .mdb data source, run queries on it,
 * and turn WinForms controls into SQL values. CreateOdbcDBConnection stores the opened connection
 * in dbCon, and every query method that gets a null connection falls back to that field, so the
 * connection must be created first. When opening fails, the handler reads the first ODBC error's
 * SQLSTATE and may ask the user for a database file or for credentials, re-register the DSN
 * through SQLConfigDataSource and the registry, and then retry. UpdateSQL and InsertSQL build
 * statements from an array of controls whose Tag holds the column name, and bind text, date and
 * numeric values as positional parameters through the private ExecuteQuery overload.
 * FillComboBoxSQL loads Cmb items from a query that returns cmbID and cmbDesc columns.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;
using System.Data;
using System.Data.Odbc;
using System.Runtime.InteropServices;
using LANRIVEX.Database;
using LANRIVEX.Components;

namespace LANRIVEX
{
    /// <summary>
    /// Has no instance state: every member is static and shares the dbCon field.
    /// </summary>
    public class OdbcDB
    {
        /// <summary>
        /// Request codes for SQLConfigDataSource. The calls below pass the literals 4 and 5, which
        /// match ODBC_ADD_SYS_DSN and ODBC_CONFIG_SYS_DSN.
        /// </summary>
        public const int ODBC_ADD_DSN = 1;
        public const int ODBC_CONFIG_DSN = 2;
        public const int ODBC_REMOVE_DSN = 3;
        public const int ODBC_ADD_SYS_DSN = 4;
        public const int ODBC_CONFIG_SYS_DSN = 5;
        public const int ODBC_REMOVE_SYS_DSN = 6;

        /// <summary>
        /// Connection set by CreateOdbcDBConnection. Every query method here uses it when its
        /// connection argument is null.
        /// </summary>
        public static OdbcConnection dbCon;

        /// <summary>
        /// ODBC installer entry point. The attributes argument is a list of key=value pairs, each
        /// ending in \0, with one more \0 closing the list. No caller in this class uses the bool
        /// result.
        /// </summary>
        [DllImport("ODBCCP32.dll")]
        private static extern bool SQLConfigDataSource(IntPtr parent, int request, string driver, string attributes);

        /// <summary>
        /// Opens a connection named only by the DSN and keeps it in dbCon. On an OdbcException it
        /// branches on the first error's SQLSTATE. The file-prompt and login branches change the
        /// DSN and then call this method again, so each retry repeats the whole attempt and nests
        /// for as long as the user keeps supplying input that still fails.
        /// </summary>
        public static OdbcConnection CreateOdbcDBConnection(string dsn, string fileName)
        {                       
            try
            {
                dbCon = new OdbcConnection();
                // Only the DSN goes into the connection string. The database file and any
                // credentials come from the attributes registered for that DSN.
                dbCon.ConnectionString = "Dsn=" + dsn + ";";
                dbCon.Open();                
            }
            catch (OdbcException odbexc)
            {
                // An OdbcException that carries no error records skips the switch and reaches the
                // generic message box below.
                if (odbexc.Errors.Count > 0)
                {
                    switch (odbexc.Errors[0].SQLState)
                    {
                        // States where the DSN or its database file could not be opened. The user
                        // picks an .mdb file, which is then registered as the DSN's DBQ before the
                        // retry.
                        case "IM002":
                        case "IM006":
                        case "HY000": //Unable to open database file (Problem with the DSN or creating the connection
                            try
                            {
                                OpenFileDialog ofd = new OpenFileDialog();
                                ofd.CheckFileExists = true;
                                ofd.CheckPathExists = true;
                                ofd.DefaultExt = ".mdb";
                                ofd.Filter = "Database bestanden(*.mdb)|*.mdb";
                                ofd.Title = "Selecteer het Database-bestand " + dsn + ".mdb";
                                // A cancelled dialog leaves FileName as an empty string, which the
                                // check below treats as giving up.
                                ofd.ShowDialog();

                                // With an empty regPath and the default prefix, both values land
                                // in the application's own key under HKEY_LOCAL_MACHINE. The login
                                // branch later reads DBQ back from that same key.
                                WindowsRegister.SetRegistryValue(enHKeys.HKEY_LOCAL_MACHINE, "", "DBQ", ofd.FileName);
                                WindowsRegister.SetRegistryValue(enHKeys.HKEY_LOCAL_MACHINE, "", "Installed", "1");

                                if (ofd.FileName != "")
                                {
                                    // Request 4 registers a system DSN that points at the chosen
                                    // file, then the whole connection attempt restarts with the
                                    // same DSN name.
                                    SQLConfigDataSource((IntPtr)0, 4, "Microsoft Access Driver (*.MDB)\0", "DSN=" + dsn + "\0DBQ=" + ofd.FileName + "\0\0");
                                    return CreateOdbcDBConnection(dsn, fileName);
                                }
                                return null;
                            }
                            catch (Exception exc)
                            {
                                // Dialog, registry or installer errors are shown here. The break
                                // then leads to the generic message after the switch, which also
                                // returns null.
                                MsgBox.Show(exc.ToString());
                            }
                            break;
                        case "IM010": //DSN Name is too long
                            MsgBox.Show("DSN naam te lang.");
                            return null;
                        // Authorization failures. A login form collects credentials, which are
                        // written into the DSN together with the DBQ path saved in the registry,
                        // and then the connection is retried.
                        case "28000": // Key fault
                        case "42000": // User On fault
                            LANRIVEX.Database.frmLoginDB fldb = new LANRIVEX.Database.frmLoginDB();
                            fldb.ShowDialog();
                            // A null UserName is taken to mean the login form was dismissed
                            // without credentials.
                            if (fldb.UserName != null)
                            {
                                // Request 5 changes the existing system DSN. The ToString result
                                // is thrown away.
                                SQLConfigDataSource((IntPtr)0, 5, "Microsoft Access Driver (*.MDB)\0", "DSN=" + dsn + "\0Uid=" + fldb.UserName + "\0pwd=" + fldb.Password + "\0DBQ=" + WindowsRegister.GetRegistryValue(enHKeys.HKEY_LOCAL_MACHINE, "", "DBQ", "") + "\0\0").ToString();
                                return CreateOdbcDBConnection(dsn, fileName);
                            }
                            return null;
                        default:
                            // Any other SQLSTATE is shown together with the driver's message and
                            // ends the attempt with null.
                            MsgBox.Show("Kan geen verbinding maken met de Database. Foutomschrijving: " + odbexc.Errors[0].Message + " Foutcode: " + odbexc.Errors[0].SQLState);
                            return null;
                    }
                }

                MsgBox.Show(odbexc.Message);
                return null;
            }
            
            // Reached only when Open succeeded, because every path through the catch returns null.
            return dbCon;
        }

        public static void ClearODBC(string dsn)
        {
            // Sends request 4 for this DSN name with an empty DBQ attribute, so no database file
            // path is given.
            SQLConfigDataSource((IntPtr)0, 4, "Microsoft Access Driver (*.MDB)\0", "DSN=" + dsn + "\0DBQ=\0\0");
        }

        /// <summary>
        /// Geef de resultset van de opgegeven query terug
        /// </summary>
        /// <param name="query">De SQL query</param>
        /// <returns>Een DataTable met het resultaat</returns>
        public static DataTable GetRecordSet(string query, OdbcConnection con)
        {
            // A null connection means the shared dbCon. If that is null too, Fill throws and the
            // catch below reports the failure.
            if (con == null)
            {
                con = dbCon;
            }

            try
            {
                OdbcDataAdapter odtAdapter = new OdbcDataAdapter(query, con);
                DataTable odtTable = new DataTable();

                // Fill opens and closes the connection itself only when it finds it closed; a
                // connection left open by CreateOdbcDBConnection stays open.
                odtAdapter.Fill(odtTable);
                return odtTable;
            }
            catch (Exception ex)
            {
                // The error is logged together with the query text and shown to the user. Callers
                // must treat null as failure.
                ErrorReport.PrintError(ex, query);
                MsgBox.Show("Er is een foutopgetreden bij het ophalen van gegevens.");
                return null;

            }
        }

        public static DataTable GetRecordSet(string query)
        {
            return GetRecordSet(query, null);
        }

        /// <summary>
        /// Voer de query uit
        /// </summary>
        /// <param name="query">De SQL query</param>
        /// <returns>True bij geen fout</returns>
        public static bool ExecuteQuery(string query, OdbcConnection con)
        {
            if (con == null)
            {
                con = dbCon;
            }
            
            try
            {
                // If both con and dbCon are null, this line throws, and the catch turns that into
                // a false result.
                OdbcCommand cmd = con.CreateCommand();

                cmd.Connection = con;
                cmd.CommandText = query;
                // The affected-row count is ignored. Any statement that runs without an exception
                // counts as success.
                cmd.ExecuteNonQuery();
                return true;
            }
            catch (Exception ex)
            {
                ErrorReport.PrintError(ex, "Query: " + query);
                MsgBox.Show("Er is een foutopgetreden bij het uitvoeren van een query.");
                return false;
            }

        }

        public static bool ExecuteQuery(string query)
        {
            return ExecuteQuery(query, null);
        }

        /// <summary>
        /// Parameterized variant used by UpdateSQL and InsertSQL. The entries in values must follow
        /// the order of the ? markers in query, because ODBC parameters are positional and the "?"
        /// name given to AddWithValue carries no meaning.
        /// </summary>
        private static bool ExecuteQuery(string query, OdbcConnection con, List<object> values)
        {
            if (con == null) con = dbCon;

            try
            {
                OdbcCommand cmd = con.CreateCommand();

                cmd.Connection = con;
                cmd.CommandText = query;
                foreach (object value in values)
                    cmd.Parameters.AddWithValue("?", value ?? DBNull.Value);
                cmd.ExecuteNonQuery();
                return true;
            }
            catch (Exception ex)
            {
                ErrorReport.PrintError(ex, "Query: " + query);
                MsgBox.Show("Er is een foutopgetreden bij het uitvoeren van een query.");
                return false;
            }
        }

        /// <summary>
        /// Turns number text typed by the user into a double so it is bound as a number: " 1,5 "
        /// becomes "1.5" and parses to 1.5. Text that still fails to parse, such as "1.234,5"
        /// turning into "1.234.5", is returned as the cleaned string and left to the driver to
        /// convert.
        /// </summary>
        private static object NumericValue(string text)
        {
            string s = text.Trim().Replace(",", ".");
            double d;
            if (double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
                return d;
            return s;
        }

        #region Conversions

        /// <summary>
        /// Converteert een DateTime naar een SQL waarde
        /// </summary>
        /// <param name="dt">De DateTime</param>
        /// <returns>De SQL string</returns>
        public static string SafeSQL(DateTimePicker dt)
        {
            // Only the picker's Value is used, formatted by the DateTime overload.
            return SafeSQL(dt.Value);
        }

        public static string SafeSQL(string sql)
        {
            // Doubles every single quote so the text can sit inside a '...' literal, then trims:
            // "O'Brien " becomes "O''Brien". The caller adds the surrounding quotes.
            return sql.Replace("'", "''").Trim();            
        }

        /// <summary>
        /// Converteert een Textbox naar een SQL waarde
        /// </summary>
        /// <param name="tb">De textbox</param>
        /// <returns>De SQL string</returns>
        public static string SafeSQL(TextBox tb)
        {
            // Text box contents get the same quote doubling and trimming as a plain string.
            return SafeSQL(tb.Text);
        }

        /// <summary>
        /// Converteert een Textbox naar een SQL waarde
        /// </summary>
        /// <param name="tb">De textbox</param>
        /// <returns>De SQL string</returns>
        public static string SafeSQL(LANRIVEXNumericTextBox tb)
        {
            // Unlike the string overload, this one does not double quotes. It only trims and turns
            // a comma decimal separator into a dot, so "12,50" gives "12.50".
            return tb.Text.Trim().Replace(",",".");
        }

        /// <summary>
        /// Converteert een DateTime naar een SQL waarde
        /// </summary>
        /// <param name="dt">De DateTime</param>
        /// <returns>De SQL string</returns>
        public static string SafeSQL(DateTime dt)
        {
            // Writes a #MM/dd/yyyy# literal, with two-digit month and day and a four-digit year.
            // Any time of day is dropped.
            return "#" + dt.ToString("MM/dd/yyyy") + "#";
        }

        /// <summary>
        /// Converteert een Cmb box naar een SQL waarde
        /// </summary>
        /// <param name="cb">De ComboBox</param>
        /// <returns>De SQL string</returns>
        public static string SafeSQL(ComboBox cb)
        {
            try
            {
                // Any failure, including no selection or a selected item that is not a Cmb, gives
                // "0", the same ID FillComboBoxSQL gives to a header item.
                return ((Cmb)cb.SelectedItem).ID.ToString();
            }
            catch (Exception)
            {
                return "0";
            }
        }

        #endregion

        #region Update

        /// <summary>
        /// Update de Table met de opgegeven waarden
        /// </summary>
        /// <param name="fields">Tags met Controls</param>
        /// <param name="tableName">Naam van de table</param>
        public static bool UpdateSQL(object[] fields, string tableName, long ID)
        {
            return UpdateSQL(fields, tableName, ID, null);
        }

        /// <summary>
        /// Update de Table met de opgegeven waarden
        /// </summary>
        /// <param name="fields">Tags met Controls</param>
        /// <param name="tableName">Naam van de table</param>
        public static bool UpdateSQL(object[] fields, string tableName, long ID, OdbcConnection con)
        {
            if (con == null) con = dbCon;

            // Checks that exactly one row has this ID before updating. No row, several rows or a
            // failed lookup stops here without running the UPDATE.
            DataTable odtTable = GetRecordSet("SELECT ID FROM " + tableName + " WHERE ID=" + ID, con);

            if (odtTable == null || odtTable.Rows.Count != 1)
            {
                MsgBox.Show("Record niet gevonden.");
                return false;
            }

            // The SET list is built in field order. Text, date and non-empty numeric values become
            // ? markers and their values are added to values in the same order, while combo IDs
            // and NULLs are written straight into the SQL.
            string result = "UPDATE " + tableName + " SET ";
            List<object> values = new List<object>();

            for (int i = 0; i < fields.Length; i++)
            {
                if (i > 0) result += ", ";

                // Types are compared exactly, so a type derived from one of these controls is not
                // matched and reaches the unknown-field branch.
                if (fields[i].GetType() == typeof(LANRIVEXComboBox))
                {
                    // Here a missing Tag only shows a message and the loop carries on. InsertSQL
                    // instead stops and returns 0.
                    if (((Control)fields[i]).Tag == null || ((Control)fields[i]).Tag.ToString() == "")
                        MsgBox.Show("Missing Tag: " + ((Control)fields[i]).Name);
                    // Combo IDs are written into the statement as literal numbers, not as
                    // parameters.
                    result += "[" + ((Control)fields[i]).Tag + "]=" + ((LANRIVEXComboBox)fields[i]).ID;
                }
                else if (fields[i].GetType() == typeof(LANRIVEXMultiColumnCombo))
                {
                    if (((Control)fields[i]).Tag == null || ((Control)fields[i]).Tag.ToString() == "")
                        MsgBox.Show("Missing Tag: " + ((Control)fields[i]).Name);
                    result += "[" + ((Control)fields[i]).Tag + "]=" + ((LANRIVEXMultiColumnCombo)fields[i]).ID;
                }
                else if (fields[i].GetType() == typeof(LANRIVEXNumericTextBox))
                {
                    if (((Control)fields[i]).Tag == null || ((Control)fields[i]).Tag.ToString() == "")
                        MsgBox.Show("Missing Tag: " + ((Control)fields[i]).Name);
                    // An empty box sets the column to NULL without a parameter. Otherwise the text
                    // goes through NumericValue, so "3,25" is bound as 3.25.
                    result += "[" + ((Control)fields[i]).Tag + "]=" + (((Control)fields[i]).Text == "" ? "NULL" : "?");
                    if (((Control)fields[i]).Text != "") values.Add(NumericValue(((Control)fields[i]).Text));
                }
                else if (fields[i].GetType() == typeof(TextBox))
                {
                    if (((TextBox)fields[i]).Tag == null || ((TextBox)fields[i]).Tag.ToString() == "")
                        MsgBox.Show("Missing Tag: " + ((TextBox)fields[i]).Name);
                    result += "[" + ((TextBox)fields[i]).Tag + "]=?";
                    values.Add(((TextBox)fields[i]).Text.Trim());
                }
                else if (fields[i].GetType() == typeof(DateTimePicker))
                {
                    if (((DateTimePicker)fields[i]).Tag == null || ((DateTimePicker)fields[i]).Tag.ToString() == "")
                        MsgBox.Show("Missing Tag: " + ((DateTimePicker)fields[i]).Name);
                    result += "[" + ((DateTimePicker)fields[i]).Tag + "]=?";
                    // Only the date part is bound; the time of day is dropped.
                    values.Add(((DateTimePicker)fields[i]).Value.Date);
                }
                else if (fields[i].GetType() == typeof(TableField))
                {
                    // A TableField gives its column name in Tag and chooses its binding by
                    // DataType. For Numeric, the literal text "NULL" is treated the same as empty
                    // text.
                    switch (((TableField)fields[i]).DataType)
                    {
                        case DataTypes.Numeric:
                            result += "[" + ((TableField)fields[i]).Tag + "]=" + (((TableField)fields[i]).Text == "" || ((TableField)fields[i]).Text == "NULL" ? "NULL" : "?");
                            if (((TableField)fields[i]).Text != "" && ((TableField)fields[i]).Text != "NULL") values.Add(NumericValue(((TableField)fields[i]).Text));
                            break;
                        case DataTypes.Text:
                            result += "[" + ((TableField)fields[i]).Tag + "]=?";
                            values.Add(((TableField)fields[i]).Text.Trim());
                            break;
                    }
                }
                else
                {
                    // Unknown field types are reported, but the loop goes on with the next field.
                    MsgBox.Show("Unknown update field.");
                }
            }

            // ID is a long, so appending it gives a plain number in the WHERE clause.
            result = result + " WHERE ID=" + ID;

            // Returns true only if the UPDATE ran without an exception.
            return ExecuteQuery(result, con, values);
        }

        #endregion

        #region Insert

        /// <summary>
        /// Voegt de recored met de opgegeven waarden toe aan de tableName
        /// </summary>
        /// <param name="fields">Tags met Controls</param>
        /// <param name="tableName">Naam van de table</param>
        /// <returns>Het ID van het nieuwe record, 0 bij een fout</returns>
        public static long InsertSQL(object[] fields, string tableName)
        {
            return InsertSQL(fields, tableName, null);
        }

        /// <summary>
        /// Voegt de recored met de opgegeven waarden toe aan de tableName
        /// </summary>
        /// <param name="fields">Tags met Controls</param>
        /// <param name="tableName">Naam van de table</param>
        /// <returns>Het ID van het nieuwe record, 0 bij een fout</returns>
        public static long InsertSQL(object[] fields, string tableName, OdbcConnection con)
        {
            if (con == null) con = dbCon;

            // The statement is built in two passes over the same fields, first the bracketed
            // column list and then the VALUES list, so both lists keep the same order. A missing
            // Tag or an unknown type throws, and the catch returns 0 before any SQL runs.
            string result = "INSERT INTO " + tableName + "( ";
            List<object> values = new List<object>();
            try
            {
                for (int i = 0; i < fields.Length; i++)
                {
                    if (i > 0) result += ", ";

                    if (fields[i].GetType() == typeof(LANRIVEXComboBox))
                    {
                        if (((Control)fields[i]).Tag == null || ((Control)fields[i]).Tag.ToString() == "")
                        {
                            MsgBox.Show("Missing Tag: " + ((Control)fields[i]).Name);
                            throw new Exception();
                        }
                        
                        result += "[" + ((Control)fields[i]).Tag.ToString() + "]";
                    }
                    else if (fields[i].GetType() == typeof(LANRIVEXMultiColumnCombo))
                    {
                        if (((Control)fields[i]).Tag == null || ((Control)fields[i]).Tag.ToString() == "")
                        {
                            MsgBox.Show("Missing Tag: " + ((Control)fields[i]).Name);
                            throw new Exception();
                        }

                        result += "[" + ((Control)fields[i]).Tag.ToString() + "]";                        
                    }
                    else if (fields[i].GetType() == typeof(LANRIVEXNumericTextBox))
                    {
                        if (((Control)fields[i]).Tag == null || ((Control)fields[i]).Tag.ToString() == "")
                        {
                            MsgBox.Show("Missing Tag: " + ((Control)fields[i]).Name);
                            throw new Exception();
                        }

                        result += "[" + ((Control)fields[i]).Tag.ToString() + "]";
                    }
                    else if (fields[i].GetType() == typeof(TextBox))
                    {
                        if (((TextBox)fields[i]).Tag == null || ((TextBox)fields[i]).Tag.ToString() == "")
                        {
                            MsgBox.Show("Missing Tag: " + ((TextBox)fields[i]).Name);
                            throw new Exception();
                        }

                        result += "[" + ((TextBox)fields[i]).Tag.ToString() + "]";
                    }
                    else if (fields[i].GetType() == typeof(TableField))
                    {
                        // A TableField's Tag is read without a null check. A null Tag throws here
                        // and also ends in a return of 0.
                        result += "[" + ((TableField)fields[i]).Tag.ToString() + "]";
                        
                    }
                    else if (fields[i].GetType() == typeof(DateTimePicker))
                    {
                        if (((DateTimePicker)fields[i]).Tag == null || ((DateTimePicker)fields[i]).Tag.ToString() == "")
                        {
                            MsgBox.Show("Missing Tag: " + ((DateTimePicker)fields[i]).Name);
                            throw new Exception();
                        }

                        result += "[" + ((DateTimePicker)fields[i]).Tag.ToString() + "]";
                        
                    }
                    else
                    {
                        MsgBox.Show("Unknown insert field.");
                        throw new Exception();
                    }
                }

                result += ") VALUES(";

                for (int i = 0; i < fields.Length; i++)
                {
                    if (i > 0) result += ", ";

                    if (fields[i].GetType() == typeof(LANRIVEXComboBox))
                    {
                        // Combo IDs are written as literals, as in UpdateSQL.
                        result += (((LANRIVEXComboBox)fields[i]).ID);
                    }
                    else if (fields[i].GetType() == typeof(LANRIVEXMultiColumnCombo))
                    {
                        result += (((LANRIVEXMultiColumnCombo)fields[i]).ID);
                    }
                    else if (fields[i].GetType() == typeof(LANRIVEXNumericTextBox))
                    {
                        // Same rule as in UpdateSQL: empty text becomes NULL, otherwise a ? is
                        // added and bound to NumericValue's result.
                        result += (((Control)fields[i]).Text == "" ? "NULL" : "?");
                        if (((Control)fields[i]).Text != "") values.Add(NumericValue(((Control)fields[i]).Text));
                    }
                    else if (fields[i].GetType() == typeof(TextBox))
                    {
                        result += "?";
                        values.Add(((TextBox)fields[i]).Text.Trim());
                    }
                    else if (fields[i].GetType() == typeof(TableField))
                    {
                        switch (((TableField)fields[i]).DataType)
                        {
                            case DataTypes.Numeric:
                                result += (((TableField)fields[i]).Text == "" || ((TableField)fields[i]).Text == "NULL" ? "NULL" : "?");
                                if (((TableField)fields[i]).Text != "" && ((TableField)fields[i]).Text != "NULL") values.Add(NumericValue(((TableField)fields[i]).Text));
                                break;
                            case DataTypes.Text:
                                result += "?";
                                values.Add(((TableField)fields[i]).Text.Trim());
                                break;
                        }
                    }
                    else if (fields[i].GetType() == typeof(DateTimePicker))
                    {
                        result += "?";
                        // Only the date part of the picker is bound.
                        values.Add(((DateTimePicker)fields[i]).Value.Date);
                    }
                    else
                    {
                        MsgBox.Show("Unknown update field.");
                        throw new Exception();
                    }
                }

                result += ")";
            }
            catch (Exception)
            {
                return 0;
            }

            

            // After a successful insert, the new record's ID is read with a second query as the
            // table's current MAX(ID).
            if (ExecuteQuery(result, con, values))
            {
                DataTable odtTable = GetRecordSet("SELECT MAX(ID) as mID FROM " + tableName, con);

                if (odtTable != null && odtTable.Rows.Count == 1)
                {
                    // mID is converted through its string form with long.Parse.
                    return long.Parse(odtTable.Rows[0]["mID"].ToString());
                }
                else
                {
                    return 0;
                }
            }
            else
            {
                return 0;
            }            
        }

        #endregion

        #region Select

        /// <summary>
        /// Vult de opgegeven ComboBox met behulp van een SQL statement
        /// </summary>
        /// <param name="cmb">De ComboBox die gevuld moet worden</param>
        /// <param name="sql">De SQL string</param>
        /// <param name="header">Wat er gevuld moet worden als eerste item in de Combobox</param>
        /// <param name="selected">ID die geselecteerd moet worden</param>
        public static void FillComboBoxSQL(ComboBox cmb, string sql, string header, string selected, OdbcConnection con)
        {
            if (con == null) con = dbCon;

            // The items are cleared before the query runs, so a failed query leaves the box
            // holding at most the optional header.
            cmb.Items.Clear();
            DataTable odtTable = GetRecordSet(sql, con);
            Cmb myCmb;
            // A header becomes item 0 with ID 0 and is selected by default. A later match on
            // selected replaces that selection.
            if (header != null)
            {
                myCmb = new Cmb();
                myCmb.Description = header;
                myCmb.ID = 0;
                cmb.Items.Add(myCmb);
                cmb.SelectedIndex = 0;
            }

            try
            {
                if (odtTable != null && odtTable.Rows.Count > 0)
                {
                    for (int i = 0; i < odtTable.Rows.Count; i++)
                    {
                        myCmb = new Cmb();
                        // The query must name its columns cmbDesc and cmbID. A missing column or
                        // an ID that is not numeric throws and stops filling at that row, keeping
                        // the items already added.
                        myCmb.Description = odtTable.Rows[i]["cmbDesc"].ToString();
                        myCmb.ID = long.Parse(odtTable.Rows[i]["cmbID"].ToString());
                        cmb.Items.Add(myCmb);

                        // selected is compared as text with the ID's string form, so "7" matches
                        // ID 7 but " 7" does not.
                        if (myCmb.ID.ToString() == selected)
                        {
                            // Selects the item just added. With a header, row i sits at index i+1
                            // and Count is i+2. Without a header, row i sits at index i and Count
                            // is i+1. For example, a header plus a match on row 0 gives Count 2,
                            // so index 1 is selected.
                            if (i + 1 == cmb.Items.Count)
                                cmb.SelectedIndex = i;
                            else cmb.SelectedIndex = i + 1;
                        }
                    }                    
                }
            }
            catch (Exception x)
            {
                // Errors during filling are reported, and the partly filled list is kept.
                MsgBox.Show("Fout bij het vullen van combobox." + x.Message);
            }
        }

        #endregion

    }
}
