/*
 * Creates an empty MariaDB database through the ODBC driver, writes a user DSN for it into a
 * scratch odbc.ini, and checks that the framework's DSN connection can create a table, insert a
 * value containing an apostrophe and read it back unchanged.
 */
using System;
using System.Data.Odbc;
using System.IO;
using LANRIVEX.Database;
using Xunit;

namespace Tests.Lanrivex
{
    public class OdbcTests
    {
        const string Driver = "/usr/lib/x86_64-linux-gnu/odbc/libmaodbc.so";

        [Fact]
        public void DsnConnectionRunsQueriesOnMariaDB()
        {
            using (var admin = new OdbcConnection("Driver=" + Driver + ";Server=localhost;User=ixmelor;Password=ixmelor;"))
            {
                admin.Open();
                // Dropping the database first makes every run start empty, even after a run that
                // failed part way.
                new OdbcCommand("DROP DATABASE IF EXISTS ixmelor_test_odbc; ", admin).ExecuteNonQuery();
                new OdbcCommand("CREATE DATABASE ixmelor_test_odbc", admin).ExecuteNonQuery();
            }
            // a user DSN in a scratch odbc.ini (unixODBC reads the file named by ODBCINI)
            string ini = Path.Combine(Path.GetTempPath(), "ixmelor_test_odbc.ini");
            File.WriteAllText(ini, "[ixmelor_test]\nDriver=" + Driver + "\nServer=localhost\nUser=ixmelor\nPassword=ixmelor\nDatabase=ixmelor_test_odbc\n");
            Environment.SetEnvironmentVariable("ODBCINI", ini);

            // The connection is given only the DSN name, so server, login and database all come
            // from the scratch file written above.
            var con = new OdbcDBConnection("ixmelor_test", null, DatabaseTypes.MSSQLServer);
            Assert.True(con.ExecuteQuery("CREATE TABLE people (ID INT AUTO_INCREMENT PRIMARY KEY, Name VARCHAR(20))"));
            // The value holds an apostrophe, so the INSERT only succeeds, and the read-back only
            // matches, if SafeSQL escapes it.
            Assert.True(con.ExecuteQuery("INSERT INTO people (Name) VALUES ('" + con.SafeSQL("O'Neil") + "')"));
            var table = con.GetRecordSet("SELECT ID, Name FROM people");
            Assert.Equal("O'Neil", table.Rows[0]["Name"]);
        }
    }
}
