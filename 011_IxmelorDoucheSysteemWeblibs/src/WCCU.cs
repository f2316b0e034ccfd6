/*
 * Static entry points that the web pages call to read and change the central unit's settings and
 * to send it commands. Most methods build a fresh StorageManager from the connection string of the
 * current WContext, so a context must have been set by a login or by deserialization first. The
 * methods that take a connectionString argument can run before any context exists. Commands are
 * Task objects made by a factory method and run with Execute against the storage manager, which
 * yields a Task.eResults; tasks that produce data return it as XML or text in ResultString, which
 * is read only after Success. Configuration changes load the running configuration, replace one
 * part of it and write it back through SaveNewConfigToCpu.
 */
using System;
using System.Collections.Generic;
using Ixmelor.DoucheSysteem.Common;
using Ixmelor.DoucheSysteem.Storage;
using Ixmelor.DoucheSysteem.Common.Config;
using Ixmelor.DoucheSysteem.Common.Disinfection;

namespace Ixmelor.DoucheSysteem.Weblibs
{
    /// <summary>
    /// Holds no state of its own, so each call is independent and opens its own StorageManager; the
    /// only shared state is the static WContext.Context read by most methods.
    /// </summary>
    public class WCCU
    {
        public const string WEB_VERSION = "1.0-43";

        /// <summary>
        /// Stores the language as the enum's integer value written as text, which GetLanguage
        /// parses back.
        /// </summary>
        public static void SetLanguage(LH.eLanguages language)
        {
            StorageManager storageManager = new StorageManager(WContext.Context.ConnectionString);
            storageManager.SetSetting(eGeneralSettings.Language, ((int)language).ToString());
        }

        public static void SetLocationName(string locationName)
        {
            StorageManager storageManager = new StorageManager(WContext.Context.ConnectionString);
            storageManager.SetSetting(eGeneralSettings.LocationName, locationName);
        }

        /// <summary>
        /// Reads back the value written by SetLanguage; falls back to Dutch when the setting is
        /// null or empty.
        /// </summary>
        public static LH.eLanguages GetLanguage()
        {
            StorageManager storageManager = new StorageManager(WContext.Context.ConnectionString);
            string language = storageManager.GetSetting(eGeneralSettings.Language);
            
            if (string.IsNullOrEmpty(language))
            {
                return LH.eLanguages.Dutch;
            }
            // int.Parse throws FormatException for non-numeric text, and the cast accepts any
            // integer even when it names no defined language.
            return (LH.eLanguages)int.Parse(language);
            
        }

        public static string GetLocationName()
        {
            StorageManager storageManager = new StorageManager(WContext.Context.ConnectionString);
            return storageManager.GetSetting(eGeneralSettings.LocationName);
           
        }

        /// <summary>
        /// Runs a one-off test notification task for the given message setting; the Task.eResults
        /// from Execute is not passed back, so the caller gets no outcome.
        /// </summary>
        public static void TestNotification(NotificationMessageSetting messageSetting)
        {
            StorageManager storageManager = new StorageManager(WContext.Context.ConnectionString);
            Task task = Task.CreateNewTestNotificationTask(messageSetting); 
            task.Execute(storageManager);
        }

        public static NotificationSettings GetNotificationSettings()
        {
            StorageManager storageManager = new StorageManager(WContext.Context.ConnectionString);
            return storageManager.GetNotificationSettings();
        }

        /// <summary>
        /// Null settings or settings whose Check() fails are rejected before storage is opened, so
        /// nothing is written for invalid input.
        /// </summary>
        public static void SaveNotificationSettings(NotificationSettings notificationSettings)
        {
            if (notificationSettings == null || !notificationSettings.Check())
            {
                throw new Exception("Invalid notificationsettings.");
            }

            StorageManager storageManager = new StorageManager(WContext.Context.ConnectionString);
            storageManager.SaveNotificationSettings(notificationSettings);

            

        }


        /// <summary>
        /// Start and stop each run a single task and return its result unchanged to the caller.
        /// </summary>
        public static Task.eResults StartDisinfection()
        {
            StorageManager storageManager = new StorageManager(WContext.Context.ConnectionString);
            return Task.CreateNewStartDisinfectionTask().Execute(storageManager);
        }

        public static Task.eResults StopDisinfection()
        {
            StorageManager storageManager = new StorageManager(WContext.Context.ConnectionString);
            return Task.CreateNewStopDisinfectionTask().Execute(storageManager);
        }

