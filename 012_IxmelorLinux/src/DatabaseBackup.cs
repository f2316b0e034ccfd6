/*
 * Writes a gzipped MySQL dump while keeping one previous copy, driving every step through
 * LinuxSystem shell commands. Backup clears the older copy, renames the current dump to it, then
 * writes a temporary bash script that pipes mysqldump into gzip. It runs and deletes that script,
 * then gives the new dump to apache.apache. The script's credentials come from the properties the
 * constructor sets.
 */
using System;

namespace Ixmelor.Linux
{
    public class DatabaseBackup
    {
        private string _Database;
        public string Database
        {
            get { return _Database; }
            set { _Database = value; }
        }

        private string _User;
        public string User
        {
            get { return _User; }
            set { _User = value; }
        }

        private string _Password;
        public string Password
        {
            get { return _Password; }
            set { _Password = value; }
        }

        /// <summary>
        /// Both dump files sit inside this folder, so the mkdir step also covers them.
        /// </summary>
        private const string BackupFolder = "/usr/share/mcheck/backup/";
        private const string MysqlFile = "/usr/share/mcheck/backup/mysql.gz";
        private const string MysqlBackupFile = "/usr/share/mcheck/backup/mysql.old.gz";
        private const string ShellScript = "/usr/share/mcheck/backup/backup.sh"; 

        public DatabaseBackup(string Database, string User, string Password)
        {
            this.Database = Database;
            this.User = User;
            this.Password = Password;
        }


        public string Backup()
        {
            //Check the directory
            if (System.IO.Directory.Exists(BackupFolder) == false)
            {
                LinuxSystem.ExecuteShellCommando("mkdir", BackupFolder, 1000);
            }

            //Delete the old file
            LinuxSystem.ExecuteShellCommando("rm", "-rf " + MysqlBackupFile, 1000);

            //Rename the current file
            LinuxSystem.ExecuteShellCommando("mv", MysqlFile + " " + MysqlBackupFile, 1000);

            string content = "#!/bin/bash" + Environment.NewLine;

            //Here is the command that the script will use for the backup
            content += "mysqldump --opt -c -e -Q -u" + ShellQuote(User) + " -p" + ShellQuote(Password) + " " + ShellQuote(Database) + " | gzip > " + MysqlFile;

            LinuxSystem.SaveTextFile(ShellScript, content, true);

            //Change the permission
            LinuxSystem.ExecuteShellCommando("chmod", "740 " + ShellScript, 1000);

            //Execute the script 
            LinuxSystem.ExecuteShellCommando("sh", ShellScript, 1800000); // 30 Minutes timout

            //Delete the script
            LinuxSystem.ExecuteShellCommando("rm", "-rf " + ShellScript, 1000);

            LinuxSystem.ExecuteShellCommando("chown", "apache.apache " + MysqlFile, 1000);

            // The same fixed path is returned on every call.
            return MysqlFile;
        }

        /// <summary>
        /// Single quotes stop the shell from expanding anything, and each embedded quote becomes
        /// '\'' (close, escaped quote, reopen). For example, O'Brien becomes 'O'\''Brien', and null
        /// becomes '', an empty argument.
        /// </summary>
        private static string ShellQuote(string value)
        {
            if (value == null)
            {
                return "''";
            }
            return "'" + value.Replace("'", "'\\''") + "'";
        }
    }
}
