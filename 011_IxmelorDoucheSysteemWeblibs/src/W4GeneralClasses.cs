using System.Linq;
using Ixmelor.DoucheSysteem.Common;
using Ixmelor.DoucheSysteem.Storage;
using Ixmelor.DoucheSysteem.Common.Config;
using Ixmelor.DoucheSysteem.Common.Disinfection;
using System.Text.RegularExpressions;
using System.Threading;
using System;
using System.Collections.Generic;

namespace Ixmelor.DoucheSysteem.Weblibs
{
	/// <summary>
	/// Holds methods and properties for showing/changing a specific unit.
	/// </summary>
	public class WUnit : IComparable
	{
		bool bSaveSplashReportsInDb;
		bool bMustSplashAfterMaxIdleTimeNoUseIsExpired;
		TimeSpan tsMaxIdleTimeNoUse;
		AutoSplashCalendar autoSplashCalendar;

		bool bLastSplashReportExpired = false;
		public bool LastSplashReportExpired { get { return bLastSplashReportExpired; } }
		
		bool bNoThermalDisinfection = false;
		public bool NoThermalDisinfection { get { return bNoThermalDisinfection; } }

        byte[] bSerial;
        public byte[] Serial { get { return bSerial; } }

		String strDisinfectionErrorMessage;
		public String DisinfectionErrorMessage { get { return strDisinfectionErrorMessage; } }

		String strGroupName;
		public String GroupName { get { return strGroupName; } set { strGroupName = value; } }
		
		eDisinfectionResult disinfectionState;
		public eDisinfectionResult DisinfectionState { get { return disinfectionState; } }

		DateTime dtLastMeasurementTime;
		public DateTime LastMeasurementTime { get { return dtLastMeasurementTime; } }
		
		decimal? dLastMeasurement;
		public decimal? LastMeasurement { get { return dLastMeasurement; } }

		eRunmodes runMode;
		/// <summary>
		/// Gets the mode this unit is in: running or standby.
		/// </summary>
		public eRunmodes RunMode
		{
			get { return runMode; }
		}

		eValveStates valveState;
		/// <summary>
		/// Gets the status of the main or 3-way valve. 
		/// </summary>
		public eValveStates ValveState
		{
			get { return valveState; }
		}

		UnitCfg.eUnitTypes unitType;
		/// <summary>
		/// Gets the type of the unit. 
		/// </summary>
		public UnitCfg.eUnitTypes UnitType
		{
			get { return unitType; }
			set { unitType = value; }
		}

		String strName;
		/// <summary>
		/// Gets the user assigned name of the unit. 
		/// </summary>
		public String Name
		{
			get { return strName; }
			set { strName = value; }
		}
	
		byte bLanAddress;
		/// <summary>
		/// Gets the unique id of this unit. 
		/// </summary>
		public byte LanAddress
		{
			get { return bLanAddress; }
		}
        #region Constructors

		/// <summary>
		/// Constructor for WUnit.
		/// N.B. The constructor is internal - hidden from the users of this library.
		/// One should use the GetAllUnits() function that will create a list of wunits.
		/// </summary>
		/// <param name="unitCfg"></param>
        internal WUnit(UnitCfg unitCfg)
        {
        	// Run mode, valve state, measurements and splash settings are not set here.
        	// GetAllUnits fills them in after construction.
        	bLanAddress = unitCfg.LanAddress;
        	strName = unitCfg.Name;
			strGroupName = unitCfg.Group;
        	unitType = unitCfg.UnitType;
			bNoThermalDisinfection = unitCfg.NoThermalDisinfection;
			autoSplashCalendar = unitCfg.AutoSplashCalendar;
        }
        #endregion

        #region Public methods
		
		/// <summary>
		/// Call this method to make the unit execute its running mode. 
		/// Base your return value on the eResult enum. 
		/// </summary>
        public Task.eResults StartRunningModeUnit()
        {
        	// Each command opens its own StorageManager from the shared context's connection
        	// string, and the task result is returned unchanged.
        	StorageManager storageManager = new StorageManager(WContext.Context.ConnectionString);
        	return Task.CreateNewStartRunningModeTask(this.LanAddress).Execute(storageManager);
        }
		
