/*
 * Implements the connection over ODBC: queries and statements run on one OdbcConnection,
 * optionally inside a transaction assigned from outside. Opening by DSN recovers from certain ODBC
 * error states. For some, it asks for an .mdb file if needed, stores the path in the registry,
 * registers a system DSN through SQLConfigDataSource and retries. For others, it shows a login
 * form, reconfigures the DSN with the credentials and retries. Failures appear as message boxes
 * and null or false results, except the DSN constructor, which throws when no connection results.
 */
using System;
using System.Data;
using LANRIVEX;
using LANRIVEX.LANRIVEXException;
using System.Windows.Forms;
using System.Data.Odbc;
using File=System.IO.File;
using System.Runtime.InteropServices;

using LANRIVEX.Components;

namespace LANRIVEX.Database
{
	/// <summary>
	/// Each instance also becomes DBConnection.dbCon through the base constructor; the private
	/// dbCon declared here is a separate member holding the OdbcConnection.
	/// </summary>
	public class OdbcDBConnection : DBConnection
	{
		/// <summary>
		/// Request codes for SQLConfigDataSource; only ODBC_ADD_SYS_DSN and ODBC_CONFIG_SYS_DSN are
		/// passed in this class.
		/// </summary>
		public const int ODBC_ADD_DSN = 1;				// Add data source
        public const int ODBC_CONFIG_DSN = 2;			// Configure (edit) data source
        public const int ODBC_REMOVE_DSN = 3;			// Remove data source
        public const int ODBC_ADD_SYS_DSN = 4;			// Add system data source
        public const int ODBC_CONFIG_SYS_DSN = 5;		// configure system data source
        public const int ODBC_REMOVE_SYS_DSN = 6;		// remove system data source
		
		/// <summary>
		/// The attributes string is a series of key=value entries, each ended by \0, with one more
		/// \0 closing the list; true means success.
		/// </summary>
		[DllImport
			 ("ODBCCP32.dll")]
		public static extern bool SQLConfigDataSource (IntPtr parent,
			int request,
			string driver,
			string attributes);

		/// <summary>
		/// Within this class this name hides the inherited static dbCon.
		/// </summary>
		private OdbcConnection dbCon;
		/// <summary>
		/// Shared by GetRecordSet and ExecuteQuery; null runs commands without a transaction.
		/// </summary>
		private OdbcTransaction transaction;

		public OdbcTransaction Transaction
		{
			get{return transaction;}
			set{transaction = value;}
		}

		public OdbcConnection DbCon
		{
			get{return dbCon;}
		}

		
		public OdbcDBConnection(OdbcConnection dbCon)
		{
			// Wraps a connection as given, without opening it, and assumes Access date syntax.
			this.dbCon = dbCon;
			this.DatabaseType = DatabaseTypes.MSAccess;
		}

		public OdbcDBConnection(string dsn, string fileName, DatabaseTypes dbType)
			:this(dsn, fileName, dbType, null)
		{
		}

		public OdbcDBConnection(string dsn, string fileName, DatabaseTypes dbType, string description)
		{
			dbCon = CreateOdbcDBConnection(dsn, fileName, description);
			if (dbCon == null)
			{
				// CreateOdbcDBConnection reports its own errors and returns null, which becomes
				// this exception.
				throw new Exception("Kan geen verbinding met de database totstand brengen.");
			}
			this.DatabaseType = dbType;
		}

		
		public static void ClearODBC(string dsn)
		{
			// Registers the system DSN with an empty DBQ, so it points at no database file.
			SQLConfigDataSource(
				// HWND parent of dialog if any, could be null.
				(IntPtr)0,
				// Add system DSN 
				OdbcDBConnection.ODBC_ADD_SYS_DSN,
				// Microsoft Access Driver
				"Microsoft Access Driver (*.MDB)\0",
				// DSN with an empty database file
				"DSN=" + dsn + "\0DBQ=\0\0");
		}

		public override DataTable GetRecordSet(string sQuery)
		{
			try 
			{
				// The current transaction, possibly null, is attached to the command.
				OdbcCommand objCommand = new OdbcCommand(sQuery, this.dbCon, transaction);
				objCommand.CommandTimeout = 150;
				OdbcDataAdapter objOleDbDataAdapter = new OdbcDataAdapter(objCommand);
				DataTable objDataTable = new DataTable();

				objOleDbDataAdapter.Fill(objDataTable);

				return objDataTable;
			}
			catch( Exception objException )
			{
				// Errors are logged with the query, shown to the user and returned as null.
				ErrorReport.PrintError(objException, sQuery);
				MsgBox.Show("Er is een foutopgetreden bij het ophalen van gegevens: " + objException.Message);
				return null;
			}
		}

