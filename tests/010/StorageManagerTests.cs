/*
 * Runs the storage layer against a real database that is created fresh for each test. The tests
 * check that opening a fresh database upgrades its schema, and that configurations, tasks, log
 * messages, disinfection reports, settings, unit states and splash reports come back as they were
 * saved. The constructor creates a database under a random name and opens a StorageManager on it,
 * and Dispose drops it. Because xUnit makes one instance per test, every test starts on an empty
 * schema. The task tests play both sides on two threads. One thread stores a task and blocks in
 * Execute or SaveNewConfigToCpu. The other polls GetTaskWhichMustBeExecuted and answers with
 * SetResult, which releases the blocked caller.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading;
using Ixmelor.DoucheSysteem;
using Ixmelor.DoucheSysteem.Common;
using Ixmelor.DoucheSysteem.Common.Config;
using Ixmelor.DoucheSysteem.Common.Disinfection;
using Ixmelor.DoucheSysteem.Storage;
using Tests.Domain;
using Xunit;

namespace Tests.Storage
{
    /// <summary>
    /// Each test class gets a fresh database on the local MariaDB (scripts/db.sh makes the user).
    /// </summary>
    public class StorageManagerTests : IDisposable
    {
        /// <summary>
        /// The "N" format of a Guid gives 32 hex digits without dashes, and the first eight are
        /// kept, for example ixmelor_test_storage_3f2a9c1b. This lets test instances that run side
        /// by side each use their own database.
        /// </summary>
        readonly string database = "ixmelor_test_storage_" + Guid.NewGuid().ToString("N").Substring(0, 8);
        readonly StorageManager sm;

        public StorageManagerTests()
        {
            // The database must exist before the StorageManager opens it. Opening it builds and
            // upgrades the tables and writes the StorageManagerStarted log entry that later tests
            // count on.
            DisinfectionTests.Admin("CREATE DATABASE " + database);
            // Server must end with a semicolon, because only the Database key is appended to it.
            sm = new StorageManager(DisinfectionTests.Server + "Database=" + database + ";");
        }

        public void Dispose()
        {
            // Dropping the whole database means no table or row outlives the test.
            DisinfectionTests.Admin("DROP DATABASE IF EXISTS " + database);
        }

        /// <summary>
        /// Returns the SQL type text that SHOW COLUMNS reports in its Type field. Rows[0] requires
        /// the column to exist.
        /// </summary>
        string ColumnType(string table, string column)
        {
            return sm.GetRecordset("SHOW COLUMNS FROM `" + table + "` LIKE '" + column + "'").Rows[0]["Type"].ToString();
        }

        [Fact]
        public void AFreshDatabaseIsUpgradedTo108()
        {
            // On a fresh database the version must already read 1.08 with no other call made. The
            // following asserts check column types and keys of the upgraded schema, for example an
            // unsigned smallint for Consumption, and unitstate keyed by LanAddress with no Id
            // column.
            Assert.Equal("1.08", sm.GetDbVersion());
            Assert.Equal("mediumblob", ColumnType("config", "Value"));
            Assert.Equal("varchar(250)", ColumnType("task", "Parameter1"));
            Assert.Equal("text", ColumnType("task", "Result"));
            Assert.Equal("datetime", ColumnType("task", "ResultReadedTime"));
            Assert.Equal("smallint(5) unsigned", ColumnType("unitstatehistory", "Consumption"));
            Assert.Equal("PRI", sm.GetRecordset("SHOW COLUMNS FROM unitstate LIKE 'LanAddress'").Rows[0]["Key"]);
            Assert.Empty(sm.GetRecordset("SHOW COLUMNS FROM unitstate LIKE 'Id'").Rows);
            // The upgraded tables start empty, so both readers return empty lists rather than
            // null.
            Assert.Empty(sm.GetAllActualStates());
            Assert.Empty(sm.GetLastSplashreportPerUnit());
        }

        [Fact]
        public void AConfigurationHandedToTheControlUnitIsReadBackAsTheRunningOne()
        {
            // Until a running configuration is saved, the getter returns null rather than a
            // default object.
            Assert.Null(sm.GetRunningConfigFromDb());
            var config = new Configuration { ActivationCode = "abc" };
            config.Groups.Add(new GroupCfg { Name = "Kleedkamer 1" });

            // the control unit's side: take the open task, run the new configuration, answer
            var ccu = new Thread(() =>
            {
                Task task = null;
                // Polls every 100 ms until the main thread has stored the task. The thread is
                // started before SaveNewConfigToCpu is called because that call only returns once
                // the task has a result.
                while (task == null) { Thread.Sleep(100); task = Task.GetTaskWhichMustBeExecuted(sm); }
                Assert.Equal(Task.eTasksTypes.SetNewConfiguration, task.TaskType);
                // The true passed to SaveNewConfigToCpu shows up here as Parameter2 equal to 1.
                Assert.Equal(1, task.Parameter2);
                // The new configuration is saved as the running one before the answer is given, so
                // the read after Join sees it.
                sm.SaveRunningConfig(sm.GetNewConfigFromDb());
                // SetResult is what releases SaveNewConfigToCpu on the main thread. The text
                // "done" ends up in the task's Result column.
                task.SetResult(Task.eResults.Success, sm, "done");
            });
            ccu.Start();

            Assert.Equal(Task.eResults.Success, sm.SaveNewConfigToCpu(config, true));
            // Waits for the control-unit thread to finish before the running configuration is read
            // back.
            ccu.Join();
            var running = sm.GetRunningConfigFromDb();
            Assert.Equal("abc", running.ActivationCode);
            Assert.Equal("Kleedkamer 1", running.Groups[0].Name);
            var row = sm.GetRecordset("SELECT Result, ExecutionTime, ResultReadedTime FROM task").Rows[0];
            Assert.Equal("done", row["Result"]);
            // Once SaveNewConfigToCpu has taken the result, ResultReadedTime is no longer NULL.
            Assert.NotEqual(DBNull.Value, row["ResultReadedTime"]);
        }

        [Fact]
        public void ATaskKeepsTheBackslashesOfItsTexts()
        {
            // The verbatim string holds a backslash before t and another before a quote. The test
            // checks that both reach the other side unchanged instead of becoming a tab or an
            // escaped quote.
            const string connection = @"Server=localhost;Uid=ixmelor;Pwd=a\tb\'c;";
            Task backup = Task.CreateNewStartDatabaseBackupTask(connection);
            Exception error = null;
            // Execute blocks until the task is answered, so it runs on its own thread. Any
            // exception is kept in error and asserted on the test thread.
            var program = new Thread(() => { try { backup.Execute(sm); } catch (Exception e) { error = e; } });
            program.Start();

            // the control unit's side
            Task task = null;
            // Polls for up to five seconds but stops early if Execute threw, so a failure to store
            // the task shows up as the error rather than as a timeout. The assignment inside the
            // lambda leaves the found task in task.
            Assert.True(CcuTests.Until(() => error != null || (task = Task.GetTaskWhichMustBeExecuted(sm)) != null, 5));
            Assert.Null(error);
            Assert.Equal(connection, task.Parameter1);
            // Answering with the parameter itself sends the same text back through the result
            // column, and ResultString is checked after Join.
            task.SetResult(Task.eResults.Success, sm, task.Parameter1);
            program.Join();
            Assert.Equal(connection, backup.ResultString);
        }

        [Fact]
        public void ATaskNobodyAnswersEndsUnsetAfterItsTimeout()
        {
            var started = DateTime.Now;
            // With nobody answering, Execute returns NotResultSet only after its wait has run out.
            // The range of 3.5 to 8 seconds allows for polling delay on a slow host.
            Assert.Equal(Task.eResults.NotResultSet, Task.CreateNewGetHardwareIdTask().Execute(sm));
            Assert.InRange((DateTime.Now - started).TotalSeconds, 3.5, 8);
            // after two seconds the control unit no longer picks it up
            Assert.Null(Task.GetTaskWhichMustBeExecuted(sm));
        }

        [Fact]
        public void LogMessagesAreReadByCategory()
        {
            // The apostrophe checks that quotes in a message survive being written.
            sm.WriteLogMessage("it's 100 rows", eLogMessageTypes.DatabaseShrinked);
            sm.WriteLogMessage("lan 7", eLogMessageTypes.UnitDeleted);

            // The arguments are a start offset and a maximum count. With three rows in all, a
            // start of 2 later leaves exactly one.
            var system = sm.GetLogItems(eLogMessageTypesCategories.System, 0, 10);
            Assert.Equal(2, system.Count); // with StorageManagerStarted, written when the database was opened
            // Index 0 holds this message, which was written after StorageManagerStarted, so items
            // come newest first. Message has a prefix before ": " followed by the text as written.
            Assert.EndsWith(": it's 100 rows", system[0].Message);
            Assert.Equal(2, sm.GetRowCountLogItems(eLogMessageTypesCategories.System));
            Assert.EndsWith(": lan 7", Assert.Single(sm.GetLogItems(eLogMessageTypesCategories.Unit, 0, 10)).Message);
            Assert.Empty(sm.GetLogItems(eLogMessageTypesCategories.Disinfection, 0, 10));
            // A null category counts every row: the two messages written here plus
            // StorageManagerStarted.
            Assert.Equal(3, sm.GetRowCountLogItems(null));
            Assert.Single(sm.GetLogItems(null, 2, 10));
        }

        [Fact]
        public void ADisinfectionReportWithDetailsIsSavedUpdatedAndRead()
        {
            var report = new DisinfectionReport { StartTime = new DateTime(2026, 3, 1, 2, 0, 0), CurrentDisinfectionMode = eDisinfectionProcessModes.Init };
            // The first save inserts the report and fills report.Id. Saving the same object again
            // updates that row, which is why the total later counts two reports, not three.
            sm.SaveDisinfection(report);
            Assert.True(report.Id > 0);
            // A report in Init mode is the current active disinfection. Once it is saved as
            // Finished, the same lookup returns null.
            Assert.Equal(report.Id, sm.GetDisinfectionReportCurrentActiveDisinfection().Id);

            report.EndTime = new DateTime(2026, 3, 1, 2, 40, 0);
            report.Result = eDisinfectionResult.Fails;
            report.MainErrorMessage = eLogMessageTypes.ProblemsHeatingUp;
            report.CurrentDisinfectionMode = eDisinfectionProcessModes.Finished;
            sm.SaveDisinfection(report);
            sm.SaveDisinfectionDetail(new List<DisinfectionReportDetail>
            {
                new DisinfectionReportDetail { DisinfectionId = report.Id, LanAddress = 3, StartTime = report.StartTime, EndTime = report.EndTime.Value, Result = eDisinfectionResult.Success },
                new DisinfectionReportDetail { DisinfectionId = report.Id, LanAddress = 4, StartTime = report.StartTime, EndTime = report.EndTime.Value, Result = eDisinfectionResult.Fails, MainErrorMessage = eLogMessageTypes.ProblemsHeatingUp }
            });

            var read = sm.GetDisinfectionReport(report.Id);
            Assert.Equal(report.EndTime, read.EndTime);
            Assert.Equal(eDisinfectionResult.Fails, read.Result);
            Assert.Equal(eLogMessageTypes.ProblemsHeatingUp, read.MainErrorMessage);
            Assert.Equal(eDisinfectionProcessModes.Finished, read.CurrentDisinfectionMode);
            // StartTimeCurrentMode was never set, so it reads back as null.
            Assert.Null(read.StartTimeCurrentMode);
            Assert.Null(sm.GetDisinfectionReportCurrentActiveDisinfection());
            var details = sm.GetDisinfectionReportDetails(report.Id);
            // The details come back for lan addresses 3 and 4 in that order, and each keeps its
            // own MainErrorMessage.
            Assert.Equal(new byte[] { 3, 4 }, details.ConvertAll(d => d.LanAddress));
            Assert.Equal(eLogMessageTypes.ProblemsHeatingUp, details[1].MainErrorMessage);

            var second = new DisinfectionReport { StartTime = DateTime.Now };
            sm.SaveDisinfection(second);
            Assert.Equal(second.Id, sm.GetLastDisinfectionReport().Id);
            // Next and previous move between report ids. Past the last report there is no next
            // one, and 0 is returned instead of null.
            Assert.Equal(second.Id, sm.GetIdNextDisinfection(report.Id));
            Assert.Equal(0, sm.GetIdNextDisinfection(second.Id));
            Assert.Equal(report.Id, sm.GetIdPreviousDisinfection(second.Id));
            Assert.Equal(2, sm.GetTotalCountDisinfectionReports());
            Assert.Equal(report.Id, sm.GetDisinfectionReports(1, 5)[0].Id);
        }
        [Fact]
        public void SettingsAndNotificationAddressesKeepTheirOwnIds()
        {
            // CcuIsStarted is nullable: null while the setting has never been written, and false
            // once it holds "0".
            Assert.Null(sm.CcuIsStarted());
            sm.SetSetting(eGeneralSettings.CCU_Is_Started, "0");
            Assert.False(sm.CcuIsStarted());

            var settings = new NotificationSettings { SmtpHost = "localhost", SmtpPortNumber = 2525, SmtpUseSSL = true };
            settings.NotificationMessageSettings.Add(new NotificationMessageSetting { NotificationType = eNotificationTypes.DisinfectionSuccessFull, Addresses = "a@b.nl" });
            // Each notification type's addresses are stored as a general setting of their own. A
            // type with no entry reads back as an empty string.
            sm.SaveNotificationSettings(settings);
            Assert.Equal("a@b.nl", sm.GetSetting(eGeneralSettings.Notification_Message_DisinfectionSuccessFull));
            Assert.Equal("", sm.GetSetting(eGeneralSettings.Notification_Message_TcuCriticalTemperature));

            var read = sm.GetNotificationSettings();
            Assert.Equal(eNotificationTypes.DisinfectionSuccessFull, Assert.Single(read.NotificationMessageSettings).NotificationType);
            Assert.Equal(2525, read.SmtpPortNumber);
            Assert.True(read.SmtpUseSSL);
            // Check passes with a host, a port and one addressed message type set.
            Assert.True(read.Check());
        }

        [Fact]
        public void UnitStatesAndSplashReportsAreReadBack()
        {
            var time = new DateTime(2026, 3, 1, 12, 0, 0);
            // Two saves for lan 9 leave a single actual state, because the second replaces the
            // first, in line with unitstate being keyed by LanAddress.
            sm.SaveActualState(new UnitState(9, true, false, false, true, false, true, false, 61.7m, null, null, time));
            sm.SaveActualState(new UnitState(9, false, false, false, false, true, false, false, 20.3m, null, null, time.AddSeconds(3)));
            var state = Assert.Single(sm.GetAllActualStates());
            Assert.Equal(20.3m, state.Temperature);
            Assert.True(state.ThreeWayValveOpen);
            Assert.False(state.IrSensorActive);
            // Every field, including StartTime, comes from the second save.
            Assert.Equal(time.AddSeconds(3), state.StartTime);

            // Two history rows for lan 9 with consumptions 12 and 30 sum to 42 from time on. From
            // a day later there are none, and the sum is 0 rather than null.
            sm.SaveStateHistory(state, 12);
            sm.SaveStateHistory(state, 30);
            Assert.Equal(42m, sm.GetConsumptionSince(9, time));
            Assert.Equal(0m, sm.GetConsumptionSince(9, time.AddDays(1)));

            // The first report is manual on one day. Two identical automatic reports follow on the
            // next day, and the newest date wins as the unit's last report.
            sm.SaveSplashReport(new SplashReport { LanAddress = 9, Date = time, IsManuelStarted = true });
            sm.SaveSplashReport(new SplashReport { LanAddress = 9, Date = time.AddDays(1) });
            sm.SaveSplashReport(new SplashReport { LanAddress = 9, Date = time.AddDays(1) });
            var last = Assert.Single(sm.GetLastSplashreportPerUnit());
            Assert.False(last.IsManuelStarted);
            Assert.Equal(time.AddDays(1), last.Date);
            // The range from time to one hour later holds only the manually started report.
            Assert.True(Assert.Single(sm.GetSplashReports(9, time, time.AddHours(1))).IsManuelStarted);
        }
    }
}