		/// <summary>
		/// Call this method to make the unit execute its standby mode. 
		/// Base your return value on the eResult enum. 
		/// </summary>
		public Task.eResults StopRunningModeUnit()
		{
			StorageManager storageManager = new StorageManager(WContext.Context.ConnectionString);
			return Task.CreateNewStopRunningModeTask(this.LanAddress).Execute(storageManager);
		}

		/// <summary>
		/// Call this method to make the unit stop splashing. 
		/// Base your return value on the eResult enum. 
		/// </summary>
		public Task.eResults StopSplashing()
		{
			StorageManager storageManager = new StorageManager(WContext.Context.ConnectionString);
			return Task.CreateNewStopSplashTask(this.LanAddress).Execute(storageManager);
		}

		/// <summary>
		/// Call this method to make the unit execute we want to start a measurement.
		/// The duration is in seconds (0 = without end), as the controller executes it. 
		/// Base your return value on the eResult enum. 
		/// </summary>
		public Task.eResults StartSplashing(byte duration)
		{
			StorageManager storageManager = new StorageManager(WContext.Context.ConnectionString);
			return Task.CreateNewStartSplashTask(this.LanAddress, duration).Execute(storageManager);
		}

		/// <summary>
		/// Call this method to make the unit execute we want to start a pulsing measurement.
		/// The duration is the total time in seconds that you want the pulse to be; it will not stop at that time,
		/// it will turn off the valve.
		/// Base your return value on the eResult enum. 
		/// </summary>
		public Task.eResults StartPulsingSplashing(byte duration)
		{
			StorageManager storageManager = new StorageManager(WContext.Context.ConnectionString);
			// The byte duration is widened to int for the pulsing task, so at most 255 seconds can
			// be passed.
			return Task.CreateNewStartPulsingSplashTask(this.LanAddress, (int)duration).Execute(storageManager);
		}

		/// <summary>
		/// Call this method to make the unit close its 3-way valve. 
		/// Base your return value on the eResult enum. 
		/// </summary>
		public Task.eResults CloseThreeWayValve()
		{
			StorageManager storageManager = new StorageManager(WContext.Context.ConnectionString);
			return Task.CreateNewCloseThreeWayValveTask(this.LanAddress).Execute(storageManager);
		}

		/// <summary>
		/// Call this method to make the unit open its 3-way valve. 
		/// Base your return value on the eResult enum. 
		/// </summary>
		public Task.eResults OpenThreeWayValve()
		{
			StorageManager storageManager = new StorageManager(WContext.Context.ConnectionString);
			return Task.CreateNewOpenThreeWayValveTask(this.LanAddress).Execute(storageManager);
		}
		
		/// <summary>
		/// Call this method to mark this unit as deleted. 
		/// Base your return value on the eResult enum. 
		/// </summary>
		public Task.eResults Delete()
		{
			StorageManager storageManager = new StorageManager(WContext.Context.ConnectionString);
			return Task.CreateNewDeleteUnitTask(this.LanAddress).Execute(storageManager);
		}
        #endregion
		#region Other instance methods
		
		public decimal? GetTemperatureOffset()
		{
			StorageManager storageManager = new StorageManager(WContext.Context.ConnectionString);
			Task t = Task.CreateNewGetTemperatureOffsetTask(LanAddress);
			t.Execute(storageManager);
			if(t.Result == Task.eResults.Success)
				if(!string.IsNullOrEmpty(t.ResultString))
					return decimal.Parse(t.ResultString.Replace(".",Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator));
			// A null result means the task failed or returned empty text.
			return null;
		}
		
		/// <summary>
		///  Call this method to replace a broken unit with a new unit. 
		/// </summary>
		public Task.eResults Replace(byte lanAddressNewUnit)
		{
			StorageManager storageManager = new StorageManager(WContext.Context.ConnectionString);
			return Task.CreateNewReplaceUnitTask(LanAddress,lanAddressNewUnit).Execute(storageManager);
		}
		
