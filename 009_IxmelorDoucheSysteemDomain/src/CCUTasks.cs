/*
 * Runs the controller's side of a command queue stored in the database. TaskThread polls storage,
 * takes each new task once, and passes it to ExecuteTask. ExecuteTask calls the dispatching
 * overload, turns any exception into a failure result, stores the result, and only then runs any
 * deferred action such as a reboot. The dispatcher handles controller-wide tasks first, then tasks
 * that need a known, non-deleted unit. The hardware id read at thread start is shared by the
 * GetHardwareId task and the activation check.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;
using System.Diagnostics;
using System.Globalization;
using System.Threading;
using Ixmelor.DoucheSysteem.Common;
using Ixmelor.DoucheSysteem.Common.Config;
using Ixmelor.DoucheSysteem.Domain.Units;
using Ixmelor.DoucheSysteem.Storage;
using LinuxSystem = Ixmelor.Linux.LinuxSystem;

namespace Ixmelor.DoucheSysteem.Domain
{
    /// <summary>
    /// The CCU's side of the task table: the web site and SaveNewConfigToCpu put a command in it
    /// and wait for its result; a task is only seen while it is younger than 2 s.
    /// </summary>
    public partial class CCU
    {
        /// <summary>
        /// The pause after every poll, whether or not a task was found, so at most one task is
        /// picked up each 500 ms.
        /// </summary>
        private const int TASK_POLL_INTERVAL_MILLISECONDS = 500;
        // The controller's own machine; these tasks only run through the Linux layer (012).
        private LinuxSystem linux = LinuxSystem.GetSystem();
        /// <summary>
        /// Null when reading the id failed at thread start. IsActivated then returns false for
        /// every code, while the GetHardwareId task tries to read the id again.
        /// </summary>
        private string strHardwareId;
        // Tasks that run on a thread of their own stay open a while; they are started once.
        private HashSet<long> hsStartedTaskIds = new HashSet<long>();

        /// <summary>
        /// Loops until bStopping is set. The hardware id is read once before the first poll, so
        /// activation checks do not read it again.
        /// </summary>
        private void TaskThread()
        {
            try
            {
                strHardwareId = linux.GetHardwareId();
            }
            catch (LinuxSystem.GenerateHardwareIdFailedException ex)
            {
                Trace.WriteLine("No hardware id: " + ex.Message);
            }

            while (!bStopping)
            {
                try
                {
                    // At most one task is taken per pass of the loop.
                    Task task = Task.GetTaskWhichMustBeExecuted(storageManager);
                    // HashSet.Add returns false for an id already recorded, so a task that storage
                    // returns again, for example one still running on its own thread, is skipped.
                    if (task != null && hsStartedTaskIds.Add(task.Id))
                    {
                        // Backup and UCU firmware update run on a background thread so polling
                        // goes on meanwhile, and IsBackground keeps them from holding the process
                        // open. Every other task runs inline, so a slow one delays the next poll.
                        if (task.TaskType == Task.eTasksTypes.StartDatabaseBackup || task.TaskType == Task.eTasksTypes.UpdateFirmwareUCU)
                            new Thread(() => ExecuteTask(task)) { IsBackground = true }.Start();
                        else
                            ExecuteTask(task);
                    }
                    // Bounds the set. After 1000 ids every recorded id is forgotten, and a task
                    // returned again after that point is treated as new.
                    if (hsStartedTaskIds.Count > 1000)
                        hsStartedTaskIds.Clear();
                }
                catch (Exception ex)
                {
                    // Failures in storage, or in an inline task's result write, are traced here
                    // and the loop goes on; the sleep still happens.
                    Trace.WriteLine("Task table: " + ex.Message);
                }
                Thread.Sleep(TASK_POLL_INTERVAL_MILLISECONDS);
            }
        }

        /// <summary>
        /// Answers the task with Success and the result text, Fails_No_Communication_With_Unit
        /// when its unit is unknown or does not answer, Fails otherwise. Tasks that end the
        /// process or the machine answer first.
        /// </summary>
        private void ExecuteTask(Task task)
        {
            // Tasks that produce no text are stored with an empty result.
            string result = "";
            // Set only by tasks that stop the process, restart or power off the machine, or reset
            // it. It runs after SetResult, so the waiting caller reads Success before that
            // happens.
            Action afterResult = null;
            Task.eResults outcome;
            try
            {
                // The dispatcher can set result and afterResult and then still throw; result is
                // still stored with the failure, but afterResult is run only if the dispatcher
                // returns.
                outcome = ExecuteTask(task, ref result, ref afterResult);
            }
            catch (UnitCommunicationModule.CommunicationWithUnitFailsException)
            {
                // Caught before the general Exception handler, so a unit that does not answer is
                // reported apart from other failures.
                outcome = Task.eResults.Fails_No_Communication_With_Unit;
            }
            catch (Exception ex)
            {
                Trace.WriteLine(task.TaskType + " fails: " + ex.Message);
                outcome = Task.eResults.Fails;
            }
            // Reached on every path, success or failure. If it throws, afterResult is skipped and
            // the exception goes to the caller's catch.
            task.SetResult(outcome, storageManager, result);
            if (afterResult != null)
                afterResult();
        }

        private Task.eResults ExecuteTask(Task task, ref string result, ref Action afterResult)
        {
            // A deleted unit counts as unknown, so unit tasks for it give
            // Fails_No_Communication_With_Unit.
            Unit unit = GetUnitByLanAddress(task.LanAddress);
            if (unit != null && unit.IsDeleted)
                unit = null;
            // Controller-wide tasks: each case returns, so none of them depends on the task's unit
            // existing.
            switch (task.TaskType)
            {
                case Task.eTasksTypes.SetNewConfiguration:
                    // A Parameter2 of 1 also writes the network settings; any other value keeps
                    // the running network.
                    return SetNewConfigurationFromDb(task.Parameter2 == 1);
                case Task.eTasksTypes.StartDisinfection:
                    StartDisinfection();
                    return Task.eResults.Success;
                case Task.eTasksTypes.StopDisinfection:
                    // Stopping with no disinfection running is a failure, not a no-op.
                    if (disinfectionProcess == null)
                        return Task.eResults.Fails;
                    StopDisinfection();
                    return Task.eResults.Success;
                case Task.eTasksTypes.GetCCUState:
                    result = GetCCUState().GetCCUStateXml();
                    return Task.eResults.Success;
                case Task.eTasksTypes.GetUCUFirmwareInfoCollection:
                    result = GetUCUFirmwareInfoCollection().GetUCUFirmwareInfoCollectionXml();
                    return Task.eResults.Success;
                case Task.eTasksTypes.UpdateFirmwareUCU:
                    return UpdateFirmwareUCU();
                case Task.eTasksTypes.ResetAllLanAddresses:
                    Log(eLogMessageTypes.ResetLanAddresses, "");
                    FindUnits(GetRunningConfig());
                    return Task.eResults.Success;
                case Task.eTasksTypes.CCU_IsActivated:
                    // The stored setting wins; the running configuration's code is used only when
                    // the setting is null.
                    return IsActivated(storageManager.GetSetting(eGeneralSettings.ActivationCode) ?? runningConfig.ActivationCode) ? Task.eResults.Success : Task.eResults.Fails;
                case Task.eTasksTypes.Activate_CCU:
                    return Activate(task.Parameter1);
                case Task.eTasksTypes.TestNotification:
                    return SendNotification(eNotificationTypes.Test, task.Parameter1, new List<string>()) ? Task.eResults.Success : Task.eResults.Fails;
                case Task.eTasksTypes.Do_Ucu_Custom_Command:
                    // Tokens split on spaces and commas are parsed as hex bytes, so "A0,1 2" gives
                    // 0xA0, 0x01, 0x02. A token that is not hex, or above FF, throws and the task
                    // fails.
                    byte[] b = Array.ConvertAll(task.Parameter1.Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries), s => byte.Parse(s, NumberStyles.HexNumber));
                    // Exactly seven or eight bytes. With seven, the eighth argument is passed as
                    // null.
                    if (b.Length != 7 && b.Length != 8)
                        return Task.eResults.Fails;
                    result = communicationManager.SendCustomCommand(b[0], b[1], b[2], b[3], b[4], b[5], b[6], b.Length == 8 ? b[7] : (byte?)null);
                    return Task.eResults.Success;
                case Task.eTasksTypes.GetHardwareId:
                    // A failed read here throws and the task answers Fails.
                    result = strHardwareId ?? linux.GetHardwareId();
                    return Task.eResults.Success;
                case Task.eTasksTypes.SetTime:
                    // The order is: stop the time server, set the clock, send the new time to all
                    // units, then log it in a fixed culture-independent format.
                    linux.StopTimeServer();
                    linux.SetSystemTime(task.Parameter3);
                    communicationManager.UpdateDatetimeOfAllUnits();
                    Log(eLogMessageTypes.TimeReseted, task.Parameter3.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture));
                    return Task.eResults.Success;
                case Task.eTasksTypes.StartDatabaseBackup:
                    // Parses the connection string to take its Database value; a string without
                    // that key throws, and the task fails.
                    DbConnectionStringBuilder connection = new DbConnectionStringBuilder { ConnectionString = task.Parameter1 };
                    result = new Ixmelor.Linux.DatabaseBackup((string)connection["Database"], General.RetrieveUsername(task.Parameter1), General.RetrievePassword(task.Parameter1)).Backup();
                    return Task.eResults.Success;
                case Task.eTasksTypes.RebootCCU:
                    // Deferred, so Success is stored before logging, stopping the process and
                    // rebooting.
                    afterResult = () => { Log(eLogMessageTypes.Reboot, ""); StopProcess(); linux.Reboot(); };
                    return Task.eResults.Success;
                case Task.eTasksTypes.ShutDown:
                    afterResult = () => { Log(eLogMessageTypes.Shutdown, ""); StopProcess(); linux.ShutDown(); };
                    return Task.eResults.Success;
                case Task.eTasksTypes.Update:
                    // Unlike reboot and shutdown, this does not call StopProcess before handing
                    // over to the Linux layer.
                    afterResult = () => { Log(eLogMessageTypes.Update, ""); linux.Update(); };
                    return Task.eResults.Success;
                case Task.eTasksTypes.ResetToDefaultsAndClear:
                    // The caller reads the result before the factory reset empties the task table.
                    afterResult = () => { Thread.Sleep(1000); Log(eLogMessageTypes.ResetAndClearToDefaults, ""); StopProcess(); linux.ResetToFactoryDefaults(); };
                    return Task.eResults.Success;
            }

            // Everything below acts on one unit and needs it to be known and not deleted.
            if (unit == null)
                return Task.eResults.Fails_No_Communication_With_Unit;
            switch (task.TaskType)
            {
                case Task.eTasksTypes.StartSplash:
                    // Parameter2 is capped at 255 before the byte cast, so 300 becomes 255.
                    unit.StartSplashing((byte)Math.Min(task.Parameter2, byte.MaxValue));
                    break;
                case Task.eTasksTypes.StartPulsingSplash:
                    // Parameter2 is the duration in seconds, as for StartSplash; the pulse is the
                    // management program's 2 s.
                    unit.StartSplashing((byte)Math.Min(task.Parameter2, byte.MaxValue), 2, false);
                    break;
                case Task.eTasksTypes.StopSlash:
                    unit.StopSplashing(false);
                    break;
                case Task.eTasksTypes.StartRunningMode:
                    // Read once into a local so the null check and IsCurrentlyDisinfecting use the
                    // same object.
                    DisinfectionProcess process = disinfectionProcess;
                    // Running mode is refused while this unit is being disinfected.
                    if (process != null && process.IsCurrentlyDisinfecting(unit.LanAddress))
                        return Task.eResults.Fails;
                    unit.StartRunningMode();
                    break;
                case Task.eTasksTypes.StopRunningMode:
                    unit.StopRunningMode(false);
                    break;
                case Task.eTasksTypes.OpenThreeWayValve:
                    unit.OpenThreeWayValve();
                    break;
                case Task.eTasksTypes.CloseThreeWayValve:
                    unit.CloseThreeWayValve();
                    break;
                case Task.eTasksTypes.GetTemperatureOffset:
                    // Invariant culture keeps '.' as the decimal separator, the same format that
                    // SetTemperatureOffset parses.
                    result = unit.GetTemperatureOffset().ToString(CultureInfo.InvariantCulture);
                    break;
                case Task.eTasksTypes.SetTemperatureOffset:
                    // Parameter1 such as "1.5" gives 1.5m; text that does not parse throws, and
                    // the task fails.
                    unit.SetTemperatureOffset(decimal.Parse(task.Parameter1, CultureInfo.InvariantCulture));
                    Log(eLogMessageTypes.UnitTemperatureOffsetChanged, unit + " " + task.Parameter1);
                    break;
                case Task.eTasksTypes.GetFirmwareVersion:
                    FirmwareVersion version = unit.GetFirmwareVersion();
                    // A missing version is reported as no communication, not as a general failure.
                    if (version == null)
                        return Task.eResults.Fails_No_Communication_With_Unit;
                    result = version.ToString();
                    break;
                case Task.eTasksTypes.DeleteUnit:
                    // The unit is only marked as deleted and then saved; from then on lookups at
                    // the top of this method treat it as unknown.
                    unit.IsDeleted = true;
                    SaveRunningConfig();
                    Log(eLogMessageTypes.UnitDeleted, unit.ToString());
                    break;
                case Task.eTasksTypes.ReplaceUnit:
                    // Parameter2 holds the replacement's LAN address. It must be a known unit
                    // other than the one being replaced.
                    Unit newUnit = GetUnitByLanAddress((byte)task.Parameter2);
                    if (newUnit == null || newUnit == unit)
                        return Task.eResults.Fails;
                    // Built before the change, so the log names both units as they were.
                    string replaced = unit + " -> " + newUnit;
                    // The replacement takes the old unit's configuration and group first, and only
                    // then is the old unit marked deleted and saved.
                    newUnit.SetNewConfig(unit.GetCurrentConfig(), unit.Group);
                    unit.IsDeleted = true;
                    SaveRunningConfig();
                    Log(eLogMessageTypes.UnitReplaced, replaced);
                    break;
                case Task.eTasksTypes.CalibrateWaterConsumption:
                    // The history holds litres counted with the current pulses per litre.
                    decimal counted = storageManager.GetConsumptionSince(unit.LanAddress, task.Parameter3);
                    decimal litres = decimal.Parse(task.Parameter1, CultureInfo.InvariantCulture);
                    // Both amounts must be positive; this also keeps the division below from
                    // dividing by zero.
                    if (counted <= 0 || litres <= 0)
                        return Task.eResults.Fails;
                    // Example: 100 pulses per litre counted 50 l where 40 l were measured, so 100
                    // × 50 / 40 = 125 pulses per litre. Math.Round on a decimal rounds midpoints
                    // to even.
                    unit.ConsumptionPulsesPerLitre = (int)Math.Round(unit.ConsumptionPulsesPerLitre * counted / litres);
                    SaveRunningConfig();
                    break;
                default:
                    // Task types handled by neither switch fail.
                    return Task.eResults.Fails;
            }
            return Task.eResults.Success;
        }

        /// <summary>
        /// Runs the configuration last handed over with SaveNewConfigToCpu; with resetNetwork the
        /// controller's network settings are written from it too, and network settings that the
        /// controller refuses leave the running network as it was.
        /// </summary>
        private Task.eResults SetNewConfigurationFromDb(bool resetNetwork)
        {
            try
            {
                Configuration config = storageManager.GetNewConfigFromDb();
                // The network is written only when requested; a refused write turns into
                // networkRefused.
                bool networkRefused = resetNetwork && !SaveNetwork(config.Network);
                if (networkRefused)
                    config.Network = runningConfig.Network;
                SetConfiguration(config);
                if (networkRefused)
                    throw new InvalidOperationException("The network settings are not saved.");
                Log(eLogMessageTypes.NewConfigurationSet, "");
                return Task.eResults.Success;
            }
            catch (Exception ex)
            {
                Log(eLogMessageTypes.NewConfigurationSetFails, ex.Message);
                // Rethrown after logging, so ExecuteTask stores Fails.
                throw;
            }
        }

        private bool SaveNetwork(Network network)
        {
            Ixmelor.Linux.Network settings = linux.NetworkSettings;
            settings.HostName = network.HostName;
            // With DHCP on, only the host name and the flag are written; the addresses are written
            // only for a static setup, and only DnsServer1 of the DNS entries.
            settings.UseDHCP = network.ObtainAnIpAddressAutomatically;
            if (!network.ObtainAnIpAddressAutomatically)
            {
                settings.Ipddress = Network.ConvertStringToIpAddress(network.IpAddress);
                settings.SubnetMask = Network.ConvertStringToIpAddress(network.Netmask);
                settings.Gateway = Network.ConvertStringToIpAddress(network.Gateway);
                settings.Dns = Network.ConvertStringToIpAddress(network.DnsServer1);
            }
            // The answer for the caller is Save's result; false means the network was refused.
            return settings.Save();
        }

        private CCUState GetCCUState()
        {
            CCUState state = new CCUState();
            state.DbVersion = storageManager.GetDbVersion();
            state.StartDateCCU = dtStartTime;
            state.Version = typeof(CCU).Assembly.GetName().Version.ToString();
            // Always empty here.
            state.WebVersion = "";
            state.PacketLossCount = communicationManager.PacketLoss;
            state.PacketLoss = state.PacketLossCount.ToString();
            state.PacketLossTable = new List<CCUState.PacketLossItem>();
            // Reads from a shallow copy of the table. Each entry's key is cast to byte and its
            // value to long, and any other type throws, which fails the task.
            foreach (DictionaryEntry entry in (Hashtable)communicationManager.PacketLossTable.Clone())
                state.PacketLossTable.Add(new CCUState.PacketLossItem { LanAddress = (byte)entry.Key, PacketLoss = (long)entry.Value });
            // The Linux layer keeps what it read; the disk's free space is read anew.
            Try(() => { linux.Refresh(); return ""; });
            // These two calls are not wrapped in Try, so an exception from either fails the whole
            // GetCCUState task.
            state.IsUsbStickAttached = linux.IsUsbStickAttached();
            state.IsUpdateServerOnline = linux.IsUpdateServerOnline();
            state.DiscInfo = Try(() => linux.PrimaryDisk.ToString());
            state.CpuTemperature = Try(() => linux.GetCpuTemperature().ToString(CultureInfo.InvariantCulture));
            state.CpuUtulizationInfo = Try(() => string.Format(CultureInfo.InvariantCulture, "Total: {0}%, MySql: {1}%, Web server: {2}%, CCU: {3}%",
                linux.GetTotalCpuUtilization(), linux.GetMySqlCpuUtilization(), linux.GetWebServerCpuUtilization(), linux.GetMCheckServerCpuUtilization()));
            return state;
        }

        /// <summary>
        /// Returns the exception's message in place of the value, so one failing reading shows its
        /// error text in its own field and the other fields still fill.
        /// </summary>
        private static string Try(Func<string> read)
        {
            try
            {
                return read();
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        private UCUFirmwareInfoCollection GetUCUFirmwareInfoCollection()
        {
            UCUFirmwareInfoCollection collection = new UCUFirmwareInfoCollection();
            collection.UCUFirmwareInfoObjects = new List<UCUFirmwareInfoCollection.UCUFirmwareInfo>();
            foreach (Unit unit in GetAllUnits())
                collection.UCUFirmwareInfoObjects.Add(new UCUFirmwareInfoCollection.UCUFirmwareInfo
                {
                    LanAddress = unit.LanAddress,
                    Name = unit.Name,
                    Group = unit.GroupName,
                    SerialNumber = unit.SerialNumber,
                    FirmwareVersion = unit.GetFirmwareVersion()
                });
            List<string> available = new List<string>();
            foreach (int generation in new[] { 1, 2 })
                if (GetFirmware(generation) != null)
                    available.Add(generation.ToString());
            // Lists the generations found, for example "1, 2", "2", or an empty string when
            // neither is present.
            collection.UcuFirmwareVersionsAvailableString = string.Join(", ", available.ToArray());
            return collection;
        }

        private byte[] GetFirmware(int generation)
        {
            try
            {
                // Only FirmwareNotFoundException becomes null; any other exception reaches the
                // caller.
                return linux.GetFirmware(generation);
            }
            catch (LinuxSystem.FirmwareNotFoundException)
            {
                return null;
            }
        }

        /// <summary>
        /// Sends each firmware generation that the controller holds to all units; the bus is
        /// held for seconds, so not during a disinfection.
        /// </summary>
        private Task.eResults UpdateFirmwareUCU()
        {
            // Any mode other than Run fails at once, with nothing sent.
            if (currentRunMode != eModes.Run)
                return Task.eResults.Fails;
            bool sent = false;
            foreach (int generation in new[] { 1, 2 })
            {
                byte[] firmware = GetFirmware(generation);
                if (firmware == null)
                    continue;
                communicationManager.SendNewFirmwareToUnit(new UcuFirmware(firmware, (byte)generation), 0);
                sent = true;
            }
            // Success if at least one generation was sent, Fails if the controller held none.
            return sent ? Task.eResults.Success : Task.eResults.Fails;
        }

        /// <summary>
        /// The licence check: an activation code is valid only for this controller's hardware id.
        /// </summary>
        private bool IsActivated(string activationCode)
        {
            // All three conditions must hold; without a hardware id every code is refused.
            return !string.IsNullOrEmpty(activationCode) && strHardwareId != null && Security.CheckHash1(strHardwareId, activationCode);
        }

        private Task.eResults Activate(string activationCode)
        {
            // Checked first, so an invalid code changes nothing.
            if (!IsActivated(activationCode))
                return Task.eResults.Fails;
            // Stored both as a setting and in the running configuration; CCU_IsActivated reads the
            // setting first.
            storageManager.SetSetting(eGeneralSettings.ActivationCode, activationCode);
            runningConfig.ActivationCode = activationCode;
            SaveRunningConfig();
            Log(eLogMessageTypes.CCUActivated, "");
            return Task.eResults.Success;
        }
    }
}
