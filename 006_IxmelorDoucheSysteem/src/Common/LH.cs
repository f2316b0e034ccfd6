/*
 * Turns enum values for log categories, log message types, unit configuration properties, run
 * modes, valve states, disinfection results, unit types and notifications into display text read
 * from mCheck. The central method, GetPhrases(ePhs, eLanguages?), switches the calling thread's
 * CurrentUICulture to one of four cultures, reads the matching mCheck property, then sets the
 * earlier culture back, so one call can use another language without changing the culture for
 * later code on that thread. Most other overloads first turn their enum into an ePhs and pass it
 * to that method, using either the shared static CurrentLanguage or a language given by the
 * caller. The two log overloads instead read mCheck directly under the thread's existing UI
 * culture. Values with no case return an empty string or a fixed literal instead of throwing.
 */
namespace Ixmelor.DoucheSysteem.Common
{
	using Ixmelor.DoucheSysteem.Common.Config;

	using System.Globalization;
	using System.Threading;

	/// <summary>
	/// LH
	/// LH = Language Helper
	/// </summary>
	public class LH
	{
		/// <summary>
		/// The current language to use for getting properties/phrases
		/// </summary>
		private static eLanguages currentLanguage = eLanguages.Dutch;

		/// <summary>
		/// Holds the selected interface language: Get and GetPhrases(ePhs) look phrases up in it.
		/// </summary>
		public static eLanguages CurrentLanguage
		{
			// The backing field is static and starts as Dutch, so every thread and every caller
			// sees the same value until some code assigns a new one.
			get { return LH.currentLanguage; }
			// No check is made here, so a value cast from outside the four named members is stored
			// as given. GetPhrases(ePhs, eLanguages?) then matches no culture case and leaves the
			// thread's UI culture unchanged.
			set { LH.currentLanguage = value; }
		}

		/// <summary>
		/// Same as Get: looks up the phrase in the current language.
		/// </summary>
		public static string GetPhrases(ePhs phrase)
		{
			// Forwards with CurrentLanguage, exactly as Get does. Callers can use either method
			// and get the same text.
			return LH.GetPhrases(phrase, LH.CurrentLanguage);
		}

		/// <summary>
		/// Unlike GetPhrases(ePhs, eLanguages?), this overload does not switch the culture. mCheck
		/// is read under whatever UI culture the calling thread already has, and CurrentLanguage
		/// plays no part.
		/// </summary>
		public static string GetPhrases(eLogMessageTypesCategories category)
		{
			// Each category is mapped to the mCheck property of the same name. The General
			// category and the General message type below both read mCheck.General.
			switch (category)
			{
				case eLogMessageTypesCategories.General:
					return mCheck.General;

				case eLogMessageTypesCategories.System:
					return mCheck.System;

				case eLogMessageTypesCategories.Disinfection:
					return mCheck.Disinfection;

				case eLogMessageTypesCategories.Configuration:
					return mCheck.Configuration;

				case eLogMessageTypesCategories.Unit:
					return mCheck.Unit;

				case eLogMessageTypesCategories.Security:
					return mCheck.Security;
			}

			// Reached for any category value with no case, so callers get an empty label and no
			// exception.
			return "";
		}