		/// <summary>
		///  Call this method to set the temperature offset used to calibrate a temperature splash unit.
		/// </summary>
		public Task.eResults SetTemperatureOffset(decimal? newTemperatureOffset)
		{
			// A missing offset is rejected with Fails, and no task is run.
			if(!newTemperatureOffset.HasValue)
				return Task.eResults.Fails;
			StorageManager storageManager = new StorageManager(WContext.Context.ConnectionString);
			return Task.CreateNewSetTemperatureOffsetTask(LanAddress,newTemperatureOffset.Value).Execute(storageManager);
		}

		/// <summary>
		///  Call this method to calibrate a flow meter.
		/// </summary>
		public Task.eResults CalibrateWaterConsumption(decimal consumptionInLitres, DateTime starttimeOfMeasurement)
		{
			StorageManager storageManager = new StorageManager(WContext.Context.ConnectionString);
			return Task.CreateNewCalibrateWaterConsumptionTask(LanAddress,consumptionInLitres,starttimeOfMeasurement).Execute(storageManager);
		}

		/// <summary>
		///  Saves the changes in the units to the database.
		/// </summary>
		public static Task.eResults Save(List<WUnit> unitsToSave)
		{
			StorageManager storageManager = new StorageManager(WContext.Context.ConnectionString);
			Configuration config;
			config = storageManager.GetRunningConfigFromDb();
			foreach(WUnit unitFromPage in unitsToSave)
			{
				// Units are matched by LAN address in a fresh copy of the running configuration.
				// Only Name, UnitType and Group are taken from the page; all other settings stay
				// as stored.
				UnitCfg unitInConfig = config.GetUnitByLanAddress(unitFromPage.LanAddress);
				// maybe the unit is already deleted after the page is displayed.
				if(unitInConfig != null)
				{
				// The name and group are passed through ConvertToSafeHtml before they are saved.
				unitInConfig.Name = General.ConvertToSafeHtml(unitFromPage.Name);
				unitInConfig.UnitType = unitFromPage.UnitType;
				unitInConfig.Group = General.ConvertToSafeHtml(unitFromPage.GroupName);
				}
			}
			// The configuration is saved even when no unit matched.
			Task.eResults result = storageManager.SaveNewConfigToCpu(config);
			return result;
		}
		
		/// <summary>
        /// Gets the current firmware version of the unit.
        /// If this method fails, the result is an empty string.
		 ///</summary>
        public static string GetFirmwareVersion(byte lanAddress)
        {
        	StorageManager storageManager = new StorageManager(WContext.Context.ConnectionString);
        	Task taskGetFirmwareVersion = Task.CreateNewGetFirmwareVersionTask(lanAddress);
			taskGetFirmwareVersion.Execute(storageManager);
			if(taskGetFirmwareVersion.Result  == Task.eResults.Success)
        		return taskGetFirmwareVersion.ResultString;
        	// An empty string is returned when the task result is not Ok.
        	return "";
        }
		
		/// <summary>
		/// Call this method to make the unit execute its running mode. 
		/// Base your return value on the eResult enum. 
		/// </summary>
        public static Task.eResults StartRunningModeUnit(byte lanAddress)
        {
        	StorageManager storageManager = new StorageManager(WContext.Context.ConnectionString);
        	return Task.CreateNewStartRunningModeTask(lanAddress).Execute(storageManager);
        }
		
		/// <summary>
		/// Call this method to make the unit execute its standby mode. 
		/// Base your return value on the eResult enum. 
		/// </summary>
		public static Task.eResults StopRunningModeUnit(byte lanAddress)
		{
			StorageManager storageManager = new StorageManager(WContext.Context.ConnectionString);
			return Task.CreateNewStopRunningModeTask(lanAddress).Execute(storageManager);
		}

		/// <summary>
		/// Call this method to make the unit stop splashing. 
		/// Base your return value on the eResult enum. 
		/// </summary>
		public static Task.eResults StopSplashing(byte lanAddress)
		{
			StorageManager storageManager = new StorageManager(WContext.Context.ConnectionString);
			return Task.CreateNewStopSplashTask(lanAddress).Execute(storageManager);
		}

