/*
 * Checks the web-side classes (WContext, WCCU, WDisinfectionReportShower, WUnit) against a real
 * database that each test creates for itself. The constructor creates the database and stores a
 * running configuration with a password and six units. It then logs in, so every test starts with
 * a current context on its thread, and Dispose drops the database afterwards. The Report and
 * Detail helpers write disinfection reports and per-shower details through the StorageManager. The
 * tests then check that the web-side reads list, navigate, filter and combine those records as
 * expected.
 */
using System;
using System.Collections.Generic;
using Ixmelor.DoucheSysteem;
using Ixmelor.DoucheSysteem.Common;
using Ixmelor.DoucheSysteem.Common.Config;
using Ixmelor.DoucheSysteem.Common.Disinfection;
using Ixmelor.DoucheSysteem.Storage;
using Ixmelor.DoucheSysteem.Weblibs;
using Tests.Domain;
using Xunit;

namespace Tests.Weblibs
{
    /// <summary>
    /// The web side on a fresh database of its own, whose running configuration has the password
    /// "geheim": a BCU (lan 1), showers 3, 4 and 5, a shower without thermal disinfection (6) and
    /// an FCU (7).
    /// </summary>
    public class WeblibsTests : IDisposable
    {
        /// <summary>
        /// An eight-hex-character random suffix gives every instance its own database; xUnit builds
        /// a new instance per test, so no test sees another's rows.
        /// </summary>
        readonly string database = "ixmelor_test_web_" + Guid.NewGuid().ToString("N").Substring(0, 8);
        readonly string connectionString;
        readonly StorageManager sm;

        public WeblibsTests()
        {
            // The database must exist before the connection string naming it is built and handed
            // to the StorageManager and the login below.
            DisinfectionTests.Admin("CREATE DATABASE " + database);
            connectionString = DisinfectionTests.Server + "Database=" + database + ";";
            sm = new StorageManager(connectionString);
            Configuration config = new Configuration();
            config.ResetPassword("geheim");
            config.DisinfectionConfig.UseDisinfection = true;
            config.Units.Add(Unit(UnitCfg.eUnitTypes.BCU, 1, "Boiler"));
            // Adds showers at lans 3, 4, 5 and 6, which become indexes 1 to 4 after the BCU at
            // index 0.
            for (byte lan = 3; lan <= 6; lan++)
                config.Units.Add(Unit(UnitCfg.eUnitTypes.Shower, lan, "Douche " + lan));
            // Index 4 is the shower at lan 6, so that unit is the one left out of thermal
            // disinfection.
            config.Units[4].NoThermalDisinfection = true;
            config.Units.Add(Unit(UnitCfg.eUnitTypes.FCU, 7, "Doorstroom"));
            // The configuration, including the password set above, is saved before logging in,
            // because CreateContext is checked against this stored password.
            sm.SaveRunningConfig(config);
            // Logs in at user level so the WCCU and WUnit calls in the tests, which take no
            // context argument, find a current context.
            WContext.CreateContext("MCheck", "geheim", connectionString, LH.eLanguages.English);
        }

        static UnitCfg Unit(UnitCfg.eUnitTypes type, byte lan, string name)
        {
            // Every unit is put in group "Heren", which the group filter in the unit test selects
            // on.
            return new UnitCfg(type) { LanAddress = lan, Name = name, Group = "Heren" };
        }

        public void Dispose()
        {
            // Drops the per-instance database once the test is done.
            DisinfectionTests.Admin("DROP DATABASE IF EXISTS " + database);
        }

