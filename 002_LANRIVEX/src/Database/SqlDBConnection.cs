/*
 * Wraps a SQL Server connection whose settings are kept under HKEY_LOCAL_MACHINE in a
 * database\<connectionName> key. The name-based constructor first calls
 * CreateSQLServerDBConnection, which opens the connection from the stored connection string or
 * keeps prompting through frmSQLServer. Only after that does it read the other settings into
 * fields, writing plain-text values back to the registry encrypted. GetRecordSet and the
 * ExecuteQuery methods then run SQL on that one connection, lock on it so calls from several
 * threads run one at a time, and enlist in Transaction when it is set. Errors are logged through
 * ErrorReport and rethrown as SqlErrorException.
 */
namespace LANRIVEX.Database
{
	using System;
	using System.Data;
	using System.Data.SqlClient;
	using System.Windows.Forms;
	using LANRIVEX;

	public class SqlDBConnection : DBConnection
	{
		public class ConnectionNameMayNotBeNullException : Exception
		{
			public ConnectionNameMayNotBeNullException() {}
		}

		public class CannotConnectToSqlServerException : Exception
		{
			public CannotConnectToSqlServerException() {}
		}

		public class SqlErrorException : Exception
		{
			/// <summary>
			/// Carries no message of its own; the underlying failure is kept as the inner
			/// exception.
			/// </summary>
			public SqlErrorException(Exception innerException)
				: base(null, innerException)
			{
			}
		}

		/// <summary>
		/// The open connection shared by all commands; it is also the lock object for every query
		/// method, so it must not be null when those run.
		/// </summary>
		private SqlConnection dbCon;
		public string UserName
		{
			get
			{
				return strUserName;
			}
		}
		public string DatabaseName
		{
			get
			{
				return strDatabaseName;
			}
		}
		public string ServerName
		{
			get
			{
				return strServerName;
			}
		}
		
		public string ConnectionString
		{
			get
			{
				return strConnectionString;
			}
		}

		public bool UseNTVerification
		{
			get
			{
				return bUseNTVerification;
			}
		}
		public string PassWord
		{
			get
			{
				return strPassWord;
			}
		}

		/// <summary>
		/// When non-null, every command built here runs inside this transaction; callers set and
		/// clear it through Transaction.
		/// </summary>
		protected SqlTransaction transaction = null;
		private string strUserName = null;
		private string strDatabaseName = null;
		private string strServerName = null;
		private string strConnectionString = null;
		private string strPassWord = null;
		private bool bUseNTVerification = false;

		public SqlTransaction Transaction
		{
			get
			{
				return transaction;
			}
			set
			{
				transaction = value;
			}
		}

