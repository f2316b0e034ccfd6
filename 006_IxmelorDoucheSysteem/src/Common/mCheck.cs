/*
 * Exposes each entry of the embedded mCheck resource as a read-only static string property, so
 * callers write mCheck.Cancel instead of a key string. All properties follow one pattern: the
 * ResourceManager property creates a single ResourceManager on first use, and each text property
 * passes its own key together with the shared Culture to GetString on every read. No text is
 * cached by this class, so changing Culture changes what the next read returns. The class holds no
 * instance state, and the only state it shares is the manager and the culture.
 */
using System.Globalization;
using System.Resources;

namespace Ixmelor.DoucheSysteem.Common
{
    /// <summary>
    /// Strongly typed access to the program's texts (mCheck.resx: Dutch, with English, German and French beside it).
    /// </summary>
    public class mCheck
    {
        /// <summary>
        /// Stays null until the ResourceManager property is first read, and is assigned once after
        /// that; every text property goes through that property, so no text read sees it null.
        /// </summary>
        static ResourceManager resourceManager;

        /// <summary>
        /// Internal so that only code in this assembly can create an instance. Every member is
        /// static, so an instance carries nothing and callers use the type name.
        /// </summary>
        internal mCheck()
        {
        }

        /// <summary>
        /// Used by every text property below, and also open to callers that need a key not covered
        /// by a property, such as ResourceManager.GetString(key, mCheck.Culture).
        /// </summary>
        public static ResourceManager ResourceManager
        {
            get
            {
                // The base name must equal the embedded resource's full name, which is the
                // namespace plus the resx file name. If the class or namespace is renamed without
                // the resource following it, the first GetString call throws
                // MissingManifestResourceException, and every property below then fails.
                if (resourceManager == null)
                    resourceManager = new ResourceManager("Ixmelor.DoucheSysteem.Common.mCheck", typeof(mCheck).Assembly);
                return resourceManager;
            }
        }

        /// <summary>
        /// Null unless set. With a null culture, ResourceManager.GetString uses the calling
        /// thread's CurrentUICulture. Because this property is static, setting it switches the
        /// language for every thread at once. A culture with no matching resources falls back
        /// through its parent cultures to the neutral resources; for example de-AT is tried first,
        /// then de, then the neutral set.
        /// </summary>
        public static CultureInfo Culture { get; set; }