		/// <summary>
		/// Like the category overload, this overload reads mCheck without touching the thread's UI
		/// culture. A log text built here can therefore be in a different language from the
		/// ePhs-based texts that follow CurrentLanguage.
		/// </summary>
		public static string GetPhrases(eLogMessageTypes messageType)
		{
			// Each message type reads the mCheck property with the same name. A new
			// eLogMessageTypes member needs its own case here, or it falls through to the empty
			// result.
			switch (messageType)
			{
				case eLogMessageTypes.General:
					return mCheck.General;

				case eLogMessageTypes.CpuStarted:
					return mCheck.CpuStarted;

				case eLogMessageTypes.NoCommunicationWithUnit:
					return mCheck.NoCommunicationWithUnit;

				case eLogMessageTypes.CpuStopped:
					return mCheck.CpuStopped;

				case eLogMessageTypes.StorageManagerStarted:
					return mCheck.StorageManagerStarted;

				case eLogMessageTypes.SerialDeviceConnected:
					return mCheck.SerialDeviceConnected;

				case eLogMessageTypes.CannotSetUnitValveException:
					return mCheck.CannotSetUnitValveException;

				case eLogMessageTypes.CannotSetThreeStateValveException:
					return mCheck.CannotSetThreeStateValveException;

				case eLogMessageTypes.CannotStartUnitException:
					return mCheck.CannotStartUnitException;

				case eLogMessageTypes.CannotStopUnitException:
					return mCheck.CannotStopUnitException;

				case eLogMessageTypes.SetConfigPropertyFailsException:
					return mCheck.SetConfigPropertyFailsException;

				case eLogMessageTypes.SerialDeviceDisconnected:
					return mCheck.SerialDeviceDisconnected;

				case eLogMessageTypes.CommunicationManagerStarted:
					return mCheck.CommunicationManagerStarted;

				case eLogMessageTypes.CommunicationManagerStopped:
					return mCheck.CommunicationManagerStopped;

				case eLogMessageTypes.CannotConnectToSerialDevice:
					return mCheck.CannotConnectToSerialDevice;

				case eLogMessageTypes.NewConfigurationSet:
					return mCheck.NewConfigurationSet;

				case eLogMessageTypes.NewConfigurationSetFails:
					return mCheck.NewConfigurationSetFails;

				case eLogMessageTypes.InvalidMessageSizeException:
					return mCheck.InvalidMessageSizeException;

				case eLogMessageTypes.ShowerMayNotInRunningModeIfThreeWayValveIsOpen:
					return mCheck.ShowerMayNotInRunningModeIfThreeWayValveIsOpen;

				case eLogMessageTypes.GroupStillInUse:
					return mCheck.GroupStillInUse;

				case eLogMessageTypes.NoBcuFoundException:
					return mCheck.NoBcuFoundException;

				case eLogMessageTypes.CannotCloseThreeWayValve:
					return mCheck.CannotCloseThreeWayValve;

				case eLogMessageTypes.CannotOpenThreeWayValve:
					return mCheck.CannotOpenThreeWayValve;

				case eLogMessageTypes.MaxDurationDisinfectionOfOneShowerExpired:
					return mCheck.MaxDurationDisinfectionOfOneShowerExpired;

				case eLogMessageTypes.ProblemsHeatingUp:
					return mCheck.ProblemsHeatingUp;

				case eLogMessageTypes.DatabaseShrinked:
					return mCheck.DatabaseShrinked;

				case eLogMessageTypes.PersonDetectedDuringDisinfection:
					return mCheck.PersonDetectedDuringDisinfection;

				case eLogMessageTypes.CCUActivated:
					return mCheck.CCUActivated;

				case eLogMessageTypes.UserLoggedIn:
					return mCheck.UserLoggedIn;

				case eLogMessageTypes.UserLoginFailed:
					return mCheck.UserLoginFailed;

				case eLogMessageTypes.Reboot:
					return mCheck.Reboot;

				case eLogMessageTypes.Shutdown:
					return mCheck.Shutdown;

				case eLogMessageTypes.TimeReseted:
					return mCheck.TimeReseted;

				case eLogMessageTypes.ResetLanAddresses:
					return mCheck.ResetLanAddresses;

				case eLogMessageTypes.ResetAndClearToDefaults:
					return mCheck.ResetAndClearToDefaults;

				case eLogMessageTypes.CannotSetTempOffset:
					return mCheck.CannotSetTempOffset;

				case eLogMessageTypes.Update:
					return mCheck.Update;

				case eLogMessageTypes.UnitDeleted:
					return mCheck.UnitDeleted;

				case eLogMessageTypes.UnitReplaced:
					return mCheck.UnitReplaced;

				case eLogMessageTypes.UnitTemperatureOffsetChanged:
					return mCheck.UnitTemperatureOffsetChanged;

				case eLogMessageTypes.NoActualUnitStatesFound:
					return mCheck.NoActualUnitStatesFound;

				case eLogMessageTypes.CcuUnexpectedlyShuttedDown:
					return mCheck.CcuUnexpectedlyShuttedDown;

			}

			// An unmatched message type gives an empty string, not an error. An empty log text can
			// therefore mean a missing case.
			return "";
		}