		/// <summary>
		/// Call this method to make the unit execute we want to start a measurement.
		/// The duration is in seconds (0 = without end), as the controller executes it. 
		/// Base your return value on the eResult enum. 
		/// </summary>
		public static Task.eResults StartSplashing(byte lanAddress, byte duration)
		{
			StorageManager storageManager = new StorageManager(WContext.Context.ConnectionString);
			return Task.CreateNewStartSplashTask(lanAddress, duration).Execute(storageManager);
		}

		/// <summary>
		/// Call this method to make the unit execute we want to start a pulsing measurement.
		/// The duration is the total time in seconds that you want the pulse to be; it will not stop at that time,
		/// it will turn off the valve.
		/// Base your return value on the eResult enum. 
		/// </summary>
		public static Task.eResults StartPulsingSplashing(byte lanAddress, byte duration)
		{
			StorageManager storageManager = new StorageManager(WContext.Context.ConnectionString);
			return Task.CreateNewStartPulsingSplashTask(lanAddress, (int)duration).Execute(storageManager);
		}

		/// <summary>
		/// Call this method to make the unit close its 3-way valve. 
		/// Base your return value on the eResult enum. 
		/// </summary>
		public static Task.eResults CloseThreeWayValve(byte lanAddress)
		{
			StorageManager storageManager = new StorageManager(WContext.Context.ConnectionString);
			return Task.CreateNewCloseThreeWayValveTask(lanAddress).Execute(storageManager);
		}

		/// <summary>
		/// Call this method to make the unit open its 3-way valve. 
		/// Base your return value on the eResult enum. 
		/// </summary>
		public static Task.eResults OpenThreeWayValve(byte lanAddress)
		{
			StorageManager storageManager = new StorageManager(WContext.Context.ConnectionString);
			return Task.CreateNewOpenThreeWayValveTask(lanAddress).Execute(storageManager);
		}
		
		#region Other static methods
		
		/// <summary>
		/// Call this method to get the associated UnitCfg.
		///</summary>		
		public static UnitCfg GetUnitConfigByLanAddress(byte lanAddress)
		{
			StorageManager storageManager = new StorageManager(WContext.Context.ConnectionString);
			Configuration config = storageManager.GetRunningConfigFromDb();
			// Without a running configuration this throws instead of returning null. A null return
			// means only that no unit has this LAN address.
			if(config == null)
				throw new WGeneral.NoRunningConfigFoundException();
			foreach(UnitCfg unit in config.Units)
				if(unit.LanAddress == lanAddress)
					return unit;
			return null;
		}

		/// <summary>
		/// Executes a custom command for a UCU. Only for use in the web interface test page. 
		/// </summary>
		public static string DoUcuCustomCommand(string connectionString, string customCommand)
		{
			StorageManager storageManager = new StorageManager(connectionString);
			Task t = Task.CreateNewDoUcuCustomCommandTask(customCommand);
			// Any result other than Ok returns the literal "Error". Unlike the other methods, this
			// one uses the passed connection string.
			if(t.Execute(storageManager) == Task.eResults.Success)
				return t.ResultString;
			else
				return "Error";
		}
		/// <summary>
		/// Call this method to get the associated WUnit.
		///</summary>		
		public static WUnit GetUnitByLanAddress(byte lanAddress)
		{
			// This builds the full list, including disinfection state, for a single lookup.
			// Deleted units are never found.
			List<WUnit> units = GetAllUnits();
			foreach(WUnit wunit in units)
				if(wunit.LanAddress == lanAddress)
					return wunit;
			return null;
		}
		
