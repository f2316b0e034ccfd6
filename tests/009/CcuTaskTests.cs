/*
 * Tests the controller end to end through tasks. Each test builds a Task with one of the
 * CreateNew… factories, runs it with Execute against a StorageManager on a database of its own,
 * and checks the returned eResults and the effect on the simulated units, the stored running
 * configuration, the event log or an outside process. CcuTaskFixture creates the database, lets a
 * caller store data before the controller starts, and builds the CcuTests units over it. Tests
 * that share the class fixture share that controller and its state, so a test that closes a unit
 * or needs a different start builds its own fixture inside a using block.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Ixmelor.DoucheSysteem;
using Ixmelor.DoucheSysteem.Common;
using Ixmelor.DoucheSysteem.Common.Config;
using Ixmelor.DoucheSysteem.Domain;
using Ixmelor.DoucheSysteem.Storage;
using Xunit;

namespace Tests.Domain
{
    /// <summary>
    /// The simulated units of CcuTests under a CCU with a fresh database, shared by the task tests.
    /// </summary>
    public class CcuTaskFixture : IDisposable
    {
        /// <summary>
        /// The random suffix, the first eight characters of an N-format Guid, keeps each fixture's
        /// database apart, so the shared fixture and a test's own fixture can exist at the same
        /// time.
        /// </summary>
        readonly string database = "ixmelor_test_tasks_" + Guid.NewGuid().ToString("N").Substring(0, 8);
        internal readonly StorageManager Sm;
        internal readonly CcuTests Units;

        public CcuTaskFixture() : this(sm => { }) { }

        /// <summary>
        /// The hook runs after the database exists but before CcuTests builds the CCU, so whatever
        /// it stores is already in the database when the controller is created.
        /// </summary>
        internal CcuTaskFixture(Action<StorageManager> beforeStart)
        {
            DisinfectionTests.Admin("CREATE DATABASE " + database);
            Sm = new StorageManager(DisinfectionTests.Server + "Database=" + database + ";");
            beforeStart(Sm);
            Units = new CcuTests(Sm);
        }

        /// <summary>
        /// The units are disposed first, which stops the controller, and only then is its database
        /// dropped.
        /// </summary>
        public void Dispose()
        {
            Units.Dispose();
            DisinfectionTests.Admin("DROP DATABASE IF EXISTS " + database);
        }
    }

    /// <summary>
    /// Commands put in the task table, as the web site and the management program put them, and
    /// answered by the CCU.
    /// </summary>
    public class CcuTaskTests : IClassFixture<CcuTaskFixture>
    {
        readonly StorageManager sm;
        readonly CcuTests units;

        public CcuTaskTests(CcuTaskFixture fixture)
        {
            sm = fixture.Sm;
            units = fixture.Units;
        }

        /// <summary>
        /// The first shower's LAN address, 8 as CcuTests assigns it, is the target of the unit
        /// commands below.
        /// </summary>
        byte Lan { get { return units.Shower1.Unit.LanAddress; } }

        [Fact]
        public void UnitCommandsReachTheUnitAndAnUnknownUnitIsNoCommunication()
        {
            // After each Execute the assertion reads the simulator itself, so a reported Success
            // is checked against the unit's own valve.
            Assert.Equal(Task.eResults.Success, Task.CreateNewStartSplashTask(Lan, 30).Execute(sm));
            Assert.True(units.Shower1.ValveOpen);
            Assert.Equal(Task.eResults.Success, Task.CreateNewStopSplashTask(Lan).Execute(sm));
            Assert.False(units.Shower1.ValveOpen);

            Assert.Equal(Task.eResults.Success, Task.CreateNewSetTemperatureOffsetTask(Lan, 1.5M).Execute(sm));
            Task get = Task.CreateNewGetTemperatureOffsetTask(Lan);
            Assert.Equal(Task.eResults.Success, get.Execute(sm));
            // The offset comes back as text in ResultString: the 1.5M that was set reads as "1.5".
            Assert.Equal("1.5", get.ResultString);

            // LAN address 200 belongs to none of the simulated units (7 to 10), so the task
            // reports no communication.
            Assert.Equal(Task.eResults.Fails_No_Communication_With_Unit, Task.CreateNewStartSplashTask(200, 30).Execute(sm));
            // A shower has no three-way valve: it does not answer.
            Assert.Equal(Task.eResults.Fails_No_Communication_With_Unit, Task.CreateNewOpenThreeWayValveTask(Lan).Execute(sm));
        }

        [Fact]
        public void TheStateOfTheControllerIsAnsweredAsXml()
        {
            Task task = Task.CreateNewGetCCUStateTask();
            Assert.Equal(Task.eResults.Success, task.Execute(sm));
            // The state travels as XML in ResultString. The start date is only required to fall
            // within the last ten minutes, since the shared fixture may have started before this
            // test.
            CCUState state = CCUState.GetCCUStateFromXml(task.ResultString);
            Assert.Equal("1.08", state.DbVersion);
            Assert.True(state.StartDateCCU > DateTime.Now.AddMinutes(-10));
            Assert.Equal(units.Ccu.GetType().Assembly.GetName().Version.ToString(), state.Version);
            Assert.NotNull(state.PacketLossTable);
        }

        [Fact]
        public void ANewConfigurationReachesTheUnitsAndStartsTheScheduledDisinfection()
        {
            // The running configuration is changed and saved as a new one: a 55-second splash time
            // for the first shower, and disinfection starting at the current time of day, so the
            // controller must switch to disinfection within 15 seconds.
            Configuration config = units.Ccu.GetRunningConfig();
            config.GetUnitByLanAddress(Lan).SplashTime = new TimeSpan(0, 0, 55);
            config.DisinfectionConfig = new DisinfectionCfg { UseDisinfection = true, StartTime = DateTime.Now.TimeOfDay };
            // The hand basin's group has no BCU.
            foreach (var unit in units.Ccu.GetAllUnitsWhichMustBeDisinfected())
                if (unit.Group.BCU == null)
                    config.GetUnitByLanAddress(unit.LanAddress).NoThermalDisinfection = true;

            // The new splash time is checked in three places: the result of the save, the
            // simulated unit and the configuration read back from the database.
            Assert.Equal(Task.eResults.Success, sm.SaveNewConfigToCpu(config));
            Assert.Equal(new TimeSpan(0, 0, 55), units.Shower1.Unit.SplashTime);
            Assert.Equal(new TimeSpan(0, 0, 55), sm.GetRunningConfigFromDb().GetUnitByLanAddress(Lan).SplashTime);
            Assert.True(CcuTests.Until(() => units.Ccu.CurrentRunMode == CCU.eModes.Disinfection, 15));
            // Stopping disinfection through a task leaves the shared controller out of that mode
            // for the class's other tests.
            Assert.Equal(Task.eResults.Success, Task.CreateNewStopDisinfectionTask().Execute(sm));
        }

        [Fact]
        public void AUnitOffTheBusLeavesTheRestOfANewConfigurationApplied()
        {
            // The test gets a fixture of its own because it closes the first shower, which the
            // shared fixture's other tests use.
            using (CcuTaskFixture own = new CcuTaskFixture())
            {
                Configuration config = own.Units.Ccu.GetRunningConfig();
                // The showers sort after the hand basin and the BCU; the first of them is off the bus.
                foreach (UnitCfg unit in config.Units.FindAll(u => u.UnitType == UnitCfg.eUnitTypes.Shower))
                    unit.SplashTime = new TimeSpan(0, 0, 50);
                // The start is the next whole hour, so disinfection is stored but not due during
                // the test: at 14:20 it is 15:00, and at 23:20 it wraps to 00:00.
                TimeSpan start = new TimeSpan(DateTime.Now.AddHours(1).Hour, 0, 0);
                config.DisinfectionConfig = new DisinfectionCfg { UseDisinfection = true, StartTime = start };
                own.Units.Shower1.Close();

                // With one shower off the bus the save reports Fails_No_Communication_With_Unit.
                // The checks below show the rest still applied and stored: the second shower has
                // 50 seconds, the disinfection settings are kept, and the closed shower keeps its
                // 10-second splash time from CcuTests.
                Assert.Equal(Task.eResults.Fails_No_Communication_With_Unit, own.Sm.SaveNewConfigToCpu(config));
                Assert.Equal(new TimeSpan(0, 0, 50), own.Units.Ccu.GetAllUnits().Find(u => u.Name == "Douche 2").SplashTime);
                Configuration running = own.Sm.GetRunningConfigFromDb();
                Assert.Equal(new TimeSpan(0, 0, 50), running.Units.Find(u => u.Name == "Douche 2").SplashTime);
                Assert.Equal(new TimeSpan(0, 0, 10), running.GetUnitByLanAddress(own.Units.UnitOf(own.Units.Shower1).LanAddress).SplashTime);
                Assert.True(running.DisinfectionConfig.UseDisinfection);
                Assert.Equal(start, running.DisinfectionConfig.StartTime);
            }
        }

        [Fact]
        public void AStoredUnitOffTheBusKeepsAllItsSettings()
        {
            // This unit exists only in the stored configuration, at LAN address 30, with no
            // simulator behind it. The fixture's hook saves it before the controller starts.
            UnitCfg stored = new UnitCfg(UnitCfg.eUnitTypes.Shower)
            {
                LanAddress = 30, Name = "Douche 30", Group = "Heren", SerialNumber = new byte[] { 1, 2, 3, 30 },
                MaxSplashTimes = 3, RelaisFunction = 2, PID = new byte[] { 4, 5, 6 },
                AutoSplashCalendar = new AutoSplashCalendar { Days = AutoSplashCalendar.DaysOfWeek.Monday }
            };
            Configuration config = new Configuration();
            config.Units.Add(stored);
            using (CcuTaskFixture own = new CcuTaskFixture(s => s.SaveRunningConfig(config)))
            {
                Ixmelor.DoucheSysteem.Domain.Units.Unit unit = own.Units.Ccu.GetUnitByLanAddress(30);
                // The controller's unit for it reports a 24-hour splash report interval, and the
                // configuration read back still holds each value given above.
                Assert.Equal(new TimeSpan(24, 0, 0), unit.SplashReportInterval);
                UnitCfg saved = own.Sm.GetRunningConfigFromDb().GetUnitByLanAddress(30);
                Assert.Equal(3, saved.MaxSplashTimes);
                Assert.Equal(2, saved.RelaisFunction);
                Assert.Equal(new byte[] { 4, 5, 6 }, saved.PID);
                Assert.Equal(AutoSplashCalendar.DaysOfWeek.Monday, saved.AutoSplashCalendar.Days);
            }
        }

        [Fact]
        public void RefusedNetworkSettingsLeaveTheRunningNetwork()
        {
            Configuration config = units.Ccu.GetRunningConfig();
            // The previous network is kept so it can be compared after the refused save.
            Network before = config.Network;
            // A gateway outside the address's subnet: the controller writes nothing.
            config.Network = new Network { HostName = "mcheck.example", IpAddress = "127.0.1.10", Netmask = "255.255.255.0", Gateway = "127.0.2.1", DnsServer1 = "127.0.1.1" };

            // The save is called with its second argument true; it returns Fails, and the database
            // still holds the previous address and gateway.
            Assert.Equal(Task.eResults.Fails, sm.SaveNewConfigToCpu(config, true));
            Network running = sm.GetRunningConfigFromDb().Network;
            Assert.Equal(before.IpAddress, running.IpAddress);
            Assert.Equal(before.Gateway, running.Gateway);
        }

        [Fact]
        public void AMadeUpActivationCodeIsRefusedAndNotStored()
        {
            // The made-up code is refused and nothing is stored under ActivationCode, so the
            // is-activated check fails afterwards as well.
            Assert.Equal(Task.eResults.Fails, Task.CreateNewActivateCCUTask("0123456789ABCDEF0123456789ABCDEF01234567").Execute(sm));
            Assert.Null(sm.GetSetting(eGeneralSettings.ActivationCode));
            Assert.Equal(Task.eResults.Fails, Task.CreateNewCCuIsActivatedTask().Execute(sm));
        }

        [Fact]
        public void TraceLinesWithALogNumberReachTheEventLog()
        {
            // The controller logs CpuStarted with an empty message when it starts.
            Assert.True(Logged(eLogMessageTypes.CpuStarted, ""));
            // Trace.WriteLine takes the message first and the category second. Here the category
            // is a message type's number as text, and the line is logged under that type. A line
            // with the category "Info" does not reach the event log.
            Trace.WriteLine("Douche 1", ((int)eLogMessageTypes.ShowerMayNotInRunningModeIfThreeWayValveIsOpen).ToString());
            Trace.WriteLine("no number", "Info");
            Assert.True(Logged(eLogMessageTypes.ShowerMayNotInRunningModeIfThreeWayValveIsOpen, "Douche 1"));
            Assert.DoesNotContain(sm.GetLogItems(null, 0, 100), l => l.Message == "no number");
        }

        bool Logged(eLogMessageTypes type, string message)
        {
            // True when at least one event log row matches both the type number and the exact
            // message text.
            return sm.GetRecordset("SELECT Id FROM eventlog WHERE MessageTypeId=" + (int)type + " AND Message='" + message + "'").Rows.Count > 0;
        }

        [Fact]
        public void TheControllersMachineAnswersThroughTheLinuxLayer()
        {
            Task id = Task.CreateNewGetHardwareIdTask();
            Assert.Equal(Task.eResults.Success, id.Execute(sm));
            // The hardware id from the task must equal the one the Linux layer returns when asked
            // directly in this process.
            Assert.Equal(Ixmelor.Linux.LinuxSystem.GetSystem().GetHardwareId(), id.ResultString);

            // setting the clock must reach the stand-in of stubs/bin (scripts/test.sh), never this machine's date
            string stubDir = Path.Combine(Path.GetTempPath(), "ixmelor-stub-" + Guid.NewGuid().ToString("N"));
            Assert.Contains("stubs/bin/date", Ixmelor.Linux.LinuxSystem.ExecuteShellCommando("which", "date", 2000)[0]);
            // The test reads the command log ixmelor-commands.log from the directory named by this
            // variable. The finally block clears the variable and removes the directory even when
            // an assertion fails.
            Environment.SetEnvironmentVariable("IXMELOR_STUB_DIR", stubDir);
            try
            {
                // The time must reach date as a formatted command line, and it is logged as
                // TimeReseted with the same text.
                Assert.Equal(Task.eResults.Success, Task.CreateNewSetTimeTask(new DateTime(2030, 1, 2, 3, 4, 5)).Execute(sm));
                Assert.Contains("date +%Y-%m-%d %T -s 2030-01-02 03:04:05", File.ReadAllText(Path.Combine(stubDir, "ixmelor-commands.log")));
                Assert.True(Logged(eLogMessageTypes.TimeReseted, "2030-01-02 03:04:05"));
            }
            finally
            {
                Environment.SetEnvironmentVariable("IXMELOR_STUB_DIR", null);
                if (Directory.Exists(stubDir))
                    Directory.Delete(stubDir, true);
            }
        }

        [Fact]
        public void ATestNotificationIsMailedThroughTheSmtpServer()
        {
            string mailDir = Path.Combine(Path.GetTempPath(), "ixmelor-mail-" + Guid.NewGuid().ToString("N"));
            // FreePort gives a loopback port that the SMTP server is then started on.
            int port = FreePort();
            Process smtp = StartSmtp(mailDir, port);
            try
            {
                // The notification settings point at the local server on that port; the location
                // name is expected at the end of the mail's subject.
                sm.SaveNotificationSettings(new NotificationSettings { SmtpHost = "127.0.0.1", SmtpPortNumber = (ushort)port });
                sm.SetSetting(eGeneralSettings.LocationName, "Sporthal");

                Task task = Task.CreateNewTestNotificationTask(new NotificationMessageSetting { Addresses = "beheer@example.nl" });
                Assert.Equal(Task.eResults.Success, task.Execute(sm));
                // Assert.Single requires exactly one delivered mail in the maildir's new folder,
                // and its recipient header must name the address the task was given.
                string mail = File.ReadAllText(Assert.Single(Directory.GetFiles(Path.Combine(mailDir, "new"))));
                Assert.Contains("X-RcptTo: beheer@example.nl", mail);
                Assert.Contains("Subject: " + LH.GetNotificationSubject(LH.eLanguages.Dutch) + " Sporthal", mail);
            }
            finally
            {
                StopSmtp(smtp, mailDir);
            }
        }

        /// <summary>
        /// The SMTP stand-in: aiosmtpd (Debian package python3-aiosmtpd) keeps each mail in a maildir.
        /// </summary>
        internal static Process StartSmtp(string mailDir, int port)
        {
            // -l sets the listen address and port, and -c names the handler class followed by its
            // argument, the maildir. The wait that follows lets the test send only once the port
            // accepts connections, for up to 10 seconds.
            Process smtp = Process.Start(new ProcessStartInfo("/usr/bin/aiosmtpd", "-n -l 127.0.0.1:" + port + " -c aiosmtpd.handlers.Mailbox " + mailDir) { UseShellExecute = false });
            Assert.True(CcuTests.Until(() => Listens(port), 10));
            return smtp;
        }

        internal static void StopSmtp(Process smtp, string mailDir)
        {
            // Waiting for the exit ensures the server has ended before its maildir is deleted.
            smtp.Kill();
            smtp.WaitForExit();
            if (Directory.Exists(mailDir))
                Directory.Delete(mailDir, true);
        }

        internal static int FreePort()
        {
            // Port 0 lets the system choose a free port; the listener is stopped so that the SMTP
            // server can bind that port.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        static bool Listens(int port)
        {
            try
            {
                // A successful connect means the port listens; a refused one throws
                // SocketException and counts as not listening yet.
                using (TcpClient client = new TcpClient("127.0.0.1", port))
                    return true;
            }
            catch (SocketException)
            {
                return false;
            }
        }
    }
}