		/// <summary>
		/// Turns a unit configuration property into its display label by going through ePhs, so
		/// these labels follow the current language. Group and Name map to GroupName and UnitName
		/// rather than same-named phrases.
		/// </summary>
		public static string GetPhrases(UnitCfg.eProperties property)
		{
            // Every case goes through Get, so the label follows CurrentLanguage.
            // SetPointTemperature reaches mCheck.PreferredTemperature, because the ePhs case
            // further down maps it there.
            switch (property)
            {
            	case UnitCfg.eProperties.AutoSplashCalendar:
            		return Get(ePhs.AutoSplashCalendar);
				case UnitCfg.eProperties.BlockadeTime:
					return Get(ePhs.BlockadeTime);
				case UnitCfg.eProperties.Group:
					return Get(ePhs.GroupName);
				case UnitCfg.eProperties.IsDeleted:
					return Get(ePhs.IsDeleted);
				case UnitCfg.eProperties.IntervalAvailable:
					return Get(ePhs.IntervalAvailable);
				case UnitCfg.eProperties.MaxIdleTimeNoUse:
					return Get(ePhs.MaxIdleTimeNoUse);
				case UnitCfg.eProperties.MaxSplashTimeTotal:
					return Get(ePhs.MaxSplashTimeTotal);
				case UnitCfg.eProperties.SplashTimeAfterMaxIdleTimeNoUse:
					return Get(ePhs.SplashTimeAfterMaxIdleTimeNoUse);
				case UnitCfg.eProperties.PreSplashingTime:
					return Get(ePhs.PreSplashingTime);
				case UnitCfg.eProperties.Name:
					return Get(ePhs.UnitName);
				case UnitCfg.eProperties.SplashTime:
					return Get(ePhs.SplashTime);
				case UnitCfg.eProperties.SerialNumber:
					return Get(ePhs.SerialNumber);
				case UnitCfg.eProperties.SetPointTemperature:
					return Get(ePhs.SetPointTemperature);
				case UnitCfg.eProperties.NoThermalDisinfection:
					return Get(ePhs.NoThermalDisinfection);
				case UnitCfg.eProperties.MaxSplashTimes:
					return Get(ePhs.MaxSplashTimes);
				case UnitCfg.eProperties.TemperatureProtectionHighestLimit:
					return Get(ePhs.TemperatureProtectionHighestLimit);
				case UnitCfg.eProperties.TemperatureProtectionLowestLimit:
					return Get(ePhs.TemperatureProtectionLowestLimit);
				case UnitCfg.eProperties.TimeFactorAverageTemperature:
					return Get(ePhs.TimeFactorAverageTemperature);
				case UnitCfg.eProperties.UnitType:
					return Get(ePhs.UnitType);
                case UnitCfg.eProperties.RelaisFunction:
					return Get(ePhs.RelaisFunction);
                case UnitCfg.eProperties.PID:
                    return Get(ePhs.PID);
            }

			// The fallback is a fixed English text naming this method, so a property with no case
			// shows up visibly in the interface instead of as a blank label.
			return "Not Found: LH.GetPhrases(Property)";
		}

		/// <summary>
		/// Each run mode becomes an ePhs and is passed through GetPhrases(ePhs), so the text
		/// follows CurrentLanguage. NoCommunication reuses the same phrase used elsewhere for lost
		/// contact.
		/// </summary>
		public static string GetPhrases(eRunmodes runMode)
		{
			switch (runMode)
			{
				case eRunmodes.On:
					return LH.GetPhrases(ePhs.RunModeOn);

				case eRunmodes.Off:
					return LH.GetPhrases(ePhs.RunModeOff);

				case eRunmodes.NoCommunication:
					return LH.GetPhrases(ePhs.NoCommunication);
			}

			// Run mode values without a case give an empty string.
			return "";
		}

		/// <summary>
		/// Only Closed and Open are mapped, and each is looked up in CurrentLanguage.
		/// </summary>
		public static string GetPhrases(eValveStates state)
		{
			switch (state)
			{
				case eValveStates.Closed:
					return LH.GetPhrases(ePhs.Closed);

				case eValveStates.Open:
					return LH.GetPhrases(ePhs.Open);
			}

			// Any other valve state value yields an empty string.
			return "";
		}

		/// <summary>
		/// Success and Fails are looked up in CurrentLanguage.
		/// </summary>
		public static string GetPhrases(eDisinfectionResult state)
		{
			switch (state)
			{
				case eDisinfectionResult.Success:
					return LH.GetPhrases(ePhs.Success);

				case eDisinfectionResult.Fails:
					return LH.GetPhrases(ePhs.Fails);
			}

			// Every other value gets this fixed literal. It is not read from mCheck, so it stays
			// the same whatever CurrentLanguage is.
			return "N.v.t.";
		}