		/// <summary>
		/// Gets all the UnitCfgs from the running config that match the given UnitType.
		/// </summary>
		public static List<UnitCfg> GetAllUnitConfigsByUnitType(UnitCfg.eUnitTypes unittype)
		{
			StorageManager storageManager = new StorageManager(WContext.Context.ConnectionString);
			Configuration config = storageManager.GetRunningConfigFromDb();
			List<UnitCfg> result = new List<UnitCfg>();
			// Unlike the other lookups, this one has no null check on the configuration.
			foreach(UnitCfg unit in config.Units)
				if(unit.UnitType == unittype)
					result.Add(unit);
			result.Sort();
			return result;
		}
		
		/// <summary>
		///  Saves the changes in the given UnitConfigs to the database.
		/// </summary>
		public static Task.eResults Save(List<UnitCfg> unitConfigs)
		{
			StorageManager storageManager = new StorageManager(WContext.Context.ConnectionString);
			Configuration config;
			config = storageManager.GetRunningConfigFromDb();
			
			List<UnitCfg> unitsToBeReplaced = new List<UnitCfg>();
			// Each existing entry is collected at most once, even when several passed
			// configurations share its LAN address.
			foreach(UnitCfg passedInUnitCfg in config.Units)
				foreach(UnitCfg unitCfg in unitConfigs)
                    if ((unitCfg.LanAddress == passedInUnitCfg.LanAddress)&& (!unitsToBeReplaced.Contains(passedInUnitCfg)))
					   unitsToBeReplaced.Add(passedInUnitCfg);
                
			// first remove all units that will be replaced, then add the new/replaced ones
			foreach(UnitCfg u in unitsToBeReplaced)
				config.Units.Remove(u);
			// Every passed configuration is added, including ones that replace nothing. The list
			// is sorted again afterwards.
			foreach(UnitCfg unitCfg in unitConfigs)
				config.Units.Add(unitCfg);
			config.Units.Sort();
			
			Task.eResults result = storageManager.SaveNewConfigToCpu(config);

			return result;
		}
		
		/// <summary>
		///  Saves the changes in the given UnitConfig to the database.
		/// </summary>
		public static Task.eResults Save(UnitCfg unit)
		{
			StorageManager storageManager = new StorageManager(WContext.Context.ConnectionString);
			Configuration config = storageManager.GetRunningConfigFromDb();
			if(config == null)
				throw new WGeneral.NoRunningConfigFoundException();
			
			// The loop works on a copy of the list, so removing and adding items inside it is
			// allowed. The replacement goes to the end of the list and is not re-sorted.
			foreach(UnitCfg u in config.Units.ToArray())
				if(u.LanAddress == unit.LanAddress)
				{
					config.Units.Remove(u);
					config.Units.Add(unit);
					break;
				}
			
			// If no unit has the LAN address, the configuration is saved unchanged and the unit is
			// not added.
			Task.eResults result = storageManager.SaveNewConfigToCpu(config);

			return result;
		}

		/// <summary>
		/// Call this method to get a list of WUnits given a optional unittype and group name.
		///</summary>		
		public static List<WUnit> GetAllUnits(UnitCfg.eUnitTypes unitType, string groupName)
		{
			List<WUnit> result = new List<WUnit>();
			foreach(WUnit wunit in GetAllUnits())
				if(unitType == UnitCfg.eUnitTypes.NotSet || unitType == wunit.UnitType)
					if(string.IsNullOrEmpty(groupName) || wunit.GroupName == groupName)
						result.Add(wunit);
			return result;
		}

