/*
 * Stores and reads the control unit's settings, event log, configurations, disinfection reports,
 * unit states and splash reports in a MySQL-compatible database through MySqlConnector. Every
 * public method goes through Select, Execute or Scalar, which open a pooled connection, bind the
 * values as @p0, @p1, ... and dispose the connection again. No connection is held between calls.
 * The first constructor for a given connection string creates the base schema when the task table
 * is missing, then runs DbUpdate before any other use. Settings are a key/value table keyed by the
 * eGeneralSettings number. The running and the new configuration are two rows of the config table.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using Ixmelor.DoucheSysteem.Common;
using Ixmelor.DoucheSysteem.Common.Config;
using Ixmelor.DoucheSysteem.Common.Disinfection;
using MySqlConnector;

namespace Ixmelor.DoucheSysteem.Storage
{
    /// <summary>
    /// Reads and writes the MariaDB database of the control unit. Every call opens its own pooled
    /// connection, so one instance may be used from several threads. The first instance per
    /// database in a process creates the 1.00 tables when they are missing and runs DbUpdate.
    /// </summary>
    public class StorageManager
    {
        /// <summary>
        /// Row Ids in the config table: row 1 holds the running configuration and row 2 the one
        /// last sent with SaveNewConfigToCpu.
        /// </summary>
        private const int RUNNING_CONFIG_ID = 1;
        private const int NEW_CONFIG_ID = 2;
        /// <summary>
        /// Connection strings already checked in this process; it is shared by all instances and
        /// also serves as the lock for the start-up check.
        /// </summary>
        private static readonly HashSet<string> updatedDatabases = new HashSet<string>();
        /// <summary>
        /// The setting that holds the addresses for each notification type; both notification
        /// methods iterate it, so a type missing here is neither read nor saved.
        /// </summary>
        private static readonly Dictionary<eNotificationTypes, eGeneralSettings> notificationAddressSettings = new Dictionary<eNotificationTypes, eGeneralSettings>
        {
            { eNotificationTypes.DisinfectionFailed, eGeneralSettings.Notification_Message_DisinfectionFailed },
            { eNotificationTypes.NoSplashReport, eGeneralSettings.Notification_Message_NoSplashReport },
            { eNotificationTypes.NoCommunication, eGeneralSettings.Notification_Message_NoCommunication },
            { eNotificationTypes.TcuCriticalTemperature, eGeneralSettings.Notification_Message_TcuCriticalTemperature },
            { eNotificationTypes.DisinfectionSuccessFull, eGeneralSettings.Notification_Message_DisinfectionSuccessFull }
        };
        /// <summary>
        /// The tables counted by GetTotalRowCount.
        /// </summary>
        private static readonly string[] tables = { "config", "disinfection", "disinfectiondetail", "eventlog", "setting", "splashreport", "task", "unitstate", "unitstatehistory" };

        private readonly string strConnectionString;

        public StorageManager(string connectionString)
        {
            strConnectionString = connectionString;
            // Holding the lock during the whole check makes a concurrent constructor for the same
            // database wait until the schema exists and is updated.
            lock (updatedDatabases)
            {
                // The field is set before this early return, so an instance for an already checked
                // database is still usable.
                if (updatedDatabases.Contains(connectionString)) { return; }
                // The presence of the task table decides whether the base schema has to be
                // created.
                if (GetRecordset("SHOW TABLES LIKE 'task'").Rows.Count == 0)
                {
                    // The base schema is read from an embedded resource and sent as a single
                    // statement batch.
                    using (Stream s = typeof(StorageManager).Assembly.GetManifestResourceStream("Ixmelor.DoucheSysteem.Storage.schema_1_00.sql"))
                    using (StreamReader reader = new StreamReader(s))
                    {
                        ExecuteQuery(reader.ReadToEnd());
                    }
                }
                // DbUpdate gets this instance to run its steps, so it uses the same connection
                // string.
                new DbUpdate(this).DoUpdate();
                // The string is only added after both steps succeed, so if either one throws, the
                // next instance tries again.
                updatedDatabases.Add(connectionString);
                WriteLogMessage("", eLogMessageTypes.StorageManagerStarted);
            }
        }

        #region queries
        private DataTable Select(string sql, params object[] values)
        {
            using (MySqlConnection connection = Open())
            using (MySqlDataAdapter adapter = new MySqlDataAdapter(Command(connection, sql, values)))
            {
                DataTable dt = new DataTable();
                // The connection is disposed as soon as the table is filled, and the DataTable
                // stays readable without it.
                adapter.Fill(dt);
                return dt;
            }
        }

        private int Execute(string sql, params object[] values)
        {
            using (MySqlConnection connection = Open())
            {
                return Command(connection, sql, values).ExecuteNonQuery();
            }
        }

        /// <summary>
        /// The first value of the first row, or null when there is no row or the value is NULL.
        /// </summary>
        private object Scalar(string sql, params object[] values)
        {
            using (MySqlConnection connection = Open())
            {
                object o = Command(connection, sql, values).ExecuteScalar();
                // A NULL column value becomes null, just like a missing row, so callers cannot
                // tell them apart; Convert.ToInt32 and Convert.ToDecimal turn that null into 0.
                return o is DBNull ? null : o;
            }
        }

        private MySqlConnection Open()
        {
            MySqlConnection connection = new MySqlConnection(strConnectionString);
            connection.Open();
            return connection;
        }

        /// <summary>
        /// The values become the parameters @p0, @p1, ... of the statement.
        /// </summary>
        private static MySqlCommand Command(MySqlConnection connection, string sql, object[] values)
        {
            MySqlCommand command = new MySqlCommand(sql, connection);
            // The names come from the position in values: with values {5, "x"}, @p0 is 5 and @p1
            // is "x".
            for (int i = 0; i < values.Length; i++)
            {
                command.Parameters.AddWithValue("@p" + i, values[i]);
            }
            return command;
        }

        public DataTable GetRecordset(string sql)
        {
            return Select(sql);
        }

        public int ExecuteQuery(string sql)
        {
            return Execute(sql);
        }

        public string GetSafeSql(DateTime value)
        {
            // Quotes the time as a literal in the yyyy-MM-dd HH:mm:ss form, with the invariant
            // culture so local date settings cannot change the format.
            return "'" + value.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) + "'";
        }
        #endregion

        #region settings
        /// <summary>
        /// Version 1.00 has no setting table, so a missing table or row means "1.00".
        /// </summary>
        public string GetDbVersion()
        {
            try
            {
                // A database that has a setting table but no DbVersion row is also taken as 1.00.
                return GetSetting(eGeneralSettings.DbVersion) ?? "1.00";
            }
            catch (MySqlException)
            {
                return "1.00";
            }
        }

        public void SetDbVersion(string version)
        {
            SetSetting(eGeneralSettings.DbVersion, version);
        }

        /// <summary>
        /// Null when the setting was never stored.
        /// </summary>
        public string GetSetting(eGeneralSettings setting)
        {
            return (string)Scalar("SELECT Value FROM setting WHERE Id=@p0", (int)setting);
        }

        public void SetSetting(eGeneralSettings setting, string value)
        {
            // REPLACE inserts the row or overwrites the existing one with that Id; null is stored
            // as an empty string, so after this GetSetting returns "" instead of null.
            Execute("REPLACE INTO setting (Id,Value) VALUES (@p0,@p1)", (int)setting, value ?? "");
        }

        public bool? CcuIsStarted()
        {
            string value = GetSetting(eGeneralSettings.CCU_Is_Started);
            // Only "1" means started; any other stored value means not started, and a missing row
            // gives null.
            return value == null ? (bool?)null : value == "1";
        }

        /// <summary>
        /// Only the notification types that have addresses are listed.
        /// </summary>
        public NotificationSettings GetNotificationSettings()
        {
            NotificationSettings settings = new NotificationSettings();
            settings.SmtpHost = GetSetting(eGeneralSettings.Notification_SmtpHost);
            settings.SmtpUserName = GetSetting(eGeneralSettings.Notification_SmtpUserName);
            settings.SmtpPassword = GetSetting(eGeneralSettings.Notification_SmtpPassword);
            ushort port;
            // An unparsable or missing port leaves SmtpPortNumber at its default.
            if (ushort.TryParse(GetSetting(eGeneralSettings.Notification_SmtpPort), out port)) { settings.SmtpPortNumber = port; }
            settings.SmtpUseSSL = GetSetting(eGeneralSettings.Notification_SmtpSSL) == "1";
            foreach (KeyValuePair<eNotificationTypes, eGeneralSettings> kv in notificationAddressSettings)
            {
                string addresses = GetSetting(kv.Value);
                // SaveNotificationSettings stores "" for types without addresses, and this check
                // skips them, so the list round-trips.
                if (!string.IsNullOrEmpty(addresses))
                {
                    settings.NotificationMessageSettings.Add(new NotificationMessageSetting { NotificationType = kv.Key, Addresses = addresses });
                }
            }
            return settings;
        }

        public void SaveNotificationSettings(NotificationSettings settings)
        {
            SetSetting(eGeneralSettings.Notification_SmtpHost, settings.SmtpHost);
            SetSetting(eGeneralSettings.Notification_SmtpUserName, settings.SmtpUserName);
            SetSetting(eGeneralSettings.Notification_SmtpPassword, settings.SmtpPassword);
            SetSetting(eGeneralSettings.Notification_SmtpPort, settings.SmtpPortNumber.ToString());
            SetSetting(eGeneralSettings.Notification_SmtpSSL, settings.SmtpUseSSL ? "1" : "0");
            foreach (KeyValuePair<eNotificationTypes, eGeneralSettings> kv in notificationAddressSettings)
            {
                // Find takes the first entry for a type; types that are not in the list are stored
                // as "".
                NotificationMessageSetting message = settings.NotificationMessageSettings.Find(m => m.NotificationType == kv.Key);
                SetSetting(kv.Value, message == null ? "" : message.Addresses);
            }
        }
        #endregion

        #region log
        public void WriteLogMessage(string message, eLogMessageTypes messageType)
        {
            message = message ?? "";
            // Messages are cut to their first 500 characters; the date is the database server's
            // NOW().
            if (message.Length > 500) { message = message.Substring(0, 500); }
            Execute("INSERT INTO eventlog (Date,MessageTypeId,Message) VALUES (NOW(),@p0,@p1)", (int)messageType, message);
        }

        /// <summary>
        /// Newest first; without a category all messages are read.
        /// </summary>
        public List<LogItem> GetLogItems(eLogMessageTypesCategories? category, int start, int length)
        {
            List<object> values = new List<object>();
            // CategoryFilter adds its parameters first, so start and length take the last two
            // indexes: a category with three types uses @p0 to @p2, then @p3 for start and @p4 for
            // length; without a category they are @p0 and @p1.
            string filter = CategoryFilter(category, values);
            values.Add(start);
            values.Add(length);
            List<LogItem> items = new List<LogItem>();
            // LIMIT offset,count with descending Id gives the page of newest entries starting at
            // start.
            foreach (DataRow row in Select("SELECT Date,MessageTypeId,Message FROM eventlog" + filter + " ORDER BY Id DESC LIMIT @p" + (values.Count - 2) + ",@p" + (values.Count - 1), values.ToArray()).Rows)
            {
                items.Add(new LogItem((DateTime)row["Date"], (eLogMessageTypes)(int)row["MessageTypeId"], (string)row["Message"]));
            }
            return items;
        }

        public int GetRowCountLogItems(eLogMessageTypesCategories? category)
        {
            List<object> values = new List<object>();
            // Uses the same filter as GetLogItems, so the count matches the rows it can page
            // through.
            return Convert.ToInt32(Scalar("SELECT COUNT(*) FROM eventlog" + CategoryFilter(category, values), values.ToArray()));
        }

        private static string CategoryFilter(eLogMessageTypesCategories? category, List<object> values)
        {
            if (!category.HasValue) { return ""; }
            // The NULL entry keeps the IN list valid when the category has no message types; IN
            // (NULL) then matches no row.
            List<string> names = new List<string> { "NULL" };
            foreach (eLogMessageTypes type in General.GetMessageTypesByCategory(category.Value))
            {
                // The parameter index continues from the values already in the list, keeping names
                // and values aligned.
                names.Add("@p" + values.Count);
                values.Add((int)type);
            }
            return " WHERE MessageTypeId IN (" + string.Join(",", names) + ")";
        }
        #endregion

        #region configuration
        /// <summary>
        /// The configuration the control unit runs; null when it never stored one.
        /// </summary>
        public Configuration GetRunningConfigFromDb()
        {
            return GetConfig(RUNNING_CONFIG_ID);
        }

        /// <summary>
        /// The configuration last handed to the control unit by SaveNewConfigToCpu.
        /// </summary>
        public Configuration GetNewConfigFromDb()
        {
            return GetConfig(NEW_CONFIG_ID);
        }

        public void SaveRunningConfig(Configuration configuration)
        {
            SaveConfig(RUNNING_CONFIG_ID, configuration);
        }

        /// <summary>
        /// Stores the configuration as the new one and asks the control unit to take it over.
        /// </summary>
        public Task.eResults SaveNewConfigToCpu(Configuration configuration, bool resetNetwork = false)
        {
            SaveConfig(NEW_CONFIG_ID, configuration);
            // The configuration row is written before the task is created and run with this
            // instance, and the task's result is returned.
            return Task.CreateNewSetNewConfigurationTask(resetNetwork).Execute(this);
        }

        private Configuration GetConfig(int id)
        {
            byte[] value = (byte[])Scalar("SELECT Value FROM config WHERE Id=@p0", id);
            // The stored value is the zipped XML written by SaveConfig.
            return value == null ? null : Configuration.GetConfigFromZippedXml(value);
        }

        private void SaveConfig(int id, Configuration configuration)
        {
            Execute("REPLACE INTO config (Id,Value) VALUES (@p0,@p1)", id, configuration.GetConfigXmlZipped());
        }
        #endregion

        #region disinfection
        /// <summary>
        /// A report without an Id is inserted and gets the new row's Id; otherwise its row is
        /// updated.
        /// </summary>
        public void SaveDisinfection(DisinfectionReport report)
        {
            // One array serves both statements: the insert uses @p0 to @p6 and leaves the Id
            // unused, and the update uses @p7 for the Id.
            object[] values = { report.StartTime, report.EndTime, (int)report.Result, (int)report.MainErrorMessage, report.MainErrorMessageString, (int)report.CurrentDisinfectionMode, report.StartTimeCurrentMode, report.Id };
            if (report.Id < 1)
            {
                // Both statements run in one command on one connection, which LAST_INSERT_ID needs
                // because it is kept per connection; the new Id is written back into the report.
                report.Id = Convert.ToInt32(Scalar("INSERT INTO disinfection (StartTime,EndTime,ResultId,MainErrorMessageId,MainErrorMessage,CurrentModeId,StartTimeCurrentMode) VALUES (@p0,@p1,@p2,@p3,@p4,@p5,@p6);SELECT LAST_INSERT_ID();", values));
            }
            else
            {
                Execute("UPDATE disinfection SET StartTime=@p0,EndTime=@p1,ResultId=@p2,MainErrorMessageId=@p3,MainErrorMessage=@p4,CurrentModeId=@p5,StartTimeCurrentMode=@p6 WHERE Id=@p7", values);
            }
        }

        public void SaveDisinfectionDetail(List<DisinfectionReportDetail> details)
        {
            // Each detail is written on its own connection; REPLACE overwrites a row with the same
            // key.
            foreach (DisinfectionReportDetail d in details)
            {
                Execute("REPLACE INTO disinfectiondetail (DisinfectionId,LanAddress,StartTime,EndTime,ResultId,MainErrorMessageId) VALUES (@p0,@p1,@p2,@p3,@p4,@p5)", d.DisinfectionId, (int)d.LanAddress, d.StartTime, d.EndTime, (int)d.Result, (int)d.MainErrorMessage);
            }
        }

        public DisinfectionReport GetDisinfectionReport(int id)
        {
            // FirstReport turns an empty result into null.
            return FirstReport(Reports("SELECT * FROM disinfection WHERE Id=@p0", id));
        }

        public DisinfectionReport GetLastDisinfectionReport()
        {
            return FirstReport(Reports("SELECT * FROM disinfection ORDER BY Id DESC LIMIT 1"));
        }

        /// <summary>
        /// The running disinfection: its end time is only stored when it is finished.
        /// </summary>
        public DisinfectionReport GetDisinfectionReportCurrentActiveDisinfection()
        {
            return FirstReport(Reports("SELECT * FROM disinfection WHERE EndTime IS NULL ORDER BY Id DESC LIMIT 1"));
        }

        public List<DisinfectionReport> GetDisinfectionReports(int start, int length)
        {
            return Reports("SELECT * FROM disinfection ORDER BY Id DESC LIMIT @p0,@p1", start, length);
        }

        private List<DisinfectionReport> Reports(string sql, params object[] values)
        {
            List<DisinfectionReport> reports = new List<DisinfectionReport>();
            foreach (DataRow row in Select(sql, values).Rows)
            {
                reports.Add(new DisinfectionReport(row));
            }
            return reports;
        }

        private static DisinfectionReport FirstReport(List<DisinfectionReport> reports)
        {
            return reports.Count == 0 ? null : reports[0];
        }

        public List<DisinfectionReportDetail> GetDisinfectionReportDetails(int disinfectionId)
        {
            List<DisinfectionReportDetail> details = new List<DisinfectionReportDetail>();
            // Sorted by LanAddress so the details come back in unit order.
            foreach (DataRow row in Select("SELECT * FROM disinfectiondetail WHERE DisinfectionId=@p0 ORDER BY LanAddress", disinfectionId).Rows)
            {
                details.Add(new DisinfectionReportDetail(row));
            }
            return details;
        }

        /// <summary>
        /// The four Id look-ups give 0 when there is no such report.
        /// </summary>
        public int GetIdNextDisinfection(int disinfectionId)
        {
            // MIN and MAX over no rows give NULL, which Scalar returns as null and Convert.ToInt32
            // turns into 0, so 0 means no such report.
            return Convert.ToInt32(Scalar("SELECT MIN(Id) FROM disinfection WHERE Id>@p0", disinfectionId));
        }

        public int GetIdPreviousDisinfection(int disinfectionId)
        {
            return Convert.ToInt32(Scalar("SELECT MAX(Id) FROM disinfection WHERE Id<@p0", disinfectionId));
        }

        public int GetIdLastDisinfection()
        {
            return Convert.ToInt32(Scalar("SELECT MAX(Id) FROM disinfection"));
        }

        public int GetTotalCountDisinfectionReports()
        {
            return Convert.ToInt32(Scalar("SELECT COUNT(*) FROM disinfection"));
        }
        #endregion

        #region units
        public List<UnitState> GetAllActualStates()
        {
            List<UnitState> states = new List<UnitState>();
            foreach (DataRow row in Select("SELECT LanAddress,StartTime,State FROM unitstate").Rows)
            {
                states.Add(new UnitState(row));
            }
            return states;
        }

        public void SaveActualState(UnitState state)
        {
            // REPLACE keeps one current row per key; the state is stored packed by PackState.
            Execute("REPLACE INTO unitstate (LanAddress,StartTime,State) VALUES (@p0,@p1,@p2)", (int)state.LanAddress, state.StartTime, PackState(state));
        }

        /// <summary>
        /// Stores a state with the consumption since the previous history row.
        /// </summary>
        public void SaveStateHistory(UnitState state, ushort consumption)
        {
            // The consumption is stored as given; GetConsumptionSince sums it.
            Execute("INSERT INTO unitstatehistory (LanAddress,Date,Temperature,State,Consumption) VALUES (@p0,@p1,@p2,@p3,@p4)", (int)state.LanAddress, state.StartTime, state.Temperature, PackState(state), consumption);
        }

        /// <summary>
        /// The state bytes as the 64-bit value the UnitState row constructor unpacks.
        /// </summary>
        private static ulong PackState(UnitState state)
        {
            byte[] bytes = new byte[8];
            // The state bytes go into a zero-filled eight-byte buffer, so fewer bytes leave the
            // high bytes 0; more than eight make CopyTo throw.
            state.GetStateInBytes().CopyTo(bytes, 0);
            // BitConverter uses the machine's byte order: on a little-endian machine the bytes {1,
            // 2} give 0x0201, which is 513.
            return BitConverter.ToUInt64(bytes, 0);
        }

        public decimal GetConsumptionSince(byte lanAddress, DateTime since)
        {
            // SUM over no rows is NULL, which ends up as 0 through Scalar and Convert.ToDecimal.
            return Convert.ToDecimal(Scalar("SELECT SUM(Consumption) FROM unitstatehistory WHERE LanAddress=@p0 AND Date>=@p1", (int)lanAddress, since));
        }

        public void SaveSplashReport(SplashReport report)
        {
            // INSERT IGNORE skips a report whose key already exists instead of failing.
            Execute("INSERT IGNORE INTO splashreport (LanAddress,Date,IsManuel) VALUES (@p0,@p1,@p2)", (int)report.LanAddress, report.Date, report.IsManuelStarted ? 1 : 0);
        }

        public List<SplashReport> GetLastSplashreportPerUnit()
        {
            // Joins each address to its latest date; two reports of one address with the same
            // latest date both come back.
            return SplashReports("SELECT s.* FROM splashreport s JOIN (SELECT LanAddress,MAX(Date) d FROM splashreport GROUP BY LanAddress) m ON m.LanAddress=s.LanAddress AND m.d=s.Date");
        }

        public List<SplashReport> GetSplashReports(byte lanAddress, DateTime start, DateTime end)
        {
            return SplashReports("SELECT * FROM splashreport WHERE LanAddress=@p0 AND Date BETWEEN @p1 AND @p2 ORDER BY Date", (int)lanAddress, start, end);
        }

        private List<SplashReport> SplashReports(string sql, params object[] values)
        {
            List<SplashReport> reports = new List<SplashReport>();
            foreach (DataRow row in Select(sql, values).Rows)
            {
                // The casts expect LanAddress and IsManuel to be read as Int32 columns.
                reports.Add(new SplashReport { LanAddress = (byte)(int)row["LanAddress"], Date = (DateTime)row["Date"], IsManuelStarted = (int)row["IsManuel"] != 0 });
            }
            return reports;
        }
        #endregion

        #region maintenance
        public long GetTotalRowCount()
        {
            long count = 0;
            foreach (string table in tables)
            {
                // The names come from the fixed tables array, and the backticks quote them as
                // identifiers.
                count += Convert.ToInt64(Scalar("SELECT COUNT(*) FROM `" + table + "`"));
            }
            return count;
        }

        /// <summary>
        /// Deletes state history and log rows older than 400 days and tasks older than 7 days.
        /// </summary>
        public void ShrinkDatabaseIfNecesarry()
        {
            // The three row counts are added into one total; the log entry below is written after
            // the old log rows have been deleted.
            int deleted = Execute("DELETE FROM unitstatehistory WHERE Date < NOW() - INTERVAL 400 DAY")
                + Execute("DELETE FROM eventlog WHERE Date < NOW() - INTERVAL 400 DAY")
                + Execute("DELETE FROM task WHERE CreationTime < NOW() - INTERVAL 7 DAY");
            if (deleted > 0)
            {
                WriteLogMessage(deleted.ToString(), eLogMessageTypes.DatabaseShrinked);
            }
        }
        #endregion
    }
}
