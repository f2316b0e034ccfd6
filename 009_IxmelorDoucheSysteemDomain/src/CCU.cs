using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using Ixmelor.DoucheSysteem.Common;
using Ixmelor.DoucheSysteem.Common.Config;
using Ixmelor.DoucheSysteem.Communication;
using Ixmelor.DoucheSysteem.Domain.Units;
using Ixmelor.DoucheSysteem.Storage;

namespace Ixmelor.DoucheSysteem.Domain
{
    /// <summary>
    /// The controller: finds the units on the bus, polls their state in a background thread,
    /// keeps the groups and the running configuration, and drives a thermal disinfection.
    /// </summary>
    public partial class CCU
    {
        public enum eModes
        {
            Init = 0,
            Run = 1,
            Disinfection = 2,
            Stopped = 3
        }

        public class GroupStillInUseException : Exception
        {
            internal GroupStillInUseException(Group group) : base(LH.GetPhrases(eLogMessageTypes.GroupStillInUse))
            {
                Trace.WriteLine(group.Name, ((int)eLogMessageTypes.GroupStillInUse).ToString());
            }
        }

        #region Fields
        /// <summary>
        /// A unit's CurrentState is null after 5 s, and history gaps of 6 s and more earn no
        /// disinfection credit, so every unit is polled once a second.
        /// </summary>
        private const int POLL_INTERVAL_MILLISECONDS = 1000;

        private CommunicationManager communicationManager;
        private StorageManager storageManager;
        private UnitCommunicationModule communicator;
        private List<Unit> lsUnits = new List<Unit>();
        private List<Group> lsGroups = new List<Group>();
        // Guards both lists: the user interface changes them while the poll thread reads them.
        private object objLockUnitsAndGroups = new object();
        // A stop waits for the disinfection step in progress, which would otherwise set its next
        // mode over the stop.
        private object objLockDisinfectionStep = new object();
        // Holds what the units do not: disinfection settings, network, activation and password.
        private Configuration runningConfig;
        private DisinfectionProcess disinfectionProcess;
        private eModes currentRunMode = eModes.Init;
        private Thread thrPoll;
        private volatile bool bStopping;
        #endregion

        public CCU(CommunicationManager communicationManager, StorageManager storageManager, string key)
        {
            if (key != "YOUR_COMMUNICATION_KEY")
                throw new InvalidOperationException("Invalid key.");
            this.communicationManager = communicationManager;
            this.storageManager = storageManager;
            this.communicator = new UnitCommunicationModule(communicationManager);
            StartLog();

            Configuration storedConfig = storageManager != null ? storageManager.GetRunningConfigFromDb() : null;
            runningConfig = storedConfig ?? new Configuration();
            foreach (GroupCfg groupCfg in runningConfig.Groups)
                GetOrAddGroup(groupCfg.Name);

            FindUnits(storedConfig);
            // The unit clocks drive the daily reset of the splash counters and the splash calendar.
            communicationManager.UpdateDatetimeOfAllUnits();
            SaveRunningConfig();

            currentRunMode = eModes.Run;
            thrPoll = new Thread(PollThread);
            thrPoll.IsBackground = true;
            thrPoll.Start();
            StartBackgroundWork();
        }

        #region Discovery
        /// <summary>
        /// Every unit is reset to LAN address 0, then the units are given an address one at a
        /// time; a unit whose serial the stored configuration knows gets its old address back.
        /// Units of the stored configuration that did not answer are built from it.
        /// </summary>
        private void FindUnits(Configuration storedConfig)
        {
            communicationManager.ResetAllLanAddressesToFactoryDefault(false);
            AddUnitsWithoutAddress(storedConfig);

            if (storedConfig != null)
                foreach (UnitCfg unitCfg in storedConfig.Units)
                    if (GetUnitByLanAddress(unitCfg.LanAddress) == null)
                        lock (objLockUnitsAndGroups)
                            lsUnits.Add(Unit.GenerateUnitFromConfig(unitCfg, GetOrAddGroup(unitCfg.Group), communicator));
            lock (objLockUnitsAndGroups)
                lsUnits.Sort();
        }

        /// <summary>
        /// Finds the units on the bus that have no LAN address (added or replaced since the
        /// start), gives each the next free address, or its old one when the running
        /// configuration knows its serial, and adds the new ones. Returns the units added.
        /// </summary>
        public List<Unit> FindNewUnits()
        {
            List<Unit> found = AddUnitsWithoutAddress(GetRunningConfig());
            lock (objLockUnitsAndGroups)
                lsUnits.Sort();
            SaveRunningConfig();
            return found;
        }