		/// <summary>
		/// Call this method to get a list of WUnits that have splashreports started. This is used on the page where the user can
		/// decide to finish splash reports.
		///</summary>		
		public static List<WUnit> GetAllUnitsForSplashReport()
		{
			List<WUnit> allWunits = GetAllUnits();
			List<WUnit> result = new List<WUnit>();
			StorageManager storageManager = new StorageManager(WContext.Context.ConnectionString);
			List<SplashReport> allLastSplashreportsPerUnit = storageManager.GetLastSplashreportPerUnit();
			foreach(WUnit wunit in allWunits)
				if(wunit.bSaveSplashReportsInDb &&
				   wunit.UnitType != UnitCfg.eUnitTypes.BCU &&
				   wunit.UnitType != UnitCfg.eUnitTypes.FCU &&
				   wunit.UnitType != UnitCfg.eUnitTypes.Sluice) // these are perm. pulsing, bSaveSplashReportsInDb is true
				{
					result.Add(wunit);
					bool splashReportExists = false;
					foreach(SplashReport lastSplashReport in allLastSplashreportsPerUnit)
						if(lastSplashReport.LanAddress == wunit.LanAddress)
						{
							splashReportExists = true;
							// The calendar is read from UnitCfg in the constructor. A null
							// calendar would throw here.
							if(wunit.autoSplashCalendar.IsValid)
							{
								DateTime dateTimeOfLastScheduledCompleteSplash = wunit.autoSplashCalendar.GetDateTimeOfLastScheduledSplash();
								//if the last complete splash can not be found in the present units last splashreport, the complete splash has not run
								if(dateTimeOfLastScheduledCompleteSplash.Date > lastSplashReport.Date.Date)
									wunit.bLastSplashReportExpired = true;
							}
							else
							{
								// we need an extra margin here, otherwise we are always below the cut-off date
								if(lastSplashReport.Date < (DateTime.Now.Add(-wunit.tsMaxIdleTimeNoUse).AddMinutes(-10)))
									wunit.bLastSplashReportExpired = true;
							}
						}
					// A unit with no report at all counts as expired. This is only set after the
					// whole report list has been searched.
					if(!splashReportExists)
						wunit.bLastSplashReportExpired = true;
					// This runs last on purpose. A unit that does not have to splash after the
					// idle time is never shown as expired, whatever the checks above found.
					if(!wunit.bMustSplashAfterMaxIdleTimeNoUseIsExpired)
						wunit.bLastSplashReportExpired = false;
				}
			return result;
		}

		/// <summary>
		/// Call this method to get a list of SplashReports.
		///</summary>		
		public static List<SplashReport> GetSplashReports(byte lanAddress, DateTime periodStartTime, DateTime periodEndTime)
		{
			StorageManager storageManager = new StorageManager(WContext.Context.ConnectionString);
			return storageManager.GetSplashReports(lanAddress, periodStartTime, periodEndTime);
		}