        /// <summary>
        /// The task returns the firmware list as XML in ResultString; any result other than Success
        /// gives null, so callers must handle null.
        /// </summary>
        public static UCUFirmwareInfoCollection GetUCUFirmwareInfoCollection()
        {
            StorageManager storageManager = new StorageManager(WContext.Context.ConnectionString);
            Task getUCUFirmwareInfoCollectionTask = Task.CreateNewGetUCUFirmwareInfoCollectionTask();
            if (getUCUFirmwareInfoCollectionTask.Execute(storageManager) == Task.eResults.Success)
            {
                return UCUFirmwareInfoCollection.GetUCUFirmwareInfoCollectionFromXml(
                    getUCUFirmwareInfoCollectionTask.ResultString);
            }
            return null;
        }

        public static Task.eResults UpdateFirmwareUCUs()
        {
            StorageManager storageManager = new StorageManager(WContext.Context.ConnectionString);
            Task updateFirmwareTask = Task.CreateNewUpdateFirmwareTask();

            return updateFirmwareTask.Execute(storageManager);
        }

        /// <summary>
        /// Gathers a diagnostic snapshot using an explicit connection string, so it works without a
        /// current context. Each part is read inside its own try block, so one failing source still
        /// leaves the others filled in.
        /// </summary>
        public static CCUDebugInfo GetDebugInfo(string connectionString)
        {
            var storageManager = new StorageManager(connectionString);

            var debugInfo = new CCUDebugInfo();
            // Local time of the snapshot, taken before any of the reads.
            debugInfo.Date = DateTime.Now;
            try
            {
                debugInfo.ItemsInDatabaseCount = storageManager.GetTotalRowCount();
            }
            catch (Exception)
            {
                // -1 marks the row count as unavailable, because a real count is never negative.
                debugInfo.ItemsInDatabaseCount = -1;
            }

            try
            {
                var configuration = storageManager.GetRunningConfigFromDb();
                debugInfo.Groups = configuration.Groups;
                debugInfo.Units = configuration.Units;
                debugInfo.Network = configuration.Network;
            }
            catch (Exception)
            {
                // Only the lists get fallbacks; Network keeps the value CCUDebugInfo starts with.
                debugInfo.Groups = new List<GroupCfg>();
                debugInfo.Units = new List<UnitCfg>();
            }

            try
            {
                var getCCUStateTask = Task.CreateNewGetCCUStateTask();
                // A non-Success result that does not throw leaves CCUState unset; only an
                // exception assigns the empty CCUState.
                if (getCCUStateTask.Execute(storageManager) == Task.eResults.Success)
                {
                    debugInfo.CCUState = CCUState.GetCCUStateFromXml(getCCUStateTask.ResultString);
                }
            }
            catch (Exception)
            {
                debugInfo.CCUState = new CCUState();
            }

            try
            {
                var getHardwareIdTask = Task.CreateNewGetHardwareIdTask();
                if (getHardwareIdTask.Execute(storageManager) == Task.eResults.Success)
                {
                    debugInfo.HardwareId = getHardwareIdTask.ResultString;
                }
                else
                {
                    // On failure the result's enum name is stored instead of an id, so the
                    // snapshot still records why it failed.
                    debugInfo.HardwareId = getHardwareIdTask.Result.ToString();
                }
            }
            catch (Exception)
            {
                // Fixed marker text used when the task throws.
                debugInfo.HardwareId = "Fout";
            }

            return debugInfo;
        }

        /// <summary>
        /// Same parsing as in GetDebugInfo, but any result other than Success gives null instead of
        /// a default state.
        /// </summary>
        public static CCUState GetCCUState()
        {
            StorageManager storageManager = new StorageManager(WContext.Context.ConnectionString);
            Task getCCUStateTask = Task.CreateNewGetCCUStateTask();
            if (getCCUStateTask.Execute(storageManager) == Task.eResults.Success)
            {
                return CCUState.GetCCUStateFromXml(getCCUStateTask.ResultString);
            }
            return null;
        }

        /// <summary>
        /// Changes the password inside the running configuration and sends the whole configuration
        /// back, passing false as the second argument, as SetThermalDisinfectionSettings does;
        /// SetNetworkSettings passes true.
        /// </summary>
        public static Task.eResults ResetPassword(string newPassword)
        {
            StorageManager storageManager = new StorageManager(WContext.Context.ConnectionString);
            Configuration configuration = storageManager.GetRunningConfigFromDb();
            configuration.ResetPassword(newPassword);

            return storageManager.SaveNewConfigToCpu(configuration, false);
        }