        [Fact]
        public void AWrongPasswordIsRefusedAndLeavesNoContextTheRightOneLogsIn()
        {
            WContext before = WContext.Context;
            // A wrong password throws InvalidLoginException, and the next assertion shows the
            // thread's current context is left as the same object.
            Assert.Throws<WContext.InvalidLoginException>(() => WContext.CreateContext("MCheck", "fout", connectionString, LH.eLanguages.Dutch));
            Assert.Same(before, WContext.Context);

            // A correct login replaces the current context with the one it returns.
            WContext context = WContext.CreateContext("MCheck", "geheim", connectionString, LH.eLanguages.German);
            Assert.Same(context, WContext.Context);
            Assert.Equal(eUserLevels.User, context.UserLevel);
            // the next request rebuilds it from its XML
            WContext next = WContext.GetContextFromXml(context.GetContextXml());
            Assert.Equal(connectionString, next.ConnectionString);
            Assert.Equal(LH.eLanguages.German, next.Language);
            // A context rebuilt from XML refuses to have its UserLevel raised.
            Assert.Throws<InvalidOperationException>(() => next.UserLevel = eUserLevels.MaintenanceEngineer);
            // a request on another thread has a context of its own
            System.Threading.Thread other = new System.Threading.Thread(() => WContext.GetContextFromXml(context.GetContextXml()));
            other.Start();
            other.Join();
            // Rebuilding on the other thread did not replace this thread's context, so Context is
            // kept per thread.
            Assert.Same(next, WContext.Context);

            // The constructor's login is one of the three Security entries, and neither rebuild
            // from XML adds an entry.
            List<LogItem> log = WCCU.GetLogItems(eLogMessageTypesCategories.Security, 0, 10);
            Assert.Equal(3, log.Count); // two log-ins and the refused one
            Assert.Equal(3, WCCU.GetLogItemCount(eLogMessageTypesCategories.Security));
        }

        [Fact]
        public void LanguageAndLocationAreSavedAndRead()
        {
            // Dutch is read back although the constructor logged in with English, so GetLanguage
            // returns the stored setting, not the context's language.
            Assert.Equal(LH.eLanguages.Dutch, WCCU.GetLanguage());
            WCCU.SetLanguage(LH.eLanguages.Francais);
            WCCU.SetLocationName("Zwembad Oost");
            Assert.Equal(LH.eLanguages.Francais, WCCU.GetLanguage());
            Assert.Equal("Zwembad Oost", WCCU.GetLocationName());
            // The constructor's configuration set UseDisinfection to true.
            Assert.True(WCCU.GetThermalDisinfectionSettings().UseDisinfection);
            // Assert.Throws matches the exact type, so a null argument must raise a plain
            // Exception, not a subclass.
            Assert.Throws<Exception>(() => WCCU.SaveNotificationSettings(null));
        }

        [Fact]
        public void DisinfectionReportsAreListedAndNavigatedWithTheirShowers()
        {
            // The older report succeeded three days ago; the newer one, an hour ago, failed.
            var first = Report(DateTime.Now.AddDays(-3), eDisinfectionResult.Success);
            var last = Report(DateTime.Now.AddHours(-1), eDisinfectionResult.Fails);
            Detail(last, 4, eDisinfectionResult.Success, eLogMessageTypes.NotSet);
            Detail(last, 3, eDisinfectionResult.Fails, eLogMessageTypes.ProblemsHeatingUp);
            // Lan 99 is not in the configuration, so the listing below must leave it out.
            Detail(last, 99, eDisinfectionResult.Success, eLogMessageTypes.NotSet); // no longer configured

            Assert.Equal(2, WDisinfectionReportShower.GetTotalCountDisinfectionReports());
            // Reports are listed newest first.
            Assert.Equal(new[] { last.Id, first.Id }, WDisinfectionReportShower.GetDisinfectionReports(0, 10).ConvertAll(r => r.Id));
            Assert.Equal(last.Id, WDisinfectionReportShower.GetIdLastDisinfection());
            // Previous and next step between the two reports by their start times.
            Assert.Equal(first.Id, WDisinfectionReportShower.GetIdPreviousDisinfection(last.Id));
            Assert.Equal(last.Id, WDisinfectionReportShower.GetIdNextDisinfection(first.Id));

            List<WDisinfectionReportShower> showers = WDisinfectionReportShower.GetDisinfectionReportsShowers(last.Id);
            // Only configured units appear, ordered by lan (3 before 4) although lan 4's detail
            // was saved first.
            Assert.Equal(new[] { "Douche 3", "Douche 4" }, showers.ConvertAll(s => s.WUnit.Name));
            // showers[0] is Douche 3, whose detail failed.
            Assert.Equal(eDisinfectionResult.Fails, showers[0].DisinfectionReportDetail.Result);
            // The older report has no details, so its list is empty.
            Assert.Empty(WDisinfectionReportShower.GetDisinfectionReportsShowers(first.Id));
        }