        /// <summary>
        /// Call this method to get a list of all WUnits that are not deleted.
        /// </summary>		
        public static List<WUnit> GetAllUnits()
        {
            StorageManager storageManager = new StorageManager(WContext.Context.ConnectionString);
            try
            {
                Configuration config = storageManager.GetRunningConfigFromDb();
                if (config == null)
                    throw new WGeneral.NoRunningConfigFoundException();
                List<UnitState> unitStates = storageManager.GetAllActualStates();
                List<WUnit> result = new List<WUnit>();

                // A log entry is written when the configuration holds more than five units beyond
                // the number of live states. Listing still goes on normally.
                if (config.Units.Count - unitStates.Count > 5)
                {
                    storageManager.WriteLogMessage("", eLogMessageTypes.NoActualUnitStatesFound);
                }
                foreach (UnitCfg unit in config.Units)
                {
                    if (!unit.IsDeleted)
                    {
                        WUnit unitToCreate = new WUnit(unit);
                        // These defaults stay in place when no live state matches the unit's LAN
                        // address. Such a unit shows a closed valve, the NoCommunication run mode and
                        // no measurement.
                        unitToCreate.valveState = eValveStates.Closed;
                        unitToCreate.bMustSplashAfterMaxIdleTimeNoUseIsExpired = unit.MustSplashAfterMaxIdleTimeNoUseIsExpired;
                        unitToCreate.runMode = eRunmodes.NoCommunication;
                        unitToCreate.bSaveSplashReportsInDb = unit.SaveSplashReportsInDb;
                        unitToCreate.bSerial = unit.SerialNumber;
                        unitToCreate.tsMaxIdleTimeNoUse = unit.MaxIdleTimeNoUse;
                        unitToCreate.bNoThermalDisinfection = unit.NoThermalDisinfection;

                        foreach (UnitState unitState in unitStates)
                        {
                            if (unitState.LanAddress == unit.LanAddress)
                            {
                                // A temperature is only copied for the types listed here. The
                                // other types keep a null LastMeasurement. The measurement time is
                                // still copied for every type.
                                switch (unit.UnitType)
                                {
                                    case UnitCfg.eUnitTypes.BCU:
                                    case UnitCfg.eUnitTypes.Sluice:
                                    case UnitCfg.eUnitTypes.Shower:
                                    case UnitCfg.eUnitTypes.TCU:
                                    case UnitCfg.eUnitTypes.Handbasin:
                                    unitToCreate.dLastMeasurement = unitState.Temperature;
                                        break;
                                }
							unitToCreate.dtLastMeasurementTime = unitState.StartTime;
                                if (unitState.RunMode)
                                    unitToCreate.runMode = eRunmodes.On;
                                else
                                    unitToCreate.runMode = eRunmodes.Off;
                                // Either valve being open is shown as Open. ValveState does not
                                // tell the main valve and the 3-way valve apart.
                                if (unitState.ValveOpen || unitState.ThreeWayValveOpen)
                                    unitToCreate.valveState = eValveStates.Open;
                                else
                                    unitToCreate.valveState = eValveStates.Closed;
                            }
                        }
                        result.Add(unitToCreate);
                    }
                }

				// sort by groupname, unittype, name
				result.Sort();
            
			if (config.DisinfectionConfig.UseDisinfection)
			{
				List<WDisinfectionReportShower> allDisinfectionReports = WDisinfectionReportShower.GetDisinfectionReportsShowers(result, storageManager);
					
				// If several reports are not Ok, the message of the last one in the list is kept.
				// Below, it is used only for BCU units that have no report of their own.
				string mainErrorMessage = "";
				foreach (WDisinfectionReportShower shower in allDisinfectionReports)
				{
					if (shower.DisinfectionReportDetail.Result != eDisinfectionResult.Success)
                    {
						// A detail message takes precedence. Otherwise the report's message is
						// used, with its extra text appended after ": " when present.
						if (shower.DisinfectionReportDetail.MainErrorMessage != eLogMessageTypes.NotSet)
							mainErrorMessage = LH.GetPhrases(shower.DisinfectionReportDetail.MainErrorMessage);
						else
						{
							mainErrorMessage = LH.GetPhrases(shower.DisinfectionReport.MainErrorMessage);
							if (!string.IsNullOrEmpty(shower.DisinfectionReport.MainErrorMessageString))
								mainErrorMessage += ": " + shower.DisinfectionReport.MainErrorMessageString;
						}
                    }
				}
				
				foreach (WUnit unit in result)
				{
                    if ((unit.UnitType == UnitCfg.eUnitTypes.Shower)
                        || (unit.UnitType == UnitCfg.eUnitTypes.BCU)
                        || (unit.UnitType == UnitCfg.eUnitTypes.Handbasin))
                    {
                        // Units marked NoThermalDisinfection keep the default DisinfectionState
                        // and a null error message.
                        if (!unit.NoThermalDisinfection)
                        {
                            bool unitFound = false;
                            foreach (WDisinfectionReportShower shower in allDisinfectionReports)
                                if (shower.WUnit.LanAddress == unit.LanAddress)
                                {
                                    unitFound = true;
                                    if (shower.DisinfectionReportDetail.Result != eDisinfectionResult.Success)
								    {
									    unit.disinfectionState = eDisinfectionResult.Fails;
									    if (shower.DisinfectionReportDetail.MainErrorMessage != eLogMessageTypes.NotSet)
										    unit.strDisinfectionErrorMessage = LH.GetPhrases(shower.DisinfectionReportDetail.MainErrorMessage);
									    else
									    {
										    unit.strDisinfectionErrorMessage = LH.GetPhrases(shower.DisinfectionReport.MainErrorMessage);
										    if (!string.IsNullOrEmpty(shower.DisinfectionReport.MainErrorMessageString))
											    unit.strDisinfectionErrorMessage += ": " + shower.DisinfectionReport.MainErrorMessageString;
									    }
								    }
								    else if (shower.DisinfectionReport.StartTime < System.DateTime.Now.AddDays(-config.DisinfectionConfig.IntervalInDays))
								    {
									    unit.disinfectionState = eDisinfectionResult.Fails;
									    unit.strDisinfectionErrorMessage = "Vorige desinfectie is verlopen";
								    }
								    else
									    unit.disinfectionState = eDisinfectionResult.Success;
								}
							
								// A unit with no report is Fails, except a BCU unit. A BCU
								// unit only becomes Fails when some other report carried an error
								// message; otherwise it keeps its default state.
								if (!unitFound && unit.UnitType != UnitCfg.eUnitTypes.BCU)
								{
									unit.disinfectionState = eDisinfectionResult.Fails;
									unit.strDisinfectionErrorMessage = mCheck.DisinfectionNoData;
								}
								else if (!unitFound && unit.UnitType == UnitCfg.eUnitTypes.BCU && !string.IsNullOrEmpty(mainErrorMessage))
								{
									unit.strDisinfectionErrorMessage = mainErrorMessage;
									unit.disinfectionState = eDisinfectionResult.Fails;
								}
							}
                        }
					}
				}
				return result;
			}
			catch (Exception ex)
			{
				// The exception is logged and then rethrown, so callers still see it. This
				// includes NoRunningConfigFoundException.
				storageManager.WriteLogMessage(ex.Message, eLogMessageTypes.General);
				throw;
			}
		}
        #endregion
         #endregion
        /// <summary>
        /// Does a ComparableTo on the group name, unittype, and unitname.
        /// </summary>		
        public int CompareTo(object obj)
        {
			// A null or non-WUnit argument compares as equal.
			WUnit test = obj as WUnit;
        	if(test == null)
        		return 0;

			// A null GroupName sorts before any other group.
			if(test.GroupName != this.GroupName)
				return string.Compare(this.GroupName, test.GroupName);
			
			if(test.UnitType != UnitType)
				return General.Compare(UnitType, test.UnitType);
			
			if(Name != null && test.Name != null)
			{
				// Only the last number in each name is used. The text before it is the prefix. For
				// example, "Douche 2" sorts before "Douche 10" because 2 < 10, while a plain
				// string order would put "Douche 10" first.
				MatchCollection thisSequence = System.Text.RegularExpressions.Regex.Matches(this.Name, "\\d+");				
				MatchCollection testSequence = System.Text.RegularExpressions.Regex.Matches(test.Name, "\\d+");
				// this filters out names like "Stoomkraan" because there is no number in it
				if(thisSequence.Count > 0 && testSequence.Count > 0)
				{
					// if all numbers are removed from the name, the name without number is left
					string thisNameWithoutNumbers = this.Name.Remove(this.Name.LastIndexOf(thisSequence[thisSequence.Count-1].Value));
					string testNameWithoutNumbers = test.Name.Remove(test.Name.LastIndexOf(testSequence[testSequence.Count-1].Value));
					if(thisNameWithoutNumbers != testNameWithoutNumbers)
						return thisNameWithoutNumbers.CompareTo(testNameWithoutNumbers);
					else
						return int.Parse(thisSequence[thisSequence.Count-1].Value).CompareTo(int.Parse(testSequence[testSequence.Count-1].Value));
				}
				return this.Name.CompareTo(test.Name);
			}
			
			// A null Name sorts before any other name.
			return string.Compare(this.Name, test.Name);
        }
    }

    /// <summary>
/// General members of Ixmelor.DoucheSysteem.Weblibs
/// </summary>
	public class WGeneral
	{
		/// <summary>
		/// Is thrown between Healtheye web server and Ixmelor.DoucheSysteem.webLibs, if no running configuration was found in database.
		/// Does not say anything about CPU having one, but Healtheye does not - it tries to communicate. 
		/// This could happen if the Healtheye software answers the web query before it has communicated with the CPU and gotten it's config.
		///</summary>		
		public class NoRunningConfigFoundException : System.Exception
		{

		}

        
	}
}
