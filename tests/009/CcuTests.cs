/*
 * Builds a CCU over four simulated units that share one SerialPortSimulator. Its tests check that
 * the controller discovers the units, passes settings and commands to them, raises typed
 * exceptions when a unit stops answering, and manages groups. Each simulator is added to the
 * simulators list as it is created, and the BCU simulator is given its two showers before the CCU
 * is constructed. xUnit creates a new instance for each test, so each test here gets fresh units;
 * CcuTaskFixture reuses the class with a StorageManager. Until is the polling helper that the
 * other test classes call as well.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Ixmelor.DoucheSysteem;
using Ixmelor.DoucheSysteem.Common;
using Ixmelor.DoucheSysteem.Common.Config;
using Ixmelor.DoucheSysteem.Communication;
using Ixmelor.DoucheSysteem.DataCom;
using Ixmelor.DoucheSysteem.Domain;
using Ixmelor.DoucheSysteem.Domain.Simulation;
using Ixmelor.DoucheSysteem.Domain.Units;
using Xunit;

namespace Tests.Domain
{
    /// <summary>
    /// A CCU over simulated units on a SerialPortSimulator, joined as the management program
    /// joins them: one BCU and two showers in group "Heren", one hand basin in "Dames" without BCU.
    /// </summary>
    public class CcuTests : IDisposable
    {
        /// <summary>
        /// The same key goes to the CommunicationManager and to the CCU; a CCU given another key
        /// throws InvalidOperationException, as TheCcuRefusesAWrongKey checks.
        /// </summary>
        internal const string Key = "YOUR_COMMUNICATION_KEY";
        readonly List<UnitSimulator> simulators = new List<UnitSimulator>();
        readonly UnitSimulator bcu, shower1, basin;
        readonly CCU ccu;

        /// <summary>
        /// xUnit uses this constructor, which builds the controller with no storage manager.
        /// </summary>
        public CcuTests() : this(null) { }

        internal CcuTests(Ixmelor.DoucheSysteem.Storage.StorageManager storageManager)
        {
            // All four simulators share this device: LAN addresses 7 to 10, and serial numbers
            // ending in 1 to 4.
            SerialPortSimulator device = new SerialPortSimulator();
            bcu = Add(device, UnitCfg.eUnitTypes.BCU, "Boiler", "Heren", 7, 1);
            shower1 = Add(device, UnitCfg.eUnitTypes.Shower, "Douche 1", "Heren", 8, 2);
            UnitSimulator shower2 = Add(device, UnitCfg.eUnitTypes.Shower, "Douche 2", "Heren", 9, 3);
            basin = Add(device, UnitCfg.eUnitTypes.Handbasin, "Wasbak", "Dames", 10, 4);
            ((BcuSimulator)bcu).AddUnit(shower1);
            ((BcuSimulator)bcu).AddUnit(shower2);
            CommunicationManager cm = new CommunicationManager(new Communicator(device), 2, 6, Key);
            ccu = new CCU(cm, storageManager, Key);
        }

        UnitSimulator Add(iSerialDevice device, UnitCfg.eUnitTypes type, string name, string group, byte lan, byte serial)
        {
            // Each unit starts with a 10-second splash time and 100 consumption pulses per litre;
            // later tests compare against these values.
            UnitSimulator simulator = UnitSimulator.CreateUnitSimulatorFromConfig(new UnitCfg(type)
            {
                Name = name,
                Group = group,
                LanAddress = lan,
                SerialNumber = new byte[] { 1, 2, 3, serial },
                SplashTime = new TimeSpan(0, 0, 10),
                ConsumptionPulsesPerLitre = 100
            }, device, 70);
            simulators.Add(simulator);
            return simulator;
        }

        internal CCU Ccu { get { return ccu; } }
        internal UnitSimulator Bcu { get { return bcu; } }
        internal UnitSimulator Shower1 { get { return shower1; } }

        /// <summary>
        /// The LAN address is the key shared by a simulator and the controller's Unit.
        /// </summary>
        internal Unit UnitOf(UnitSimulator simulator)
        {
            return ccu.GetUnitByLanAddress(simulator.Unit.LanAddress);
        }

        /// <summary>
        /// Polls every 100 ms until the condition holds. It returns false after the deadline
        /// instead of throwing, so callers assert on the result. The condition is evaluated at
        /// least once, even with zero seconds.
        /// </summary>
        internal static bool Until(Func<bool> condition, int seconds)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (!condition())
            {
                if (DateTime.Now > end)
                    return false;
                Thread.Sleep(100);
            }
            return true;
        }

        public void Dispose()
        {
            // The controller is stopped before the simulators it talks to are closed.
            ccu.StopProcess();
            foreach (UnitSimulator simulator in simulators)
                simulator.Close();
        }

        [Fact]
        public void DiscoveryFindsEachUnitWithItsTypeNameAndGroup()
        {
            List<Unit> units = ccu.GetAllUnits();
            Assert.Equal(4, units.Count);
            Unit boiler = UnitOf(bcu);
            Assert.Equal(UnitCfg.eUnitTypes.BCU, boiler.UnitType);
            Assert.Equal("Boiler", boiler.Name);
            Assert.Equal(new byte[] { 1, 2, 3, 1 }, boiler.SerialNumber);
            Unit douche = UnitOf(shower1);
            Assert.Equal(UnitCfg.eUnitTypes.Shower, douche.UnitType);
            Assert.Equal("Douche 1", douche.Name);
            Assert.Equal("Heren", douche.Group.Name);
            Assert.Same(boiler, douche.Group.BCU);
            Assert.Null(UnitOf(basin).Group.BCU);
            // Groups come back sorted by name. Only the boiler is a BCU, and three of the four
            // units must be disinfected.
            Assert.Equal(new[] { "Dames", "Heren" }, ccu.GetAllGroups().ConvertAll(g => g.Name).ToArray());
            Assert.Equal(new[] { boiler }, ccu.GetAllBCUs().ToArray());
            Assert.Equal(3, ccu.GetAllUnitsWhichMustBeDisinfected().Count);
            Assert.Equal(CCU.eModes.Run, ccu.CurrentRunMode);
        }

        [Fact]
        public void TheCcuRefusesAWrongKey()
        {
            Assert.Throws<InvalidOperationException>(() => new CCU(null, null, "wrong"));
        }

        [Fact]
        public void ASettingOfAUnitReachesTheUnitAndReadsBack()
        {
            Unit douche = UnitOf(shower1);
            douche.Name = "Douche 12";
            douche.SplashTime = new TimeSpan(0, 0, 45);
            douche.TemperatureProtectionHighestLimit = 42;
            Assert.Equal("Douche 12", shower1.Unit.Name);
            Assert.Equal(new TimeSpan(0, 0, 45), shower1.Unit.SplashTime);
            Assert.Equal(42, shower1.Unit.TemperatureProtectionHighestLimit);
            // The limit of 60 reads back as 50.
            douche.TemperatureProtectionHighestLimit = 60; // a shower's highest limit is at most 50
            Assert.Equal(50, douche.TemperatureProtectionHighestLimit);

            douche.SetTemperatureOffset(-1.5M);
            Assert.Equal(-1.5M, douche.GetTemperatureOffset());
            douche.SetEnabledSensors(douche, eSensors.Input1 | eSensors.IrSensor);
            Assert.Equal(eSensors.Input1 | eSensors.IrSensor, douche.GetEnabledSensors(douche));

            douche.StartSplashing(30);
            Assert.True(shower1.ValveOpen);
            // The simulator's run mode changes at once, but the Unit's CurrentState follows only
            // after the poll thread reads it.
            douche.StopRunningMode(false);
            Assert.False(shower1.RunMode);
            // The poll thread reads the new state within a second or two.
            Assert.True(Until(() => douche.CurrentState != null && !douche.CurrentState.RunMode && douche.CurrentState.ValveOpen, 5));
        }

        [Fact]
        public void ACommandWithoutAnswerRaisesItsException()
        {
            Unit douche = UnitOf(shower1);
            // A shower has no three-way valve: it does not answer.
            var ex = Assert.Throws<UnitCommunicationModule.CommunicationWithUnitFailsException>(() => douche.OpenThreeWayValve());
            Assert.Same(douche, ex.Unit);

            // Once closed, the shower no longer answers. Each command raises its own exception
            // type carrying the unit, and the failed setter leaves SplashTime at its previous 10
            // seconds.
            shower1.Close();
            Assert.Throws<UnitCommunicationModule.CannotStartUnitException>(() => douche.StartRunningMode());
            Assert.Same(douche, Assert.Throws<UnitCommunicationModule.CannotStopUnitException>(() => douche.StopRunningMode(false)).Unit);
            Assert.Throws<UnitCommunicationModule.CannotSetUnitValveException>(() => douche.StartSplashing(5));
            Assert.Throws<UnitCommunicationModule.CannotSetTempOffsetException>(() => douche.SetTemperatureOffset(1));
            Assert.Throws<UnitCommunicationModule.CommunicationWithUnitFailsException>(() => douche.SplashTime = new TimeSpan(0, 0, 20));
            Assert.Equal(new TimeSpan(0, 0, 10), douche.SplashTime);
        }

        [Fact]
        public void GroupsAreAddedRenamedAndKeptWhileInUse()
        {
            Assert.True(ccu.AddGroup("Personeel"));
            // The name fails when it equals an existing name after trimming, and an empty name
            // fails too.
            Assert.False(ccu.AddGroup(" Personeel "));
            Assert.False(ccu.AddGroup(""));

            Group heren = ccu.GetGroupByName("Heren");
            // The new name reaches both the simulated unit's Group text and the controller Unit's
            // GroupName.
            ccu.ChangeGroupName(heren, "Herendouches");
            Assert.Equal("Herendouches", shower1.Unit.Group);
            Assert.Equal("Herendouches", UnitOf(shower1).GroupName);

            // A group that still has units throws GroupStillInUseException with the translated
            // phrase, and it is not removed.
            Assert.Equal(LH.GetPhrases(eLogMessageTypes.GroupStillInUse), Assert.Throws<CCU.GroupStillInUseException>(() => ccu.RemoveGroup(heren)).Message);
            Assert.Same(heren, ccu.GetGroupByName("Herendouches"));
            ccu.RemoveGroup(ccu.GetGroupByName("Personeel"));
            Assert.Null(ccu.GetGroupByName("Personeel"));
        }
    }
}