		/// <summary>
		/// Throws ConnectionNameMayNotBeNullException for a null or empty name and
		/// CannotConnectToSqlServerException when no connection was opened; a cancel in the
		/// settings dialog comes out as CanceledByUserException from CreateSQLServerDBConnection.
		/// </summary>
		public SqlDBConnection(string connectionName, string description)
		{
			if( ( connectionName == null ) || ( connectionName == "" ) )
			{
				throw new ConnectionNameMayNotBeNullException();
			}
			this.DatabaseType = DatabaseTypes.MSSQLServer;
			dbCon = CreateSQLServerDBConnection(connectionName, description);
			if( dbCon == null )
			{
				throw new CannotConnectToSqlServerException();
			}

			// The encrypted flag is read again here, after CreateSQLServerDBConnection has
			// returned; missing values default to empty strings, and useNTVerification counts as
			// true only when it is "1".
			bool bEncrypted = WindowsRegister.GetRegistryValue( enHKeys.HKEY_LOCAL_MACHINE, 
				@"database\" + connectionName + "", "encrypted", "") == "1";

			strUserName = WindowsRegister.GetRegistryValue( enHKeys.HKEY_LOCAL_MACHINE, 
				@"database\" + connectionName + "", "userName", "");
			strDatabaseName = WindowsRegister.GetRegistryValue( enHKeys.HKEY_LOCAL_MACHINE, 
				@"database\" + connectionName + "", "database", "");
			strServerName = WindowsRegister.GetRegistryValue( enHKeys.HKEY_LOCAL_MACHINE, 
				@"database\" + connectionName + "", "server", "");
			bUseNTVerification = WindowsRegister.GetRegistryValue( enHKeys.HKEY_LOCAL_MACHINE, 
				@"database\" + connectionName + "", "useNTVerification", "0" ) == "1";

			if( bEncrypted )
			{
				LANRIVEXEncryption encrypter = new LANRIVEXEncryption();

				// If decryption throws, the exception is swallowed and PassWord and
				// ConnectionString stay null.
				try
				{
				strPassWord = encrypter.Decrypt(WindowsRegister.GetRegistryValue( enHKeys.HKEY_LOCAL_MACHINE, 
					@"database\" + connectionName + "", "password", ""));

				strConnectionString = encrypter.Decrypt(WindowsRegister.GetRegistryValue( enHKeys.HKEY_LOCAL_MACHINE, 
					@"database\" + connectionName + "", "connectionString", ""));
				}
				catch( Exception )
				{
				}
			}
			else
			{
				LANRIVEXEncryption encrypter = new LANRIVEXEncryption();

				// Plain-text values are read as stored, then written back encrypted with the flag
				// set to "1", so the next construction takes the decrypting branch.
				strPassWord = WindowsRegister.GetRegistryValue( enHKeys.HKEY_LOCAL_MACHINE, 
					@"database\" + connectionName + "", "password", "");

				strConnectionString = WindowsRegister.GetRegistryValue( enHKeys.HKEY_LOCAL_MACHINE, 
					@"database\" + connectionName + "", "connectionString", "");

				WindowsRegister.SetRegistryValue( enHKeys.HKEY_LOCAL_MACHINE, @"database\" + connectionName + "", 
					"connectionString", encrypter.Encrypt(strConnectionString) );

				WindowsRegister.SetRegistryValue( enHKeys.HKEY_LOCAL_MACHINE, @"database\" + connectionName + "", 
					"password", encrypter.Encrypt(strPassWord) );

				WindowsRegister.SetRegistryValue( enHKeys.HKEY_LOCAL_MACHINE, @"database\" + connectionName + "", 
					"encrypted", "1" );
			}
		}

		public SqlDBConnection(string connectionName) : this( connectionName, "" )
		{
		}

		/// <summary>
		/// Wraps an existing connection without touching the registry; UserName, ServerName,
		/// DatabaseName and PassWord stay null and UseNTVerification stays false.
		/// </summary>
		public SqlDBConnection(SqlConnection dbCon, string connectionStringUsed )
		{
			this.dbCon = dbCon;
			this.DatabaseType = DatabaseTypes.MSSQLServer;
			strConnectionString = connectionStringUsed;
		}

		public SqlConnection DbCon
		{
			get
			{
				return dbCon;
			}
		}

		public override DataTable GetRecordSet(string sQuery)
		{
			// Locks on the shared connection so only one query uses it at a time; finally releases
			// the lock even when the query fails.
			System.Threading.Monitor.Enter(dbCon);
			try
			{
				SqlCommand cmd = new SqlCommand( sQuery, dbCon, transaction );
				// Timeout in seconds: reads allow 150, while statements in
				// ExecuteQueryWithAffectedRecord allow 300.
				cmd.CommandTimeout = 150;
				SqlDataAdapter da = new SqlDataAdapter(cmd);

				DataTable dt = new DataTable();

				da.Fill(dt);

				return dt;
			}
			catch( Exception e )
			{
				// The failing SQL text is logged as the report comment before the error is wrapped
				// and rethrown.
				ErrorReport.PrintError( e, sQuery );
				throw new SqlErrorException(e);
			}
			finally
			{
				System.Threading.Monitor.Exit(dbCon);
			}
		}

		/// <summary>
		/// Clears connectionString and database; an empty connectionString sends
		/// CreateSQLServerDBConnection straight to the settings dialog next time.
		/// </summary>
		public static void RemoveFromRegistry(string connectionName)
		{
         	WindowsRegister.SetRegistryValue(enHKeys.HKEY_LOCAL_MACHINE, @"database\" + connectionName + "", "connectionString", "");
         	WindowsRegister.SetRegistryValue(enHKeys.HKEY_LOCAL_MACHINE, @"database\" + connectionName + "", "database", "");
		}

		public override bool ExecuteQuery(string sQuery)
		{
			return ExecuteQuery(sQuery, false);
		}

		/// <summary>
		/// Returns false only when ExecuteQueryWithAffectedRecord gives a negative count: either a
		/// swallowed error with noErrorMessages true, or the -1 that ExecuteNonQuery returns for
		/// statements other than INSERT, UPDATE and DELETE.
		/// </summary>
		public bool ExecuteQuery(string sQuery, bool noErrorMessages)
		{
			int result = ExecuteQueryWithAffectedRecord(sQuery, noErrorMessages);
			if (result < 0)
			{
				return false;
			}
			else
			{
				return true;
			}
		}

		public virtual int ExecuteQueryWithAffectedRecord(string sQuery)
		{
			return ExecuteQueryWithAffectedRecord(sQuery, false);
		}

		/// <summary>
		/// With noErrorMessages false, a failure throws SqlErrorException; with true, it is only
		/// logged and -1 is returned.
		/// </summary>
		public virtual int ExecuteQueryWithAffectedRecord(string sQuery, bool noErrorMessages)
		{
			System.Threading.Monitor.Enter(dbCon);
			try
			{
				SqlCommand command = dbCon.CreateCommand();

				command.Connection = dbCon;
				command.CommandText = sQuery;
				command.CommandTimeout = 300;
				

				if (transaction != null)
				{
					if( transaction != null )
					{
						command.Transaction = transaction;
					}
					else
					{
						throw new InvalidOperationException( "No sqlserver transaction" );
					}
				}

				int result = command.ExecuteNonQuery();
				
				return result;
			}
			catch (Exception e)
			{
				ErrorReport.PrintError( e, "Query: " + sQuery );

				if (!noErrorMessages)
				{
					throw new SqlErrorException(e);
				}

				return -1;
			}
			finally
			{
				System.Threading.Monitor.Exit(dbCon);
			}
		}

		/// <summary>
		/// Clears only connectionString, which is enough for CreateSQLServerDBConnection to treat
		/// the connection as unset.
		/// </summary>
		public static void DeleteConnection( string connectionName )
		{
			WindowsRegister.SetRegistryValue( enHKeys.HKEY_LOCAL_MACHINE, @"database\" + connectionName + "", 
				"connectionString", "");
		}
		/// <summary>
		/// Returns an open connection, or null when the user declines to pick another server after
		/// a failure or the dialog leaves SQLServer null; throws CanceledByUserException when the
		/// dialog is cancelled. A yes after a failed open, or an empty stored string, leads to the
		/// dialog and then to a recursive call that reads the registry again. This repeats until a
		/// connection opens or the user stops.
		/// </summary>
		public static SqlConnection CreateSQLServerDBConnection( string connectionName, string description)
		{
			SqlConnection sqlServer = null;
			if( WindowsRegister.GetRegistryValue( enHKeys.HKEY_LOCAL_MACHINE, @"database\" + connectionName + "", 
				"connectionString", "") != "" )
			{

				string strConStringNotEncrypted = "";

				bool bEncrypted = WindowsRegister.GetRegistryValue( enHKeys.HKEY_LOCAL_MACHINE, @"database\" + 
					connectionName + "", "encrypted", "") == "1";

				if( bEncrypted )
				{
					try
					{
				// A decryption failure leaves the string empty, so the open below fails and the
				// general catch prompts the user.
				strConStringNotEncrypted = new LANRIVEXEncryption().Decrypt(WindowsRegister.GetRegistryValue( 
					enHKeys.HKEY_LOCAL_MACHINE, @"database\" + connectionName + "", "connectionString", ""));
					}
					catch( Exception )
					{
					}
				}
				else
				{
				strConStringNotEncrypted = WindowsRegister.GetRegistryValue( 
					enHKeys.HKEY_LOCAL_MACHINE, @"database\" + connectionName + "", "connectionString", "");
				}
				try
				{
					sqlServer = new SqlConnection( 
						strConStringNotEncrypted );

					sqlServer.Open();

					return sqlServer;
				}
				catch( SqlException e )
				{
					ErrorReport.PrintError( e );

					// Error number 17 gets its own wording, and every other number uses the
					// general message; both append the GetSqlExceptionInfo details.
					switch( e.Number )
					{
						case 17:
							if( MsgBox.Show( "De SQL-Server kan niet worden gevonden. Wilt u een " + 
								"andere SQL-Server instellen? \nFout: " + GetSqlExceptionInfo( e ), MessageBoxIcon.Question, 
								MessageBoxButtons.YesNo ) != DialogResult.Yes )
							{
								return null;
							}
							break;
						default:
							if( MsgBox.Show( "Er is een foutopgetreden bij het verbinden met de database. " +
								"Wilt u een andere SQL-Server instellen? \nFout: " + GetSqlExceptionInfo( e ),
								MessageBoxIcon.Question,
								MessageBoxButtons.YesNo ) != DialogResult.Yes )
							{
								return null;
							}
							break;
					}
				}
				catch( Exception e )
				{
					ErrorReport.PrintError( e );
					if( MsgBox.Show( "Er is een foutopgetreden bij het verbinden met de database. " +
						"Wilt u een andere SQL-Server instellen? \nFout: " + e.Message, 
						MessageBoxIcon.Question,
						MessageBoxButtons.YesNo ) != DialogResult.Yes )
					{
						return null;
					}
				}
			}

			// Niet gelukt, geef nieuwe kans
			frmSQLServer sqlForm = new frmSQLServer(connectionName, description );
			// Cancel ends the retry loop with an exception rather than returning null.
			if( sqlForm.ShowDialog() == DialogResult.Cancel )
			{
				throw new LANRIVEX.LANRIVEXException.CanceledByUserException();
			}

			if( sqlForm.SQLServer == null )
			{
				return null;
			}
			return CreateSQLServerDBConnection( connectionName, description );
		}

		/// <summary>
		/// Puts each SqlException field on its own line, each starting with a newline, so the block
		/// can be appended to the prompt text.
		/// </summary>
		internal static string GetSqlExceptionInfo( SqlException se )
		{
			return "\nSource: " + se.Source + 
				"\nNumber: " + se.Number.ToString() + 
				"\nState: " + se.State.ToString() + 
				"\nClass: " + se.Class.ToString() + 
				"\nServer: " + se.Server +
				"\nMessage: " + se.Message +
				"\nProcedure: " + se.Procedure + 
				"\nLine: " + se.LineNumber.ToString();
		}
	}
}