        /// <summary>
        /// Uses an explicit connection string, as ShutDown, IsStarted, ResetToDefaultsAndClearAll
        /// and IsActivated do, so these work before a login context exists.
        /// </summary>
        public static Task.eResults Activate(string activationCode, string connectionString)
        {
            StorageManager storageManager = new StorageManager(connectionString);

            Task activateTask = Task.CreateNewActivateCCUTask(activationCode);
            return activateTask.Execute(storageManager);
        }

        public static Task.eResults ShutDown(string connectionString)
        {
            StorageManager storageManager = new StorageManager(connectionString);

            Task shutDownTask = Task.CreateNewShutDownTask();
            return shutDownTask.Execute(storageManager);
        }

         /// <summary>
         /// Exceptions from creating storage or from CcuIsStarted reach the caller unchanged.
         /// </summary>
         public static bool? IsStarted(string connectionString)
        {
            try
            {
                StorageManager storageManager = new StorageManager(connectionString);

                return storageManager.CcuIsStarted();
            }
            catch (Exception)
            {
                throw;
            }
            
        }

        public static Task.eResults ResetToDefaultsAndClearAll(string connectionString)
        {
            StorageManager storageManager = new StorageManager(connectionString);

            Task resetAndClearTask = Task.CreateNewResetToDefaultsAndClearTask();
            return resetAndClearTask.Execute(storageManager);
        }

        /// <summary>
        /// Maps the task result onto three states: Success gives true, Fails gives false, and any
        /// other result gives null, meaning the activation state could not be determined.
        /// </summary>
        public static bool? IsActivated(string connectionString)
        {
            StorageManager storageManager = new StorageManager(connectionString);

            Task getIsActivated = Task.CreateNewCCuIsActivatedTask();
            Task.eResults result = getIsActivated.Execute(storageManager);
            switch (result)
            {

                case Task.eResults.Success:
                    return true;
                case Task.eResults.Fails:
                    return false;
                default:
                    return null;
            }
        }

        public static Task.eResults Reboot()
        {
            StorageManager storageManager = new StorageManager(WContext.Context.ConnectionString);

            Task rebootTask = Task.CreateNewRebootCCUTask();
            return rebootTask.Execute(storageManager);
        }

        /// <summary>
        /// Throws NoRunningConfigFoundException when no running configuration is stored, so the
        /// caller never receives a null network.
        /// </summary>
        public static Network GetNetworkSettings()
        {
            var storageManager = new StorageManager(WContext.Context.ConnectionString);
            var configuration = storageManager.GetRunningConfigFromDb();
            if (configuration == null)
            {
                throw new WGeneral.NoRunningConfigFoundException();
            }
            return configuration.Network;
        }

        /// <summary>
        /// On Success returns the id from ResultString; otherwise returns the result's enum name,
        /// so a string return by itself does not show that the call worked.
        /// </summary>
        public static string GetHardwareId(string connectionString)
        {
            StorageManager storageManager = new StorageManager(connectionString);

            Task getHardwareIdTask = Task.CreateNewGetHardwareIdTask();
            if (getHardwareIdTask.Execute(storageManager) == Task.eResults.Success)
            {
                return getHardwareIdTask.ResultString;
            }
            return getHardwareIdTask.Result.ToString();
        }

        public static Task.eResults SetTime(DateTime newTime)
        {
            StorageManager storageManager = new StorageManager(WContext.Context.ConnectionString);

            Task setTimeTask = Task.CreateNewSetTimeTask(newTime);
            return setTimeTask.Execute(storageManager);
        }

        /// <summary>
        /// Starts a backup only for a login whose signed fields pass Security.IsValidLogin, the
        /// same check as WContext's signed CreateContext. It returns the task's ResultString on
        /// Success and null on any other result.
        /// </summary>
        public static string StartDatabaseBackup(
            string userFullName, string hashUserFullName,
            DateTime expirationDate, string hashExpirationDate,
            string randomString, string hashRandomString,
            eUserLevels userLevel, string hashUserLevel,
            string userName, string hashUserName,
            string hardwareId, string hashHardwareId,
            string hashTotal,
            string connectionString,
            LH.eLanguages language)
        {
            StorageManager storageManager = new StorageManager(connectionString);

            try
            {
                Security.IsValidLogin(userFullName, hashUserFullName,
                    expirationDate, hashExpirationDate, randomString, hashRandomString,
                    userLevel, hashUserLevel, userName, hashUserName,
                    hardwareId, hashHardwareId, hashTotal);
            }
            catch (Exception)
            {
                // The failed attempt is logged under the supplied full name before the exception
                // is rethrown, so it is recorded even though the caller gets the original error.
                storageManager.WriteLogMessage(userFullName, eLogMessageTypes.UserLoginFailed);
                throw;
            }

            Task startDatabaseBackupTask = Task.CreateNewStartDatabaseBackupTask(connectionString);
            if (startDatabaseBackupTask.Execute(storageManager) == Task.eResults.Success)
            {
                return startDatabaseBackupTask.ResultString;
            }
            return null;
        }