        private List<Unit> AddUnitsWithoutAddress(Configuration config)
        {
            List<Unit> found = new List<Unit>();
            int highestLanAddress = 0;
            if (config != null)
                foreach (UnitCfg unitCfg in config.Units)
                    highestLanAddress = Math.Max(highestLanAddress, unitCfg.LanAddress);

            byte[] lastSerialFound = new byte[4];
            byte lanAddress;
            while (highestLanAddress < byte.MaxValue - 1
                && (lanAddress = communicationManager.FindNewUnit((byte)(highestLanAddress + 1), lastSerialFound, config)) != 0)
            {
                highestLanAddress = Math.Max(highestLanAddress, lanAddress);
                // A known unit that lost its address has it back now and stays as it is.
                if (GetUnitByLanAddress(lanAddress) != null)
                    continue;
                Unit unit = Unit.DiscoverUnit(lanAddress, communicator, lsGroups, this, communicator.UseSimulator);
                if (unit == null)
                    continue;
                lastSerialFound = unit.SerialNumber;
                UnitCfg unitCfg = config != null ? config.GetUnitByLanAddress(lanAddress) : null;
                if (unitCfg != null)
                {
                    // The hardware does not hold these settings.
                    unit.ConsumptionPulsesPerLitre = unitCfg.ConsumptionPulsesPerLitre;
                    unit.IsDeleted = unitCfg.IsDeleted;
                    unit.NoThermalDisinfection = unitCfg.NoThermalDisinfection;
                }
                lock (objLockUnitsAndGroups)
                    lsUnits.Add(unit);
                found.Add(unit);
            }
            return found;
        }

        public void ResetAllLanAddressesToFactoryDefault()
        {
            communicationManager.ResetAllLanAddressesToFactoryDefault(false);
        }
        #endregion

        #region Polling
        /// <summary>
        /// Reads every unit's state once a second, stores it when there is a database, then lets
        /// a running disinfection take its next step.
        /// </summary>
        private void PollThread()
        {
            while (!bStopping)
            {
                int iStartTickCount = Environment.TickCount;
                foreach (Unit unit in GetAllUnits())
                {
                    if (bStopping)
                        return;
                    UnitState state = unit.UpdateState();
                    if (state != null && storageManager != null)
                    {
                        try
                        {
                            storageManager.SaveActualState(state);
                        }
                        catch (Exception ex)
                        {
                            Trace.WriteLine("Saving the state of " + unit + " fails: " + ex.Message);
                        }
                    }
                }

                DisinfectionProcess process = disinfectionProcess;
                if (process != null && !bStopping)
                    lock (objLockDisinfectionStep)
                        process.DoOneDisinfectionLoopAction();

                int iRest = POLL_INTERVAL_MILLISECONDS - unchecked(Environment.TickCount - iStartTickCount);
                if (iRest > 0)
                    Thread.Sleep(iRest);
            }
        }

        /// <summary>
        /// Ends the poll thread (and with it a running disinfection's steps) and closes the bus.
        /// </summary>
        public void StopProcess()
        {
            if (bStopping)
                return;
            bStopping = true;
            StopBackgroundWork();
            if (thrPoll != null && thrPoll != Thread.CurrentThread)
                thrPoll.Join(10000);
            currentRunMode = eModes.Stopped;
            communicationManager.Close();
            StopLog();
        }
        #endregion

        #region Disinfection
        public eModes CurrentRunMode
        {
            get { return currentRunMode; }
        }

        public DisinfectionProcess CurrentDisinfectionProcess
        {
            get { return disinfectionProcess; }
        }

        /// <summary>
        /// Starts a thermal disinfection with the running configuration's settings. The poll thread
        /// drives it until it reports ready.
        /// </summary>
        public void StartDisinfection()
        {
            lock (objLockUnitsAndGroups)
            {
                if (disinfectionProcess != null || currentRunMode != eModes.Run)
                    throw new InvalidOperationException("CPU not in run mode. CPU must be in run mode for disinfection.");
                disinfectionProcess = new DisinfectionProcess(this, runningConfig.DisinfectionConfig, storageManager);
                currentRunMode = eModes.Disinfection;
            }
        }

        /// <summary>
        /// The process closes the valves and restores the units before it reports ready.
        /// </summary>
        public void StopDisinfection()
        {
            DisinfectionProcess process = disinfectionProcess;
            if (process != null)
                lock (objLockDisinfectionStep)
                    process.Stop();
        }

        /// <summary>
        /// Called by the process on every step once it is finished.
        /// </summary>
        internal void CurrentDisinfectionReady()
        {
            lock (objLockUnitsAndGroups)
            {
                if (disinfectionProcess != null)
                    SendDisinfectionNotification(disinfectionProcess.DisinfectionReport);
                disinfectionProcess = null;
                if (currentRunMode == eModes.Disinfection)
                    currentRunMode = eModes.Run;
            }
        }
        #endregion

        #region Units
        /// <summary>
        /// The units that are not deleted.
        /// </summary>
        public List<Unit> GetAllUnits()
        {
            return GetUnits(u => !u.IsDeleted);
        }

