/*
 * Keeps process-wide static state: two feature flags that start false, and one shared database
 * connection. The user view, the user-group view and the password dialog read that connection
 * through DatabaseConnection, so it must be assigned before any of them runs a query.
 */
using System.Windows.Forms;
using LANRIVEX.Database;

namespace LANRIVEX.MinoZo 
{
    /// <summary>
	/// Summary description for clsModule.
	/// </summary>
	public class clsModule
	{
        static private bool useDMSFeatures = false;
        static private bool useMailFeatures = false;

		static DBConnection dbCon;

        static public bool UseDMSFeatures
        {
            get { return useDMSFeatures; }
            set { useDMSFeatures = value; }
        }

        static public bool UseMailFeatures
        {
            get { return useMailFeatures; }
            set { useMailFeatures = value; }
        }

        static public DBConnection DatabaseConnection
        {
            get { return dbCon; }
            set { dbCon = value; }
        }

        /// <summary>
        /// Login...
        /// </summary>
        /// <param name="UseAutoLogon">Wel of niet automatisch inloggen</param>
        /// <returns></returns>
		static public clsUser Logon(bool UseAutoLogon)
		{
			// Passes the flag straight to clsUser.Login and returns its result unchanged.
			return(clsUser.Login(UseAutoLogon));
		}
	}
}