        public static Task.eResults Update()
        {
            StorageManager storageManager = new StorageManager(WContext.Context.ConnectionString);
            Task updateTask = Task.CreateNewUpdateTask();
            return updateTask.Execute(storageManager);
        }

        public static DisinfectionReport GetActualDisinfection()
        {
            StorageManager storageManager = new StorageManager(WContext.Context.ConnectionString);

            return storageManager.GetDisinfectionReportCurrentActiveDisinfection();
        }

        /// <summary>
        /// The category, start index and page length are passed unchanged to storage;
        /// GetLogItemCount takes the same category so paging can compute the number of pages.
        /// </summary>
        public static List<LogItem> GetLogItems(eLogMessageTypesCategories? category, int startIndex, int length)
        {
            StorageManager storageManager = new StorageManager(WContext.Context.ConnectionString);
            return storageManager.GetLogItems(category, startIndex, length);
        }

        public static int GetLogItemCount(eLogMessageTypesCategories? category)
        {
            StorageManager storageManager = new StorageManager(WContext.Context.ConnectionString);
            return storageManager.GetRowCountLogItems(category);
        }

        /// <summary>
        /// Replaces only the network part of the running configuration; every result other than
        /// Success collapses to false.
        /// </summary>
        public static bool SetNetworkSettings(Network network)
        { 
            StorageManager storageManager = new StorageManager(WContext.Context.ConnectionString);
            Configuration config = storageManager.GetRunningConfigFromDb();
            if (config == null)
            {
                throw new WGeneral.NoRunningConfigFoundException();
            }
            config.Network = network;
            Task.eResults result = storageManager.SaveNewConfigToCpu(config, true);
            return result == Task.eResults.Success;
        }

        /// <summary>
        /// Returns null when disinfection is switched off. Otherwise the last disinfection report
        /// is passed to the disinfection configuration, which computes today's next start time.
        /// </summary>
        public static DateTime? GetStartTimeNextDisinfection()
        {
            StorageManager storageManager = new StorageManager(WContext.Context.ConnectionString);
     
            Configuration config = storageManager.GetRunningConfigFromDb();
            if (config == null)
            {
                throw new WGeneral.NoRunningConfigFoundException();
            }
            // The UseDisinfection check comes first, so storage is not asked for the last report
            // when disinfection is disabled.
            if (!config.DisinfectionConfig.UseDisinfection)
            {
                return null;
            }

            DisinfectionReport drLastDisinfection = storageManager.GetLastDisinfectionReport();
            DateTime dtNextDisinfection = config.DisinfectionConfig.GetNextDisinfectionTimeToday(drLastDisinfection);

            return dtNextDisinfection;
        }

        public static Task.eResults ResetAllLanAddresses()
        {
            StorageManager storageManager = new StorageManager(WContext.Context.ConnectionString);
            Task resetAllLanAddressesTask = Task.CreateNewResetAllLanAddressesTask();
            return resetAllLanAddressesTask.Execute(storageManager);
        }

        /// <summary>
        /// Replaces the whole DisinfectionConfig object in the running configuration rather than
        /// merging fields, then sends the configuration with false as the second argument.
        /// </summary>
        public static Task.eResults SetThermalDisinfectionSettings(DisinfectionCfg settings)
        {
            StorageManager storageManager = new StorageManager(WContext.Context.ConnectionString);
     
            Configuration config = storageManager.GetRunningConfigFromDb();
            if (config == null)
            {
                throw new WGeneral.NoRunningConfigFoundException();
            }
            config.DisinfectionConfig = settings;
            Task.eResults result = storageManager.SaveNewConfigToCpu(config, false);
            return result;     
        }

        /// <summary>
        /// Reads the disinfection part of the running configuration and throws when none is stored,
        /// matching the other configuration readers.
        /// </summary>
        public static DisinfectionCfg GetThermalDisinfectionSettings()
        {
            StorageManager storageManager = new StorageManager(WContext.Context.ConnectionString);
     
            Configuration config = storageManager.GetRunningConfigFromDb();
            if (config == null)
            {
                throw new WGeneral.NoRunningConfigFoundException();
            }
            return config.DisinfectionConfig;          
        }
    }
}