		/// <summary>
		/// Unit types map to ePhs values in CurrentLanguage.
		/// </summary>
		public static string GetPhrases(UnitCfg.eUnitTypes unitType)
		{
			switch (unitType)
			{
				case UnitCfg.eUnitTypes.BCU:
					return LH.GetPhrases(ePhs.BCU);

				case UnitCfg.eUnitTypes.Handbasin:
					return LH.GetPhrases(ePhs.Handbasin);

				case UnitCfg.eUnitTypes.NotSet:
					// NotSet deliberately gives no label, unlike an unknown value, which gets the
					// "Not Found" text below.
					return "";

				case UnitCfg.eUnitTypes.Shower:
					return LH.GetPhrases(ePhs.Shower);

				case UnitCfg.eUnitTypes.Sluice:
					return LH.GetPhrases(ePhs.Sluice);

				case UnitCfg.eUnitTypes.Toilet:
					return LH.GetPhrases(ePhs.Toilet);

				case UnitCfg.eUnitTypes.Urinoir:
					// The enum member is spelled Urinoir but reads the ePhs.Urinal phrase.
					// Renaming either side means updating this case.
					return LH.GetPhrases(ePhs.Urinal);

				case UnitCfg.eUnitTypes.TCU:
					return LH.GetPhrases(ePhs.TCU);

				case UnitCfg.eUnitTypes.FCU:
					return LH.GetPhrases(ePhs.FCU);
			}

			// This marker text is returned only for a unit type value with no case, NotSet
			// excluded.
			return "Not Found: LH.GetPhrases(UnitType)";
		}

