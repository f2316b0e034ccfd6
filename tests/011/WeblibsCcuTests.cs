/*
 * Drives the web layer's unit functions against a running controller built by CcuTests over
 * simulated units, on a fresh database. The constructor creates the database, opens storage,
 * starts the controller and only then logs in, so that the running configuration exists. Dispose
 * stops the controller before dropping the database. Web calls reach the units through the
 * controller, and their effect is checked both on the simulated unit and through the web readers.
 * Those readers see stored states, which trail the units, so the tests poll for them.
 */
using System;
using System.Collections.Generic;
using Ixmelor.DoucheSysteem;
using Ixmelor.DoucheSysteem.Common;
using Ixmelor.DoucheSysteem.Storage;
using Ixmelor.DoucheSysteem.Weblibs;
using Tests.Domain;
using Xunit;

namespace Tests.Weblibs
{
    /// <summary>
    /// The web side against a CCU over simulated units (the set of tests/009: a BCU and two
    /// showers in "Heren", a hand basin in "Dames") on a fresh database; the CCU writes its running
    /// configuration there with the default password.
    /// </summary>
    public class WeblibsCcuTests : IDisposable
    {
        readonly string database = "ixmelor_test_webccu_" + Guid.NewGuid().ToString("N").Substring(0, 8);
        readonly StorageManager sm;
        readonly CcuTests controller;

        public WeblibsCcuTests()
        {
            DisinfectionTests.Admin("CREATE DATABASE " + database);
            string connectionString = DisinfectionTests.Server + "Database=" + database + ";";
            sm = new StorageManager(connectionString);
            controller = new CcuTests(sm);
            WContext.CreateContext("MCheck", "mcheck", connectionString, LH.eLanguages.English);
        }

        public void Dispose()
        {
            // The controller is disposed first so that nothing writes to the database while it is
            // being dropped.
            controller.Dispose();
            DisinfectionTests.Admin("DROP DATABASE IF EXISTS " + database);
        }

        [Fact]
        public void TheUnitListShowsTheSimulatedUnitsWithTheirStates()
        {
            controller.UnitOf(controller.Shower1).StopRunningMode(false);
            // The web reads the run mode from stored states, so the test waits up to five seconds
            // for the stopped mode to appear.
            Assert.True(CcuTests.Until(() => WUnit.GetUnitByLanAddress(controller.Shower1.Unit.LanAddress).RunMode == eRunmodes.Off, 5));

            List<WUnit> units = WUnit.GetAllUnits();
            Assert.Equal(new[] { "Wasbak", "Boiler", "Douche 1", "Douche 2" }, units.ConvertAll(u => u.Name));
            Assert.Equal(new[] { eRunmodes.On, eRunmodes.On, eRunmodes.Off, eRunmodes.On }, units.ConvertAll(u => u.RunMode).ToArray());
            // The third argument, 0, compares the temperatures to zero decimal places.
            Assert.Equal(controller.Bcu.Temperature, units[1].LastMeasurement.Value, 0);
            Assert.Equal(DateTime.Now, units[2].LastMeasurementTime, TimeSpan.FromSeconds(5));
        }

        [Fact]
        public void ASplashStartedAndStoppedFromTheWebReachesTheSimulatedUnit()
        {
            byte lan = controller.Shower1.Unit.LanAddress;
            Assert.Equal(Task.eResults.Success, WUnit.StartSplashing(lan, 30));
            // The valve on the simulated unit is already open when StartSplashing returns, while
            // the stored valve state lags behind and must be polled.
            Assert.True(controller.Shower1.ValveOpen);
            Assert.True(CcuTests.Until(() => WUnit.GetUnitByLanAddress(lan).ValveState == eValveStates.Open, 5));
            Assert.Equal(Task.eResults.Success, WUnit.StopSplashing(lan));
            Assert.False(controller.Shower1.ValveOpen);
        }

        [Fact]
        public void AUnitRenamedOnTheWebIsSavedThroughTheControllerToTheUnit()
        {
            WUnit douche = WUnit.GetUnitByLanAddress(controller.Shower1.Unit.LanAddress);
            douche.Name = "Douche <12>";
            Assert.Equal(Task.eResults.Success, WUnit.Save(new List<WUnit> { douche }));
            // The angle brackets are stripped before saving, and the unit's stored name is
            // compared after Trim.
            Assert.Equal("Douche 12", controller.Shower1.Unit.Name.Trim());
            Assert.Equal("Douche 12", WUnit.GetUnitByLanAddress(douche.LanAddress).Name);
        }
    }
}
