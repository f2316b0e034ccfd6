/*
 * Tests the CCU's timed work on the shared units of CcuTests. One test starts a local SMTP server
 * and sets a one-hour idle limit on two showers after only one of them has splashed. It then
 * expects one stored splash report and one mail that names the idle shower. The other test waits
 * for the daily upkeep to delete a year-old log line that the fixture wrote before the CCU
 * started.
 */
using System;
using System.Diagnostics;
using System.IO;
using Ixmelor.DoucheSysteem;
using Ixmelor.DoucheSysteem.Common;
using Ixmelor.DoucheSysteem.Common.Config;
using Ixmelor.DoucheSysteem.Common.Disinfection;
using Ixmelor.DoucheSysteem.Domain.Units;
using Ixmelor.DoucheSysteem.Storage;
using Xunit;

namespace Tests.Domain
{
    /// <summary>
    /// The units of CcuTests under a CCU whose database holds a log line of 401 days ago.
    /// </summary>
    public class CcuPeriodicFixture : CcuTaskFixture
    {
        /// <summary>
        /// The insert runs through beforeStart, before CcuTaskFixture builds the CCU, so the old
        /// row is already there when the first daily upkeep runs.
        /// </summary>
        public CcuPeriodicFixture()
            : base(sm => sm.ExecuteQuery("INSERT INTO eventlog (Date,MessageTypeId,Message) VALUES (NOW() - INTERVAL 401 DAY,1,'old')"))
        {
        }
    }

    /// <summary>
    /// The CCU's periodic work: splash reports with the notification of a missing one, and the
    /// daily upkeep.
    /// </summary>
    public class CcuPeriodicTests : IClassFixture<CcuPeriodicFixture>
    {
        readonly StorageManager sm;
        readonly CcuTests units;

        public CcuPeriodicTests(CcuPeriodicFixture fixture)
        {
            sm = fixture.Sm;
            units = fixture.Units;
        }

        [Fact]
        public void TheLastSplashIsStoredAndAUnitWithoutSplashIsNotified()
        {
            string mailDir = Path.Combine(Path.GetTempPath(), "ixmelor-mail-" + Guid.NewGuid().ToString("N"));
            int port = CcuTaskTests.FreePort();
            Process smtp = CcuTaskTests.StartSmtp(mailDir, port);
            try
            {
                NotificationSettings settings = new NotificationSettings { SmtpHost = "127.0.0.1", SmtpPortNumber = (ushort)port };
                settings.NotificationMessageSettings.Add(new NotificationMessageSetting { NotificationType = eNotificationTypes.NoSplashReport, Addresses = "beheer@example.nl" });
                sm.SaveNotificationSettings(settings);
                Unit splashed = units.UnitOf(units.Shower1);
                // This picks the shower that is not Shower1, so exactly one of the two units has
                // splashed.
                Unit idle = units.Ccu.GetAllUnits().Find(u => u.UnitType == UnitCfg.eUnitTypes.Shower && u != splashed);
                DateTime splash = DateTime.Now;
                splashed.StartSplashing(5);
                // a splash after an hour without use: both units keep splash reports
                foreach (Unit unit in new[] { splashed, idle })
                {
                    unit.SplashTimeAfterMaxIdleTimeNoUse = new TimeSpan(0, 0, 10);
                    unit.MaxIdleTimeNoUse = new TimeSpan(1, 0, 0);
                }

                // Mail lands in the maildir's new folder, and the wait gives the CCU up to ten
                // seconds to notice the missing report.
                Assert.True(CcuTests.Until(() => Directory.Exists(Path.Combine(mailDir, "new")) && Directory.GetFiles(Path.Combine(mailDir, "new")).Length > 0, 10));
                // Assert.Single also checks that only one notification was sent.
                string mail = File.ReadAllText(Assert.Single(Directory.GetFiles(Path.Combine(mailDir, "new"))));
                Assert.Contains(idle.Name, mail);
                Assert.DoesNotContain(splashed.Name, mail);
                SplashReport report = Assert.Single(sm.GetLastSplashreportPerUnit());
                Assert.Equal(splashed.LanAddress, report.LanAddress);
                // the unit tells the minute
                Assert.InRange(report.Date, splash.AddMinutes(-1), DateTime.Now);
            }
            finally
            {
                // This runs even when an assert fails, so the server process and its maildir never
                // outlive the test.
                CcuTaskTests.StopSmtp(smtp, mailDir);
            }
        }

        [Fact]
        public void OldLogLinesAreShrunkAwayOnTheFirstDay()
        {
            Assert.True(CcuTests.Until(() => sm.GetRecordset("SELECT Id FROM eventlog WHERE Message='old'").Rows.Count == 0, 10));
            // Exactly one DatabaseShrinked line whose message is '1' must have been logged.
            Assert.Equal(1, sm.GetRecordset("SELECT Id FROM eventlog WHERE MessageTypeId=" + (int)eLogMessageTypes.DatabaseShrinked + " AND Message='1'").Rows.Count);
        }
    }
}