        [Fact]
        public void UnitsWithoutStateOrTemperatureAndTheLastDisinfectionsVerdict()
        {
            var report = Report(DateTime.Now.AddHours(-1), eDisinfectionResult.Fails);
            Detail(report, 3, eDisinfectionResult.Success, eLogMessageTypes.NotSet);
            Detail(report, 4, eDisinfectionResult.Fails, eLogMessageTypes.ProblemsHeatingUp);
            // Only lans 3 and 7 get a saved state; lans 4, 5 and 6 have none.
            sm.SaveActualState(new UnitState(3, false, false, false, true, false, true, false, 61.5m, null, null, DateTime.Now));
            sm.SaveActualState(new UnitState(7, false, false, false, false, false, false, false, 18m, null, null, DateTime.Now));

            // Add throws on a repeated key, so building this dictionary also checks that
            // GetAllUnits returns each lan once.
            Dictionary<byte, WUnit> units = new Dictionary<byte, WUnit>();
            foreach (WUnit unit in WUnit.GetAllUnits())
                units.Add(unit.LanAddress, unit);

            Assert.Equal(eValveStates.Open, units[3].ValveState);
            Assert.Equal(eRunmodes.Off, units[7].RunMode);
            Assert.Null(units[7].LastMeasurement); // no temperature shown for this type
            // Lan 4 has no saved state, so it shows as not communicating.
            Assert.Equal(eRunmodes.NoCommunication, units[4].RunMode);

            // Lans 3 and 4 take their verdicts from their details in the last report.
            Assert.Equal(eDisinfectionResult.Success, units[3].DisinfectionState);
            Assert.Equal(eDisinfectionResult.Fails, units[4].DisinfectionState);
            Assert.Equal(LH.GetPhrases(eLogMessageTypes.ProblemsHeatingUp), units[4].DisinfectionErrorMessage);
            // Lan 5 has no detail in the report, so it gets the no-data message.
            Assert.Equal(mCheck.DisinfectionNoData, units[5].DisinfectionErrorMessage);
            // Lan 6 is excluded from thermal disinfection, so it has no verdict.
            Assert.Equal(eDisinfectionResult.NotSet, units[6].DisinfectionState);
            // the boiler has no report of its own: it carries the showers' error
            Assert.Equal(eDisinfectionResult.Fails, units[1].DisinfectionState);
            Assert.Equal(units[4].DisinfectionErrorMessage, units[1].DisinfectionErrorMessage);
            // Of the four showers in group "Heren", only lan 3 has a saved state, and it alone is
            // On.
            Assert.Equal(new[] { (byte)3 }, WUnit.GetAllUnits(UnitCfg.eUnitTypes.Shower, "Heren").FindAll(u => u.RunMode == eRunmodes.On).ConvertAll(u => u.LanAddress));
        }

        DisinfectionReport Report(DateTime start, eDisinfectionResult result)
        {
            // Each report is finished and ends 40 minutes after it starts.
            var report = new DisinfectionReport { StartTime = start, EndTime = start.AddMinutes(40), Result = result, CurrentDisinfectionMode = eDisinfectionProcessModes.Finished };
            // The report's Id, read afterwards by Detail and by the assertions, is the one the
            // save leaves on the object.
            sm.SaveDisinfection(report);
            return report;
        }

        void Detail(DisinfectionReport report, byte lan, eDisinfectionResult result, eLogMessageTypes message)
        {
            // Each detail copies the report's times; EndTime.Value relies on Report having set an
            // end time.
            sm.SaveDisinfectionDetail(new List<DisinfectionReportDetail> { new DisinfectionReportDetail { DisinfectionId = report.Id, LanAddress = lan, StartTime = report.StartTime, EndTime = report.EndTime.Value, Result = result, MainErrorMessage = message } });
        }
    }
}