		/// <summary>
		/// A null language skips the culture switch, and the phrase is read under the thread's
		/// current UI culture. Example: GetPhrases(ePhs.Open, eLanguages.German) sets de-DE, reads
		/// mCheck.Open, restores the earlier culture and returns the text.
		/// </summary>
		public static string GetPhrases(ePhs phrase, eLanguages? language)
		{
            // The thread's UI culture is saved first so it can be put back after the lookup. Code
            // that runs later on this thread then keeps its own culture.
            CultureInfo originalLanguage = Thread.CurrentThread.CurrentUICulture;

            if (language != null)
            {
            	// Only the four named languages change the culture. default(eLanguages) is 0,
            	// which matches no case, so the earlier culture stays in place.
            	switch (language.GetValueOrDefault())
            	{
            		case eLanguages.Dutch:
            			// CurrentUICulture belongs to the current thread only. Other threads
            			// reading mCheck at the same moment keep their own culture.
            			Thread.CurrentThread.CurrentUICulture = new CultureInfo("nl-NL");
            			break;
            		case eLanguages.English:
            			Thread.CurrentThread.CurrentUICulture = new CultureInfo("en-GB");
            			break;
            		case eLanguages.Francais:
            			Thread.CurrentThread.CurrentUICulture = new CultureInfo("fr-FR");
            			break;
            		case eLanguages.German:
            			Thread.CurrentThread.CurrentUICulture = new CultureInfo("de-DE");
            			break;
            	}
            }

            // Starts empty, so an ePhs value with no case below returns "" after the culture has
            // been restored.
            string result = "";

			// The mCheck properties are read while the chosen UI culture is in effect. For each
			// new ePhs member, add a case here as well as the matching mCheck entry.
			switch (phrase)
			{
				case ePhs.AutoSplashCalendar:
					result = mCheck.AutoSplashCalendar;
					break;

				case ePhs.NotificationDisinfectionFailed:
					result = mCheck.NotificationDisinfectionFailed;
					break;

				case ePhs.NotificationNoCommunication:
					result = mCheck.NotificationNoCommunication;
					break;

				case ePhs.NotificationNoSplashReport:
					result = mCheck.NotificationNoSplashReport;
					break;

				case ePhs.NotificationTcuCriticalTemperature:
					result = mCheck.NotificationTcuCriticalTemperature;
					break;

				case ePhs.NotificationTest:
					result = mCheck.NotificationTest;
					break;

				case ePhs.NotificationMessageDisinfectionFailed:
					result = mCheck.NotificationMessageDisinfectionFailed;
					break;

				case ePhs.NotificationMessageNoCommunication:
					result = mCheck.NotificationMessageNoCommunication;
					break;

				case ePhs.NotificationMessageNoSplashReport:
					result = mCheck.NotificationMessageNoSplashReport;
					break;

				case ePhs.NotificationMessageTcuCriticalTemperature:
					result = mCheck.NotificationMessageTcuCriticalTemperature;
					break;

				case ePhs.NotificationMessageTest:
					result = mCheck.NotificationMessageTest;
					break;

				case ePhs.NotificationSubject:
					result = mCheck.NotificationSubject;
					break;

				case ePhs.NotificationMessageDisinfectionSuccessFull:
					result = mCheck.NotificationMessageDisinfectionSuccessFull;
					break;

				case ePhs.NotificationSuccessFull:
					// The ePhs name here is shorter than the mCheck property it reads
					// (NotificationDisinfectionSuccessFull), so a search by ePhs name alone will
					// not find this mapping.
					result = mCheck.NotificationDisinfectionSuccessFull;
					break;

				case ePhs.Success:
					result = mCheck.Success;
					break;

				case ePhs.Fails:
					result = mCheck.Fails;
					break;

				case ePhs.NoCommunication:
					result = mCheck.NoCommunication;
					break;

				case ePhs.RunModeOff:
					result = mCheck.RunModeOff;
					break;

				case ePhs.RunModeOn:
					result = mCheck.RunModeOn;
					break;

				case ePhs.Open:
					result = mCheck.Open;
					break;

				case ePhs.Closed:
					result = mCheck.Closed;
					break;

				case ePhs.NoCommunicationWithUnit:
					result = mCheck.NoCommunicationWithUnit;
					break;

				case ePhs.SettingPropertyFailsException:
					result = mCheck.SettingPropertyFailsException;
					break;

				case ePhs.BCU:
					result = mCheck.BCU;
					break;

				case ePhs.Toilet:
					result = mCheck.Toilet;
					break;

				case ePhs.TCU:
					result = mCheck.TCU;
					break;

				case ePhs.UnitName:
					result = mCheck.UnitName;
					break;

				case ePhs.Handbasin:
					result = mCheck.Handbasin;
					break;

				case ePhs.Shower:
					result = mCheck.Shower;
					break;

				case ePhs.Sluice:
					result = mCheck.Sluice;
					break;

				case ePhs.Urinal:
					result = mCheck.Urinal;
					break;

				case ePhs.BlockadeTime:
					result = mCheck.BlockadeTime;
					break;

				case ePhs.SplashTimeAfterMaxIdleTimeNoUse:
					result = mCheck.SplashTimeAfterMaxIdleTimeNoUse;
					break;

				case ePhs.GroupName:
					// ePhs.GroupName reads mCheck.Groupname, which has different casing. The
					// eProperties.Group label reaches this case.
					result = mCheck.Groupname;
					break;

				case ePhs.MaxIdleTimeNoUse:
					result = mCheck.MaxIdleTimeNoUse;
					break;

				case ePhs.MaxSplashTimeTotal:
					result = mCheck.MaxSplashTimeTotal;
					break;

				case ePhs.PreSplashingTime:
					result = mCheck.PreSplashingTime;
					break;

				case ePhs.SplashTime:
					result = mCheck.SplashTime;
					break;

				case ePhs.SerialNumber:
					result = mCheck.SerialNumber;
					break;

				case ePhs.SetPointTemperature:
					// ePhs.SetPointTemperature reads mCheck.PreferredTemperature. The displayed
					// label comes from that property even though the enum calls it a set point.
					result = mCheck.PreferredTemperature;
					break;

				case ePhs.SwitchingDifferential:
					result = mCheck.SwitchingDifferential;
					break;

				case ePhs.TemperatureProtection:
					result = mCheck.TemperatureProtection;
					break;

				case ePhs.NoThermalDisinfection:
					result = mCheck.NoThermalDisinfection;
					break;

				case ePhs.MaxSplashTimes:
					result = mCheck.MaxSplashTimes;
					break;

				case ePhs.TemperatureProtectionHighestLimit:
					result = mCheck.TemperatureProtectionHighestLimit;
					break;

				case ePhs.TemperatureProtectionLowestLimit:
					result = mCheck.TemperatureProtectionLowestLimit;
					break;

				case ePhs.TimeFactorAverageTemperature:
					result = mCheck.TimeFactorAverageTemperature;
					break;

				case ePhs.UnitType:
					result = mCheck.UnitType;
					break;

				case ePhs.Connecting:
					result = mCheck.Connecting;
					break;

				case ePhs.Connected:
					result = mCheck.Connected;
					break;

				case ePhs.Disconnected:
					result = mCheck.Disconnected;
					break;

				case ePhs.Settings:
					result = mCheck.Settings;
					break;

				case ePhs.Init:
					result = mCheck.Init;
					break;

				case ePhs.Overview:
					result = mCheck.Overview;
					break;

				case ePhs.Disinfection:
					result = mCheck.Disinfection;
					break;

				case ePhs.Washreport:
					result = mCheck.Washreport;
					break;

				case ePhs.Property:
					result = mCheck.Property;
					break;

				case ePhs.OrderBy:
					result = mCheck.OrderBy;
					break;

				case ePhs.Setting:
					result = mCheck.Setting;
					break;

				case ePhs.Connection:
					result = mCheck.Connection;
					break;

				case ePhs.Save:
					result = mCheck.Save;
					break;

				case ePhs.Close:
					result = mCheck.Close;
					break;

				case ePhs.Configuration:
					result = mCheck.Configuration;
					break;

				case ePhs.File:
					result = mCheck.File;
					break;

				case ePhs.StartRunningModeAllUnit:
					result = mCheck.StartRunningModeAllUnit;
					break;

				case ePhs.StopRunningModeAllUnit:
					result = mCheck.StopRunningModeAllUnit;
					break;

				case ePhs.StartRunningModeUnit:
					result = mCheck.StartRunningModeUnit;
					break;

				case ePhs.StopRunningModeUnit:
					result = mCheck.StopRunningModeUnit;
					break;

				case ePhs.StartSplashingWithPulse:
					result = mCheck.StartSplashingWithPulse;
					break;

				case ePhs.StartSplashing:
					result = mCheck.StartSplashing;
					break;

				case ePhs.StopSplashing:
					result = mCheck.StopSplashing;
					break;

				case ePhs.OpenThreeWayValve:
					result = mCheck.OpenThreeWayValve;
					break;

				case ePhs.CloseThreeWayValve:
					result = mCheck.CloseThreeWayValve;
					break;

				case ePhs.NoItemsFound:
					result = mCheck.NoItemsFound;
					break;

				case ePhs.Cancel:
					result = mCheck.Cancel;
					break;

				case ePhs.GroupAddNew:
					result = mCheck.GroupAddNew;
					break;

				case ePhs.GroupManager:
					result = mCheck.GroupManager;
					break;

				case ePhs.GroupChangeGroup:
					result = mCheck.GroupChangeGroup;
					break;

				case ePhs.Delete:
					result = mCheck.Delete;
					break;

				case ePhs.LoadConfig:
					result = mCheck.LoadConfig;
					break;

				case ePhs.FCU:
					result = mCheck.FCU;
					break;

				case ePhs.TCD:
					result = mCheck.TCD;
					break;

				case ePhs.WaterConsumption:
					// The ePhs member is WaterConsumption, while the mCheck property is spelled
					// Waterconsumption.
					result = mCheck.Waterconsumption;
					break;

				case ePhs.Temperature:
					result = mCheck.Temperature;
					break;

				case ePhs.StartDate:
					result = mCheck.StartDate;
					break;

				case ePhs.EndDate:
					result = mCheck.EndDate;
					break;

				case ePhs.IntervalInMinutes:
					result = mCheck.IntervalInMinutes;
					break;

				case ePhs.Date:
					result = mCheck.Date;
					break;

				case ePhs.Export:
					result = mCheck.Export;
					break;

				case ePhs.FirmwareVersion:
					result = mCheck.FirmwareVersion;
					break;

				case ePhs.Total:
					result = mCheck.Total;
					break;

				case ePhs.FlowCalibrate:
					result = mCheck.FlowCalibrate;
					break;

				case ePhs.FlowCalibration:
					result = mCheck.FlowCalibration;
					break;

				case ePhs.FlowLiters:
					result = mCheck.FlowLiters;
					break;

				case ePhs.FlowUpdateSuccess:
					result = mCheck.FlowUpdateSuccess;
					break;

				case ePhs.FlowUpdateFails:
					result = mCheck.FlowUpdateFails;
					break;

				case ePhs.FlowUpdateFailsUnknown:
					result = mCheck.FlowUpdateFailsUnknown;
					break;

                case ePhs.UcuFirmwareAvailable:
                    result = mCheck.UcuFirmwareAvailable;
                    break;

                case ePhs.UcuFirmwareConfirmStartUpdate:
                    result = mCheck.UcuFirmwareConfirmStartUpdate;
                    break;

                case ePhs.UcuFirmwareStartUpdate:
                    result = mCheck.UcuFirmwareStartUpdate;
                    break;

                case ePhs.UcuFirmwareUpdate:
                    result = mCheck.UcuFirmwareUpdate;
                    break;

                case ePhs.UcuFirmwareUpdateHeader:
                    result = mCheck.UcuFirmwareUpdateHeader;
                    break;

                case ePhs.UcuFirmwareVersions:
                    result = mCheck.UcuFirmwareVersions;
                    break;

                case ePhs.IntervalAvailable:
                    result = mCheck.IntervalAvailable;
                    break;

                case ePhs.RelaisFunction:
                    result = mCheck.RelaisFunction;
                    break;

                case ePhs.ServerSettings:
                    result = mCheck.ServerSettings;
                    break;

                case ePhs.SmtpHost:
                    result = mCheck.SmtpHost;
                    break;

                case ePhs.SmtpPort:
                    result = mCheck.SmtpPort;
                    break;

                case ePhs.SmtpSsl:
                    result = mCheck.SmtpSsl;
                    break;

                case ePhs.SmtpUserName:
                    // ePhs.SmtpUserName maps to mCheck.SmtpUsername, whose casing differs.
                    result = mCheck.SmtpUsername;
                    break;

                case ePhs.SmtpPassword:
                    result = mCheck.SmtpPassword;
                    break;

                case ePhs.Message:
                    // The singular ePhs.Message reads the plural mCheck.Messages.
                    result = mCheck.Messages;
                    break;

                case ePhs.PID:
                    result = mCheck.PID;
                    break;
			}

			// The culture saved at the start is restored before returning on the normal path, so
			// the temporary switch does not leak into later code on this thread.
			Thread.CurrentThread.CurrentUICulture = originalLanguage;

			return result;
		}