		/// <summary>
		/// Retries by calling itself after registering or reconfiguring the DSN, so a repeated
		/// failure can prompt the user again.
		/// </summary>
		public static OdbcConnection CreateOdbcDBConnection(string dsn, string fileName, string description)
		{
			OdbcConnection dbCon = null;

			try
			{
				dbCon = new OdbcConnection();
				dbCon.ConnectionString = "Dsn=" + dsn + ";";
				dbCon.Open();
			}
			catch(OdbcException e)
			{
				// Only the first ODBC error's SQLState selects the recovery path.
				if (e.Errors.Count > 0)
				{
					switch(e.Errors[0].SQLState)
					{
						case "IM002":
						case "IM006":
						case "HY000":
						case "HY024":
					
							try 
							{
								// An existing path containing .mdb, in any case, skips the file
								// dialog.
								if (fileName != null && fileName.ToLower().IndexOf(".mdb") != -1 && File.Exists(fileName))
								{
								}
								else
								{
									OpenFileDialog openFileDialog1 = new OpenFileDialog();
									openFileDialog1.CheckFileExists = true;
									openFileDialog1.CheckPathExists = true;
									openFileDialog1.DefaultExt = ".mdb";
									openFileDialog1.Filter = "Database bestanden(*.mdb)|*.mdb";
									if (description != null && description.Trim() != "")
									{
										openFileDialog1.Title = "Selecteer de Database " + dsn + ".mdb (" + description + ")";
									}
									else
									{
										openFileDialog1.Title = "Selecteer de Database " + dsn + ".mdb";
									}
									if (openFileDialog1.ShowDialog() != DialogResult.OK)
									{
										// Cancelling ends up in the catch below, then in the
										// message and null after the switch.
										throw new CanceledByUserException();
									}
									fileName = openFileDialog1.FileName;
								}

								// SAVE SETTINGS
								WindowsRegister.SetRegistryValue(enHKeys.HKEY_LOCAL_MACHINE,"database\\" + dsn,"DBQ",fileName);
								WindowsRegister.SetRegistryValue(enHKeys.HKEY_LOCAL_MACHINE,"" ,"Installed","1");

								if (!SQLConfigDataSource(
									// HWND parent of dialog if any, could be null.
									(IntPtr)0,
									// Add system DSN 
									OdbcDBConnection.ODBC_ADD_SYS_DSN,
				// Microsoft Access Driver
									"Microsoft Access Driver (*.MDB)\0",
									// add a DSN using the driver
									"DSN=" + dsn + "\0DBQ=" + fileName + "\0\0"))
								{
									throw new Exception("Kan de databron " + dsn + " niet registreren.");
								}

								// Retries with no file name, so a second failure in these states
								// opens the dialog again.
								return CreateOdbcDBConnection(dsn, null, description);
							}
							catch(Exception odbce)
							{
								MsgBox.Show(odbce.ToString());
							}
							// Leaves the switch, so the original error message is shown and null
							// is returned.
							break;
						case "IM010":
							MsgBox.Show("DSN naam te lang.");
							return null;
						case "28000":
						case "42000":
					
							frmLoginDB frmlg = new frmLoginDB();
							frmlg.ShowDialog();

							// A null UserName means the login form produced no credentials.
							if (frmlg.UserName == null)
							{
								return null;
							}

							// Rewrites the DSN with user, password and the registry path (empty if
							// none was stored); the result is ignored and the retry decides.
							SQLConfigDataSource(
								// HWND parent of dialog if any, could be null.
								(IntPtr)0,
								// Configure system DSN 
								OdbcDBConnection.ODBC_CONFIG_SYS_DSN,
									// Microsoft Access Driver
								"Microsoft Access Driver (*.MDB)\0",
								// configure the DSN using the driver
								"DSN=" + dsn + "\0Uid=" + frmlg.UserName + "\0" + 
								"pwd=" + frmlg.Password + "\0" +
								"DBQ=" + WindowsRegister.GetRegistryValue(enHKeys.HKEY_LOCAL_MACHINE,"database\\" + dsn,"DBQ","") + "\0\0");
								
						
							return CreateOdbcDBConnection(dsn, fileName, description);
						default:
							MsgBox.Show("Kan geen verbinding maken met de Database. Foutomschrijving: " + e.Errors[0].Message + " Foutcode: " + e.Errors[0].SQLState);
							return null;
					}
				}
				// Reached when the exception carries no error entries, or after a failed recovery.
				MsgBox.Show(e.Message);
				return null;
			}

			return dbCon;
		}


		/// <summary>
		/// Runs a statement inside the current transaction, if one is set.
		/// </summary>
		public override bool ExecuteQuery(string sQuery)
		{
			try 
			{
				OdbcCommand objCommand = dbCon.CreateCommand();
				objCommand.Connection = dbCon;
				objCommand.CommandTimeout = 150;
				objCommand.CommandText = sQuery;

				if (transaction != null)
				{
					if (transaction is OdbcTransaction)
					{
						objCommand.Transaction = (OdbcTransaction) transaction;
					}
					else
					{
						MsgBox.Show("Odbc connection can only handle odbc transactions");
					}
				}

				// The affected-row count is discarded, so a statement that changes no rows still
				// returns true.
				objCommand.ExecuteNonQuery();

				return true;
			}
			catch( Exception objException )
			{
				// Failures are logged with the query, shown, and returned as false.
				ErrorReport.PrintError(objException, "Query: " + sQuery);
				MsgBox.Show("Er is een foutopgetreden bij het uitvoeren van een query: " + objException.Message);
				return false;
			}
		}


	}
}