        /// <summary>
        /// Each property below looks its key up at the moment it is read, never earlier, and
        /// returns null if the key is in none of the resource sets. A key must match its resx entry
        /// exactly, including case as written, so renaming a property does not rename its key.
        /// </summary>
        public static string AutoSplashCalendar { get { return ResourceManager.GetString("AutoSplashCalendar", Culture); } }
        /// <summary>
        /// Short upper-case keys such as BCU, FCU, PID, TCD and TCU are looked up by these exact
        /// letters like every other key.
        /// </summary>
        public static string BCU { get { return ResourceManager.GetString("BCU", Culture); } }
        public static string BlockadeTime { get { return ResourceManager.GetString("BlockadeTime", Culture); } }
        public static string CCUActivated { get { return ResourceManager.GetString("CCUActivated", Culture); } }
        public static string Cancel { get { return ResourceManager.GetString("Cancel", Culture); } }
        public static string CannotCloseThreeWayValve { get { return ResourceManager.GetString("CannotCloseThreeWayValve", Culture); } }
        public static string CannotConnectToSerialDevice { get { return ResourceManager.GetString("CannotConnectToSerialDevice", Culture); } }
        public static string CannotOpenThreeWayValve { get { return ResourceManager.GetString("CannotOpenThreeWayValve", Culture); } }
        public static string CannotSetTempOffset { get { return ResourceManager.GetString("CannotSetTempOffset", Culture); } }
        /// <summary>
        /// Keys whose names end in Exception are plain texts like the rest. Reading them creates or
        /// throws nothing; code elsewhere decides how they are used.
        /// </summary>
        public static string CannotSetThreeStateValveException { get { return ResourceManager.GetString("CannotSetThreeStateValveException", Culture); } }
        public static string CannotSetUnitValveException { get { return ResourceManager.GetString("CannotSetUnitValveException", Culture); } }
        public static string CannotStartUnitException { get { return ResourceManager.GetString("CannotStartUnitException", Culture); } }
        public static string CannotStopUnitException { get { return ResourceManager.GetString("CannotStopUnitException", Culture); } }
        /// <summary>
        /// The key keeps its spelling; correcting the property name alone would make GetString look
        /// up a key that the resx does not have.
        /// </summary>
        public static string CcuUnexpectedlyShuttedDown { get { return ResourceManager.GetString("CcuUnexpectedlyShuttedDown", Culture); } }
        public static string Close { get { return ResourceManager.GetString("Close", Culture); } }
        public static string CloseThreeWayValve { get { return ResourceManager.GetString("CloseThreeWayValve", Culture); } }
        public static string CloseValve { get { return ResourceManager.GetString("CloseValve", Culture); } }
        public static string Closed { get { return ResourceManager.GetString("Closed", Culture); } }
        public static string CommunicationManagerStarted { get { return ResourceManager.GetString("CommunicationManagerStarted", Culture); } }
        public static string CommunicationManagerStopped { get { return ResourceManager.GetString("CommunicationManagerStopped", Culture); } }
        public static string Configuration { get { return ResourceManager.GetString("Configuration", Culture); } }
        public static string Connected { get { return ResourceManager.GetString("Connected", Culture); } }
        public static string Connecting { get { return ResourceManager.GetString("Connecting", Culture); } }
        public static string Connection { get { return ResourceManager.GetString("Connection", Culture); } }
        public static string CpuStarted { get { return ResourceManager.GetString("CpuStarted", Culture); } }
        public static string CpuStopped { get { return ResourceManager.GetString("CpuStopped", Culture); } }
        /// <summary>
        /// Past-tense keys such as DatabaseShrinked and TimeReseted keep their spelling for the
        /// same reason: key and resx name must agree.
        /// </summary>
        public static string DatabaseShrinked { get { return ResourceManager.GetString("DatabaseShrinked", Culture); } }
        public static string Date { get { return ResourceManager.GetString("Date", Culture); } }
        public static string Delete { get { return ResourceManager.GetString("Delete", Culture); } }
        public static string Disconnected { get { return ResourceManager.GetString("Disconnected", Culture); } }
        public static string Disinfection { get { return ResourceManager.GetString("Disinfection", Culture); } }
        /// <summary>
        /// DisinfectionNoData and Disinfection are separate keys. Each one needs its own entry in
        /// every language file, or it falls back to the neutral text on its own.
        /// </summary>
        public static string DisinfectionNoData { get { return ResourceManager.GetString("DisinfectionNoData", Culture); } }
        public static string EndDate { get { return ResourceManager.GetString("EndDate", Culture); } }
        public static string Export { get { return ResourceManager.GetString("Export", Culture); } }
        public static string FCU { get { return ResourceManager.GetString("FCU", Culture); } }
        public static string Fails { get { return ResourceManager.GetString("Fails", Culture); } }
        /// <summary>
        /// A property named File hides System.IO.File inside this class, so code added here must
        /// write System.IO.File, or global::System.IO.File because of the System property below.
        /// </summary>
        public static string File { get { return ResourceManager.GetString("File", Culture); } }
        public static string FirmwareVersion { get { return ResourceManager.GetString("FirmwareVersion", Culture); } }
        public static string FlowCalibrate { get { return ResourceManager.GetString("FlowCalibrate", Culture); } }
        public static string FlowCalibration { get { return ResourceManager.GetString("FlowCalibration", Culture); } }
        public static string FlowLiters { get { return ResourceManager.GetString("FlowLiters", Culture); } }
        public static string FlowUpdateFails { get { return ResourceManager.GetString("FlowUpdateFails", Culture); } }
        /// <summary>
        /// FlowUpdateFails and FlowUpdateFailsUnknown are separate entries, and one does not fall
        /// back to the other.
        /// </summary>
        public static string FlowUpdateFailsUnknown { get { return ResourceManager.GetString("FlowUpdateFailsUnknown", Culture); } }
        public static string FlowUpdateSuccess { get { return ResourceManager.GetString("FlowUpdateSuccess", Culture); } }
        public static string General { get { return ResourceManager.GetString("General", Culture); } }
        public static string GroupAddNew { get { return ResourceManager.GetString("GroupAddNew", Culture); } }
        public static string GroupChangeGroup { get { return ResourceManager.GetString("GroupChangeGroup", Culture); } }
        public static string GroupManager { get { return ResourceManager.GetString("GroupManager", Culture); } }
        public static string GroupStillInUse { get { return ResourceManager.GetString("GroupStillInUse", Culture); } }
        public static string Groupname { get { return ResourceManager.GetString("Groupname", Culture); } }
        public static string Handbasin { get { return ResourceManager.GetString("Handbasin", Culture); } }
        public static string Hour { get { return ResourceManager.GetString("Hour", Culture); } }
        public static string Init { get { return ResourceManager.GetString("Init", Culture); } }
        public static string IntervalAvailable { get { return ResourceManager.GetString("IntervalAvailable", Culture); } }
        public static string IntervalInMinutes { get { return ResourceManager.GetString("IntervalInMinutes", Culture); } }
        public static string InvalidMessageSizeException { get { return ResourceManager.GetString("InvalidMessageSizeException", Culture); } }
        public static string LoadConfig { get { return ResourceManager.GetString("LoadConfig", Culture); } }
        public static string MaxDurationDisinfectionOfOneShowerExpired { get { return ResourceManager.GetString("MaxDurationDisinfectionOfOneShowerExpired", Culture); } }
        public static string MaxIdleTimeNoUse { get { return ResourceManager.GetString("MaxIdleTimeNoUse", Culture); } }
        public static string MaxSplashTimeTotal { get { return ResourceManager.GetString("MaxSplashTimeTotal", Culture); } }
        public static string MaxSplashTimes { get { return ResourceManager.GetString("MaxSplashTimes", Culture); } }
        public static string Messages { get { return ResourceManager.GetString("Messages", Culture); } }
        public static string MinuteShort { get { return ResourceManager.GetString("MinuteShort", Culture); } }
        public static string NewConfigurationSet { get { return ResourceManager.GetString("NewConfigurationSet", Culture); } }
        public static string NewConfigurationSetFails { get { return ResourceManager.GetString("NewConfigurationSetFails", Culture); } }
        public static string NoActualUnitStatesFound { get { return ResourceManager.GetString("NoActualUnitStatesFound", Culture); } }
        public static string NoBcuFoundException { get { return ResourceManager.GetString("NoBcuFoundException", Culture); } }
        public static string NoCommunication { get { return ResourceManager.GetString("NoCommunication", Culture); } }
        public static string NoCommunicationWithUnit { get { return ResourceManager.GetString("NoCommunicationWithUnit", Culture); } }
        public static string NoItemsFound { get { return ResourceManager.GetString("NoItemsFound", Culture); } }
        public static string NoThermalDisinfection { get { return ResourceManager.GetString("NoThermalDisinfection", Culture); } }
        /// <summary>
        /// The Notification... and NotificationMessage... keys come in pairs with the same suffix.
        /// Each key of a pair is looked up on its own, so a language that has only one of them
        /// still shows the neutral text for the other.
        /// </summary>
        public static string NotificationDisinfectionFailed { get { return ResourceManager.GetString("NotificationDisinfectionFailed", Culture); } }
        public static string NotificationDisinfectionSuccessFull { get { return ResourceManager.GetString("NotificationDisinfectionSuccessFull", Culture); } }
        public static string NotificationMessageDisinfectionFailed { get { return ResourceManager.GetString("NotificationMessageDisinfectionFailed", Culture); } }
        public static string NotificationMessageDisinfectionSuccessFull { get { return ResourceManager.GetString("NotificationMessageDisinfectionSuccessFull", Culture); } }
        public static string NotificationMessageNoCommunication { get { return ResourceManager.GetString("NotificationMessageNoCommunication", Culture); } }
        public static string NotificationMessageNoSplashReport { get { return ResourceManager.GetString("NotificationMessageNoSplashReport", Culture); } }
        public static string NotificationMessageTcuCriticalTemperature { get { return ResourceManager.GetString("NotificationMessageTcuCriticalTemperature", Culture); } }
        public static string NotificationMessageTest { get { return ResourceManager.GetString("NotificationMessageTest", Culture); } }
        public static string NotificationNoCommunication { get { return ResourceManager.GetString("NotificationNoCommunication", Culture); } }
        public static string NotificationNoSplashReport { get { return ResourceManager.GetString("NotificationNoSplashReport", Culture); } }
        /// <summary>
        /// NotificationSubject is a single key, not paired with a NotificationMessage entry.
        /// </summary>
        public static string NotificationSubject { get { return ResourceManager.GetString("NotificationSubject", Culture); } }
        public static string NotificationTcuCriticalTemperature { get { return ResourceManager.GetString("NotificationTcuCriticalTemperature", Culture); } }
        public static string NotificationTest { get { return ResourceManager.GetString("NotificationTest", Culture); } }
        public static string Open { get { return ResourceManager.GetString("Open", Culture); } }
        public static string OpenThreeWayValve { get { return ResourceManager.GetString("OpenThreeWayValve", Culture); } }
        public static string OpenValve { get { return ResourceManager.GetString("OpenValve", Culture); } }
        public static string OrderBy { get { return ResourceManager.GetString("OrderBy", Culture); } }
        /// <summary>
        /// This property's name and key is Overview, exactly as in the resx.
        /// </summary>
        public static string Overview { get { return ResourceManager.GetString("Overview", Culture); } }
        public static string PID { get { return ResourceManager.GetString("PID", Culture); } }
        public static string PersonDetectedDuringDisinfection { get { return ResourceManager.GetString("PersonDetectedDuringDisinfection", Culture); } }
        public static string PreSplashingTime { get { return ResourceManager.GetString("PreSplashingTime", Culture); } }
        public static string PreferredTemperature { get { return ResourceManager.GetString("PreferredTemperature", Culture); } }
        public static string ProblemsHeatingUp { get { return ResourceManager.GetString("ProblemsHeatingUp", Culture); } }
        public static string Property { get { return ResourceManager.GetString("Property", Culture); } }
        public static string Reboot { get { return ResourceManager.GetString("Reboot", Culture); } }
        public static string RelaisFunction { get { return ResourceManager.GetString("RelaisFunction", Culture); } }
        public static string ResetAndClearToDefaults { get { return ResourceManager.GetString("ResetAndClearToDefaults", Culture); } }
        public static string ResetLanAddresses { get { return ResourceManager.GetString("ResetLanAddresses", Culture); } }
        public static string RunModeOff { get { return ResourceManager.GetString("RunModeOff", Culture); } }
        public static string RunModeOn { get { return ResourceManager.GetString("RunModeOn", Culture); } }
        public static string Save { get { return ResourceManager.GetString("Save", Culture); } }
        public static string SecondShort { get { return ResourceManager.GetString("SecondShort", Culture); } }
        /// <summary>
        /// A property named Security hides any type of that name inside this class, so code added
        /// here must qualify such a type with its namespace.
        /// </summary>
        public static string Security { get { return ResourceManager.GetString("Security", Culture); } }
        public static string SerialDeviceConnected { get { return ResourceManager.GetString("SerialDeviceConnected", Culture); } }
        public static string SerialDeviceDisconnected { get { return ResourceManager.GetString("SerialDeviceDisconnected", Culture); } }
        public static string SerialNumber { get { return ResourceManager.GetString("SerialNumber", Culture); } }
        public static string ServerSettings { get { return ResourceManager.GetString("ServerSettings", Culture); } }
        public static string SetConfigPropertyFailsException { get { return ResourceManager.GetString("SetConfigPropertyFailsException", Culture); } }
        public static string Setting { get { return ResourceManager.GetString("Setting", Culture); } }
        public static string SettingPropertyFailsException { get { return ResourceManager.GetString("SettingPropertyFailsException", Culture); } }
        public static string Settings { get { return ResourceManager.GetString("Settings", Culture); } }
        public static string Shower { get { return ResourceManager.GetString("Shower", Culture); } }
        /// <summary>
        /// Long keys are looked up exactly as written; a difference of one letter in the resx makes
        /// this property return null.
        /// </summary>
        public static string ShowerMayNotInRunningModeIfThreeWayValveIsOpen { get { return ResourceManager.GetString("ShowerMayNotInRunningModeIfThreeWayValveIsOpen", Culture); } }
        public static string Shutdown { get { return ResourceManager.GetString("Shutdown", Culture); } }
        public static string Sluice { get { return ResourceManager.GetString("Sluice", Culture); } }
        public static string SmtpHost { get { return ResourceManager.GetString("SmtpHost", Culture); } }
        /// <summary>
        /// Like every member here, this reads from the resource file, not from stored settings.
        /// </summary>
        public static string SmtpPassword { get { return ResourceManager.GetString("SmtpPassword", Culture); } }
        public static string SmtpPort { get { return ResourceManager.GetString("SmtpPort", Culture); } }
        public static string SmtpSsl { get { return ResourceManager.GetString("SmtpSsl", Culture); } }
        public static string SmtpUsername { get { return ResourceManager.GetString("SmtpUsername", Culture); } }
        public static string SplashTime { get { return ResourceManager.GetString("SplashTime", Culture); } }
        public static string SplashTimeAfterMaxIdleTimeNoUse { get { return ResourceManager.GetString("SplashTimeAfterMaxIdleTimeNoUse", Culture); } }
        public static string StartDate { get { return ResourceManager.GetString("StartDate", Culture); } }
        public static string StartPuls { get { return ResourceManager.GetString("StartPuls", Culture); } }
        public static string StartRunningModeAllUnit { get { return ResourceManager.GetString("StartRunningModeAllUnit", Culture); } }
        public static string StartRunningModeUnit { get { return ResourceManager.GetString("StartRunningModeUnit", Culture); } }
        public static string StartSplashing { get { return ResourceManager.GetString("StartSplashing", Culture); } }
        public static string StartSplashingWithPulse { get { return ResourceManager.GetString("StartSplashingWithPulse", Culture); } }
        public static string StopPuls { get { return ResourceManager.GetString("StopPuls", Culture); } }
        public static string StopRunningModeAllUnit { get { return ResourceManager.GetString("StopRunningModeAllUnit", Culture); } }
        public static string StopRunningModeUnit { get { return ResourceManager.GetString("StopRunningModeUnit", Culture); } }
        public static string StopSplashing { get { return ResourceManager.GetString("StopSplashing", Culture); } }
        public static string StorageManagerStarted { get { return ResourceManager.GetString("StorageManagerStarted", Culture); } }
        public static string Success { get { return ResourceManager.GetString("Success", Culture); } }
        public static string SwitchingDifferential { get { return ResourceManager.GetString("SwitchingDifferential", Culture); } }
        /// <summary>
        /// A property named System hides the System namespace inside this class. This is why the
        /// using directives sit outside the class; a type written here as System.X would bind to
        /// this string property and fail to compile, so global::System.X is needed.
        /// </summary>
        public static string System { get { return ResourceManager.GetString("System", Culture); } }
        public static string TCD { get { return ResourceManager.GetString("TCD", Culture); } }
        public static string TCU { get { return ResourceManager.GetString("TCU", Culture); } }
        public static string Temperature { get { return ResourceManager.GetString("Temperature", Culture); } }
        public static string TemperatureProtection { get { return ResourceManager.GetString("TemperatureProtection", Culture); } }
        public static string TemperatureProtectionHighestLimit { get { return ResourceManager.GetString("TemperatureProtectionHighestLimit", Culture); } }
        public static string TemperatureProtectionLowestLimit { get { return ResourceManager.GetString("TemperatureProtectionLowestLimit", Culture); } }
        public static string TimeFactorAverageTemperature { get { return ResourceManager.GetString("TimeFactorAverageTemperature", Culture); } }
        /// <summary>
        /// The spelling of TimeReseted must stay as it is so that this lookup still finds its resx
        /// entry.
        /// </summary>
        public static string TimeReseted { get { return ResourceManager.GetString("TimeReseted", Culture); } }
        public static string Toilet { get { return ResourceManager.GetString("Toilet", Culture); } }
        public static string Total { get { return ResourceManager.GetString("Total", Culture); } }
        /// <summary>
        /// The UcuFirmware... keys form a group, but each one is still its own independent lookup
        /// under the current Culture.
        /// </summary>
        public static string UcuFirmwareAvailable { get { return ResourceManager.GetString("UcuFirmwareAvailable", Culture); } }
        public static string UcuFirmwareConfirmStartUpdate { get { return ResourceManager.GetString("UcuFirmwareConfirmStartUpdate", Culture); } }
        public static string UcuFirmwareStartUpdate { get { return ResourceManager.GetString("UcuFirmwareStartUpdate", Culture); } }
        public static string UcuFirmwareUpdate { get { return ResourceManager.GetString("UcuFirmwareUpdate", Culture); } }
        public static string UcuFirmwareUpdateHeader { get { return ResourceManager.GetString("UcuFirmwareUpdateHeader", Culture); } }
        public static string UcuFirmwareVersions { get { return ResourceManager.GetString("UcuFirmwareVersions", Culture); } }
        public static string Unit { get { return ResourceManager.GetString("Unit", Culture); } }
        public static string UnitDeleted { get { return ResourceManager.GetString("UnitDeleted", Culture); } }
        public static string UnitName { get { return ResourceManager.GetString("UnitName", Culture); } }
        public static string UnitReplaced { get { return ResourceManager.GetString("UnitReplaced", Culture); } }
        public static string UnitTemperatureOffsetChanged { get { return ResourceManager.GetString("UnitTemperatureOffsetChanged", Culture); } }
        public static string UnitType { get { return ResourceManager.GetString("UnitType", Culture); } }
        /// <summary>
        /// A property named Update hides nothing outside this class, but inside it an unqualified
        /// Update means this string.
        /// </summary>
        public static string Update { get { return ResourceManager.GetString("Update", Culture); } }
        public static string Urinal { get { return ResourceManager.GetString("Urinal", Culture); } }
        public static string UserLoggedIn { get { return ResourceManager.GetString("UserLoggedIn", Culture); } }
        public static string UserLoginFailed { get { return ResourceManager.GetString("UserLoginFailed", Culture); } }
        public static string Washreport { get { return ResourceManager.GetString("Washreport", Culture); } }
        /// <summary>
        /// The last key; a new resx entry needs a property added here in the same pattern before
        /// callers can read it through mCheck.
        /// </summary>
        public static string Waterconsumption { get { return ResourceManager.GetString("Waterconsumption", Culture); } }
    }
}