        /// <summary>
        /// Get 'phrases'/resource/translations by the given id, based on the current language
        /// </summary>
        public static string Get(ePhs phrase)
        {
			// Uses the shared CurrentLanguage, so a change of that property on any thread affects
			// the next lookup made through this method.
			return LH.GetPhrases(phrase, LH.CurrentLanguage);
        }

		/// <summary>
		/// Takes an explicit language instead of CurrentLanguage, so a notification subject can be
		/// written in a language other than the interface's.
		/// </summary>
		public static string GetNotificationSubject(eLanguages language)
		{
			// Passes through the same culture switch and restore as any other phrase lookup.
			return LH.GetPhrases(ePhs.NotificationSubject, language);
		}

		/// <summary>
		/// Example: English with TcuCriticalTemperature gives
		/// GetPhrases(NotificationMessageTcuCriticalTemperature, English). That call sets en-GB,
		/// reads the mCheck message and restores the caller's culture.
		/// </summary>
		public static string GetNotificationMessage(eLanguages language, eNotificationTypes notificationType)
		{
			// Each notification type has a matching NotificationMessage phrase, looked up in the
			// language passed in, not in CurrentLanguage.
			switch (notificationType)
			{
				case eNotificationTypes.DisinfectionFailed:
					return LH.GetPhrases(ePhs.NotificationMessageDisinfectionFailed, language);

				case eNotificationTypes.DisinfectionSuccessFull:
					return LH.GetPhrases(ePhs.NotificationMessageDisinfectionSuccessFull, language);

				case eNotificationTypes.NoCommunication:
					return LH.GetPhrases(ePhs.NotificationMessageNoCommunication, language);

				case eNotificationTypes.NoSplashReport:
					return LH.GetPhrases(ePhs.NotificationMessageNoSplashReport, language);

				case eNotificationTypes.TcuCriticalTemperature:
					return LH.GetPhrases(ePhs.NotificationMessageTcuCriticalTemperature, language);

				case eNotificationTypes.Test:
					return LH.GetPhrases(ePhs.NotificationMessageTest, language);
			}

			// A notification type with no case gets an empty message body.
			return "";
		}

		/// <summary>
		/// The values start at 1, so default(eLanguages), which is 0, is not a named language. The
		/// language switch above leaves the culture unchanged for it.
		/// </summary>
		public enum eLanguages
		{
			Dutch = 1,
			English = 2,
			German = 3,
			Francais = 4,
		}
	}
}