        public List<Unit> GetAllBCUs()
        {
            return GetUnits(u => !u.IsDeleted && u.UnitType == UnitCfg.eUnitTypes.BCU);
        }

        /// <summary>
        /// Showers and hand basins that are not deleted and not excluded from thermal disinfection.
        /// </summary>
        public List<Unit> GetAllUnitsWhichMustBeDisinfected()
        {
            return GetUnits(u => !u.IsDeleted && !u.NoThermalDisinfection
                && (u.UnitType == UnitCfg.eUnitTypes.Shower || u.UnitType == UnitCfg.eUnitTypes.Handbasin));
        }

        public Unit GetUnitByLanAddress(byte lanAddress)
        {
            List<Unit> units = GetUnits(u => u.LanAddress == lanAddress);
            return units.Count > 0 ? units[0] : null;
        }

        private List<Unit> GetUnits(Predicate<Unit> match)
        {
            lock (objLockUnitsAndGroups)
            {
                return lsUnits.FindAll(match);
            }
        }
        #endregion

        #region Groups
        public List<Group> GetAllGroups()
        {
            lock (objLockUnitsAndGroups)
            {
                return new List<Group>(lsGroups);
            }
        }

        public Group GetGroupByName(string name)
        {
            lock (objLockUnitsAndGroups)
            {
                return lsGroups.Find(g => g.Name == name);
            }
        }

        /// <summary>
        /// False when the name is empty or already in use.
        /// </summary>
        public bool AddGroup(string name)
        {
            Group group = new Group(this);
            group.Name = name;
            lock (objLockUnitsAndGroups)
            {
                if (group.Name == "" || GetGroupByName(group.Name) != null)
                    return false;
                lsGroups.Add(group);
            }
            SaveRunningConfig();
            return true;
        }

        /// <summary>
        /// Renames the group and writes the new name to each of its units.
        /// </summary>
        public void ChangeGroupName(Group group, string name)
        {
            group.Name = name;
            foreach (Unit unit in GetUnits(u => u.Group == group))
                unit.Group = group;
            SaveRunningConfig();
        }

        public void RemoveGroup(Group group)
        {
            lock (objLockUnitsAndGroups)
            {
                if (lsUnits.Exists(u => u.Group == group))
                    throw new GroupStillInUseException(group);
                lsGroups.Remove(group);
            }
            SaveRunningConfig();
        }

        private Group GetOrAddGroup(string name)
        {
            lock (objLockUnitsAndGroups)
            {
                Group group = new Group(this);
                group.Name = name;
                Group existing = GetGroupByName(group.Name);
                if (existing != null)
                    return existing;
                lsGroups.Add(group);
                return group;
            }
        }
        #endregion

        #region Configuration
        /// <summary>
        /// Applies the groups and each known unit's settings (written to the unit), keeps the
        /// other parts and saves the result as the running configuration. A unit that does not
        /// answer leaves the others as they are applied; the first such failure is thrown after
        /// the save.
        /// </summary>
        public void SetConfiguration(Configuration config)
        {
            UnitCommunicationModule.CommunicationWithUnitFailsException unitFailure = null;
            foreach (GroupCfg groupCfg in config.Groups)
                GetOrAddGroup(groupCfg.Name);
            foreach (UnitCfg unitCfg in config.Units)
            {
                Unit unit = GetUnitByLanAddress(unitCfg.LanAddress);
                try
                {
                    if (unit != null)
                        unit.SetNewConfig(unitCfg, string.IsNullOrEmpty(unitCfg.Group) ? null : GetOrAddGroup(unitCfg.Group));
                }
                catch (UnitCommunicationModule.CommunicationWithUnitFailsException ex)
                {
                    unitFailure = unitFailure ?? ex;
                }
            }
            runningConfig.DisinfectionConfig = config.DisinfectionConfig;
            runningConfig.Network = config.Network;
            runningConfig.ActivationCode = config.ActivationCode;
            runningConfig.HashedPassword = config.HashedPassword;
            SaveRunningConfig();
            if (unitFailure != null)
                throw unitFailure;
        }

        /// <summary>
        /// The units' own settings plus the groups and the kept parts.
        /// </summary>
        public Configuration GetRunningConfig()
        {
            Configuration config = new Configuration();
            lock (objLockUnitsAndGroups)
            {
                foreach (Unit unit in lsUnits)
                    config.Units.Add(unit.GetCurrentConfig());
                foreach (Group group in lsGroups)
                    config.Groups.Add(new GroupCfg { Name = group.Name });
            }
            config.DisinfectionConfig = runningConfig.DisinfectionConfig;
            config.Network = runningConfig.Network;
            config.ActivationCode = runningConfig.ActivationCode;
            config.HashedPassword = runningConfig.HashedPassword;
            return config;
        }

        private void SaveRunningConfig()
        {
            if (storageManager != null)
                storageManager.SaveRunningConfig(GetRunningConfig());
        }
        #endregion
    }
}
