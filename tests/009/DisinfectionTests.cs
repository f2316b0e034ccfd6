/*
 * Runs a thermal disinfection on the simulated units of CcuTests, with a MySQL database created
 * for each test instance and dropped in Dispose. The first test shows the order the process needs.
 * A start is refused while a unit's group has no BCU, so those units are excluded first. Then the
 * BCU's three-way valve opens, the showers leave run mode, the report and states reach the
 * database, and a stop closes the valve again. The second test drives the whole run with the
 * simulation clock.
 */
using System;
using Ixmelor.DoucheSysteem;
using Ixmelor.DoucheSysteem.Common.Disinfection;
using Ixmelor.DoucheSysteem.Domain;
using Ixmelor.DoucheSysteem.Storage;
using MySqlConnector;
using Xunit;

namespace Tests.Domain
{
    /// <summary>
    /// A thermal disinfection on the simulated units of CcuTests, with its report in a fresh
    /// database. The run to its end takes minutes (see the README), so only its start and its
    /// stop are checked here.
    /// </summary>
    public class DisinfectionTests : IDisposable
    {
        internal const string Server = "Server=localhost;Uid=ixmelor;Pwd=ixmelor;";
        readonly string database = "ixmelor_test_domain_" + Guid.NewGuid().ToString("N").Substring(0, 8);
        readonly StorageManager sm;
        readonly CcuTests units;

        public DisinfectionTests()
        {
            Admin("CREATE DATABASE " + database);
            sm = new StorageManager(Server + "Database=" + database + ";");
            // The CCU is built only after the database exists, because it is handed this
            // StorageManager from the start.
            units = new CcuTests(sm);
        }

        public void Dispose()
        {
            // The CCU stops before its database is dropped.
            units.Dispose();
            Admin("DROP DATABASE IF EXISTS " + database);
        }

        /// <summary>
        /// Connects without a database name, so it can create and drop the test databases.
        /// </summary>
        internal static void Admin(string sql)
        {
            using (var c = new MySqlConnection(Server))
            {
                c.Open();
                new MySqlCommand(sql, c).ExecuteNonQuery();
            }
        }

        [Fact]
        public void ADisinfectionOpensTheBoilerValveSavesItsReportAndStopsOnRequest()
        {
            CCU ccu = units.Ccu;
            // The hand basin's group has no BCU.
            Assert.Throws<DisinfectionProcess.NoValidBcuFoundException>(() => ccu.StartDisinfection());
            // The refused start leaves the CCU in run mode.
            Assert.Equal(CCU.eModes.Run, ccu.CurrentRunMode);
            foreach (var unit in ccu.GetAllUnitsWhichMustBeDisinfected())
                if (unit.Group.BCU == null)
                    unit.NoThermalDisinfection = true;

            ccu.StartDisinfection();
            Assert.Equal(CCU.eModes.Disinfection, ccu.CurrentRunMode);
            Assert.Throws<InvalidOperationException>(() => ccu.StartDisinfection());
            Assert.True(CcuTests.Until(() => units.Bcu.ThreeWayValveOpen, 10));
            Assert.False(units.Shower1.RunMode);
            Assert.True(CcuTests.Until(() => sm.GetDisinfectionReportCurrentActiveDisinfection() != null
                && sm.GetDisinfectionReportCurrentActiveDisinfection().CurrentDisinfectionMode == eDisinfectionProcessModes.OpeningThreeWayValve, 10));
            // The BCU's open three-way valve also appears among the actual states stored in the
            // database.
            Assert.NotNull(sm.GetAllActualStates().Find(s => s.LanAddress == units.Bcu.Unit.LanAddress && s.ThreeWayValveOpen));

            ccu.StopDisinfection();
            Assert.True(CcuTests.Until(() => !units.Bcu.ThreeWayValveOpen, 10));
            Assert.True(CcuTests.Until(() => ccu.CurrentDisinfectionProcess.CurrentMode == eDisinfectionProcessModes.ClosingThreeWayValve, 10));
        }

        /// <summary>
        /// The whole run with the simulation clock, about fourteen minutes: left out of the test
        /// suite (trait Run=Whole; README, "A whole disinfection on simulated units").
        /// </summary>
        [Fact, Trait("Run", "Whole")]
        public void AWholeDisinfectionEndsWithASuccessReport()
        {
            CCU ccu = units.Ccu;
            foreach (var unit in ccu.GetAllUnitsWhichMustBeDisinfected())
                if (unit.Group.BCU == null)
                    unit.NoThermalDisinfection = true;
            // Creating the Simulator starts the simulation clock, and the finally block stops it
            // even when an assert fails.
            Ixmelor.DoucheSysteem.Domain.Simulation.Simulator clock = new Ixmelor.DoucheSysteem.Domain.Simulation.Simulator();
            try
            {
                ccu.StartDisinfection();
                // The process is gone once the run has ended; forty minutes leaves room for a run
                // of about fourteen.
                Assert.True(CcuTests.Until(() => ccu.CurrentDisinfectionProcess == null, 40 * 60));
                Assert.Equal(CCU.eModes.Run, ccu.CurrentRunMode);
                DisinfectionReport report = sm.GetLastDisinfectionReport();
                Assert.Equal(eDisinfectionResult.Success, report.Result);
                Assert.Equal(eDisinfectionProcessModes.Finished, report.CurrentDisinfectionMode);
                // The finished report must hold two detail rows, and Shower1 must be back in run
                // mode afterwards.
                Assert.Equal(2, sm.GetDisinfectionReportDetails(report.Id).Count);
                Assert.True(units.Shower1.RunMode);
            }
            finally
            {
                clock.Stop();
            }
        }
    }
}
