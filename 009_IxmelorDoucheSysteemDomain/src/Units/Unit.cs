using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;

using Ixmelor.DoucheSysteem.Common.Config;
using Ixmelor.DoucheSysteem.Common;
using System.Data;
using System.Text.RegularExpressions;
using System.Threading;
using Ixmelor.DoucheSysteem.Storage;
using Ixmelor.DoucheSysteem.Communication;
namespace Ixmelor.DoucheSysteem.Domain.Units
{
	[DebuggerDisplay("Unit: {Name}")]
	public class Unit:IComparable
	{
        /// <summary>
        /// Get the PID multiplier and offsets.
        /// </summary>
        /// <remarks>
        /// The PID data is used for internal calculations in the unit. The control valve controller uses a PID control model that takes the temperature set point and the current temperature as incoming data.
        /// Through the PID data entered, the governor sets the opening of the valve. Lead is used to close  as quickly as possible and still avoid water hammer.  Short deceleration time may lead to the valve
        /// closing so fast that it creates a water hammer that can damage the installation. 
        /// </remarks>
        /// <returns></returns>
        public byte[] PID
        {
            get
            {
                // A missing or wrongly sized array is replaced with three zero bytes, so callers
                // always get exactly three bytes.
                if (bPID==null||bPID.Length!=3 )
                {
                    bPID = new byte[3];
                }

                return bPID;
            }
            set
            {
                // The value is sent only to units with a generation above 1. On older units the
                // set is ignored and the old array stays. The comparison is by array reference, so
                // a new array with the same bytes is still sent.
                if (generation>1 && (bPID!=value)) 
                {
                   this.communicator.ChangeProperty(this, Common.Config.UnitCfg.eProperties.PID, value);
                   bPID=value;
                }
            }
        }

      
        /// <summary>
        /// Get the firmware version of the unit.
        /// </summary>
        public FirmwareVersion GetFirmwareVersion()
        {
            return communicator.GetFirmwareVersion(this);
        }

        /// <summary>
        /// Settings for the automatic splashcalendar. If this is set and valid the Splashreportinterval is ignored.
        /// </summary>
		public AutoSplashCalendar AutoSplashCalendar 
		{
			get { return autoSplashCalendar; }
			set 
			{
				// On generation-1 units the set is silently ignored and the field keeps its
				// previous value.
				if (generation > 1) {
					this.communicator.ChangeProperty (this, Common.Config.UnitCfg.eProperties.AutoSplashCalendar, value);
					autoSplashCalendar = value;
				} 

			}
		}

        /// <summary>
        /// This property is only availlable for the glucose meter type.
        /// </summary>
        /// <remarks>
        /// Sets the times when the meter must be active. At other times it is in sleepmode.
        /// </remarks>
        public TimeInterval IntervalAvailable
        {
            get { return intervalAvailable; }
            set
            {
                // On generation-1 units the set is silently ignored.
                if (generation > 1)
                {
                    this.communicator.ChangeProperty(this, Common.Config.UnitCfg.eProperties.IntervalAvailable, (object)value);
                    intervalAvailable = value;
                }
               
            }
        }

	    public bool HasCommunicationErrors
	    {
	        // This is true only while the last poll failed and the history holds no state from the
	        // last 30 minutes. A single failed read after recent good ones does not count as an
	        // error.
	        get
	        {
	            if (dtLastUpdateStateCommunicationError.HasValue)
	            {
	                if (StateHistory.GetStates(System.DateTime.Now.AddMinutes(-30)).Count < 1)
	                {
	                    return true;
	                }
	            }

	            return false;
	        }}

	    /// <summary>
        /// Get or set the number of pulses the watermeter generates per afgelegde liter
        /// </summary>
        public int ConsumptionPulsesPerLitre { get; set; }

        /// <summary>
        /// Vraag of zet het hoogste temperatuur op de boiler. Als de boiler warmer wordt wordt de waterstroom uitgezet.
        /// </summary>
        /// <remarks>
        /// Deze instelling is niet beschikbaar vor boiler serie EU17 timeFactor indien instelling HREU hoger is dan 50 graden.
        /// </remarks>
        public byte TemperatureProtectionHighestLimit
        {
            get
            {
                return bTemperatureProtectionHighestLimit;
            }
            set
            {
                if (bTemperatureProtectionHighestLimit != value)
                {

                    // On an EU17 a new value above 50 is replaced by 50 before it is sent.
                    if (value > 50 && this.UnitType == UnitCfg.eUnitTypes.Shower)
                    {
                        // Indien instelling HREU hoger is dan 50 graden is instelling van EU17 timeFactor niet beschikbaar vor boiler firmware.

                        value = 50;
                    }

                    // Both limits travel together as {lowest, highest}. The other half is taken
                    // from the current property value, so a change to one limit resends the
                    // unchanged other limit.
                    this.communicator.ChangeProperty(this, UnitCfg.eProperties.TemperatureProtection, new byte[] { this.TemperatureProtectionLowestLimit, value });
                    bTemperatureProtectionHighestLimit = value;
                }

            }
        }

        /// <summary>
        /// Vraag of zet de laagste temperatuur van de boiler. Als de boiler te koud wordt wordt de controller uitgeschakeld.
        /// <remarks>
        /// a value of 255 will invoke the setting of the recommended value.
        /// </remarks>
        /// </summary>
        public byte TemperatureProtectionLowestLimit
        {
            get
            {
                return bTemperatureProtectionLowestLimit;
            }
            set
            {
            
                    if (bTemperatureProtectionLowestLimit != value)
                    {
                        // The pair order is {lowest, highest}, matching the highest-limit setter
                        // and the download, which reads index 0 as lowest.
                        this.communicator.ChangeProperty(this, UnitCfg.eProperties.TemperatureProtection, new byte[] { value,this.TemperatureProtectionHighestLimit  });
                        bTemperatureProtectionLowestLimit = value; 
                    }
              
            }
        }

        /// <summary>
        /// Set the setpoint temperature of the boiler
        /// </summary>
        public byte SetPointTemperature
        {
            get
            {
                return bSetPointTemperature;
            }
            set
            {
                if (bSetPointTemperature != value)
                {
                    this.communicator.ChangeProperty(this, UnitCfg.eProperties.SetPointTemperature, value);
                    bSetPointTemperature = value;
                }
            }
        }
      
        private string strName="UNK";
        private byte[] serialNumber=new byte[4];
        private string strGroupName="UNKNOWN";
        private int generation = 1;
        protected UnitCommunicationModule communicator;
        private byte[] bPID;
        
		internal Unit (UnitCfg.eUnitTypes unitType, UnitCommunicationModule communicator) 
		{
            this.communicator = communicator;
            this.unitType = unitType;
          
        }

        [Obsolete]
		public bool UnitWasOutsideCriticalBounds(DateTime periodStartTime)
		{
            if (this.StateHistory != null && this.UnitType == UnitCfg.eUnitTypes.TCU)
            {
                List<UnitState> historyOfUnit = this.StateHistory.GetStates(periodStartTime);

                foreach (UnitState unitState in historyOfUnit)
                {
                    if (unitState.Temperature < this.TemperatureProtectionLowestLimit)
                    {
                        return true;
                    }
                }

                foreach (UnitState unitState in historyOfUnit)
                {                        
                    if (unitState.Temperature > this.TemperatureProtectionHighestLimit)
                        {
                            return true;
                        }                        
                }
            } 

			return false;
		}

        public bool UnitWasOutsideCriticalBounds(DateTime periodStartTime, StorageManager storeMgr)
        {
            if (this.StateHistory != null && this.UnitType == UnitCfg.eUnitTypes.TCU)
            {
                // Rows are fetched for this unit's LAN address from the given start time on. Each
                // Temperature value is parsed from its string form.
                var dt=storeMgr.GetRecordset("SELECT * FROM unitstatehistory WHERE LanAddress="+this.LanAddress+" AND Date >=" +storeMgr.GetSafeSql(periodStartTime));
                foreach (DataRow dr in dt.Rows)
                {
                    decimal temp = Decimal.Parse(dr["Temperature"].ToString());

                    // Test laagste ondergrens
                     if (temp < this.TemperatureProtectionLowestLimit)
                        {
                            return true;
                        }
                }

                foreach (DataRow dr in dt.Rows)
                {
                    decimal temp = Decimal.Parse(dr["Temperature"].ToString());
                    //Test bovengrens
                    if (temp > this.TemperatureProtectionHighestLimit)
                    {
                        return true;
                    }                        
                }
            } 

            return false;
        }

        public eSensors GetEnabledSensors(Unit unit)
        {
            return this.communicator.GetEnabledSensors(unit);
        }

        public void SetEnabledSensors(Unit unit, eSensors enabledSensors)
        {
            this.communicator.SetEnabledSensors(unit,enabledSensors);
        }
       
        public void OpenThreeWayValve()
        {
            // Zero duration and pulse time are passed with open=true.
            this.communicator.SetThreeWayValve(this, 0, 0, true);
        }

        public void OpenThreeWayValve(bool noExceptions)
        {
            try
            {
                OpenThreeWayValve();
            }
            catch (Exception ex)
            {

            }
        }

        public void CloseThreeWayValve()
        {
            this.communicator.SetThreeWayValve(this, 0, 0, false);
        }

        public List<UnitState> GetStateHistory(DateTime periodStartTime)
        {
            return this.stateHistory.GetStates(periodStartTime);
        }

		public override string ToString ()
		{
			return this.GroupName + "=>" + LH.GetPhrases (this.UnitType) + " " + this.Name;
		}

		public void StartRunningMode()
		{
            this.communicator.StartRunningMode(this);
		}

		public override bool Equals (object obj)
		{
			Unit u = obj as Unit;

			// Units count as equal when they share a LAN address above 0. Address 0 falls back to
			// reference equality.
			if (u != null && (u.LanAddress>0) && (u.LanAddress == this.LanAddress)) {
				return true;
			}

			return base.Equals (obj);
		}

		public class ShowerMayNotInRunningModeIfThreeWayValveIsOpenException: Exception
		{
			public ShowerMayNotInRunningModeIfThreeWayValveIsOpenException(Unit unit)
			{
				Trace.WriteLine (unit.ToString (), "19");
			}
		}

		public void StopRunningMode(bool noErrors) 
		{
			try
			{
					this.communicator.StopRunningMode(this);
			}
			catch (Exception ex)
			{ if (!noErrors)
					throw;
			}

		}


		#region Begin and Endsplashing
		public void StartSplashing(byte durationInSeconds, byte pulseTimeInSeconds, bool generateNoException)
		{
			try
			{
					// The valve and then the solid valve are opened with the same timing. If the
					// first call throws, the second is skipped.
					this.communicator.SetValve(this, durationInSeconds, pulseTimeInSeconds,true);
			        this.communicator.SetSolidValve(this, durationInSeconds, pulseTimeInSeconds, true);
			}
			catch (Exception ex)
			{ if (!generateNoException)
					throw;
			}

		}

		public void StartSplashing(byte durationInSeconds)
		{
			// A pulse time of 0 is used here, and any error is passed on to the caller.
			this.StartSplashing(durationInSeconds, 0, false);
		}

        /// <summary>
        /// Note that the time may exceed one day
        /// It may also be null when it is unknown
        /// </summary>
        /// <returns></returns>
        internal TimeSpan? GetTimeSpanBetweenNowAndLastIrDetection()
		{
            return this.communicator.GetTimeSpanBetweenNowAndLastIrDetection(this);
		}

		public void StopSplashing(bool generateNoException)
		{
			try
			{
				// Both valves are closed in the same order as StartSplashing. A throw on the first
				// leaves the solid valve untouched.
				this.communicator.SetValve(this, 0, 0, false );
			    this.communicator.SetSolidValve(this, 0, 0, false);
			}
			catch (Exception ex)
			{
				if (!generateNoException)
					throw;
			}
		}

        public void SetTemperatureOffset(decimal temperatureOffset)
        {
            this.communicator.SetTemperatureOffset(this,temperatureOffset);
        }

        public decimal GetTemperatureOffset()
        {
            return this.communicator.GetTemperatureOffset(this);
        }

        #endregion

        internal void ChangeSerial(byte[] newSerial, bool changeHardwareAddress )
        {
            // The serial is always updated locally. The hardware address is changed only when
            // asked, and lanAddress is not updated here.
            this.serialNumber = newSerial;
            if (changeHardwareAddress)
            {            
                this.communicator.ChangeProperty(this, UnitCfg.eProperties.SerialNumber, newSerial);
            }
        }

        private bool DownloadConfigFromRealUnit()
        {
            // Each setting is read in its own try block, so one failed read keeps the default or
            // earlier value for that field and does not stop the rest. The return value is false
            // if any required read failed.
            bool noErrors = true;
            try
            {
                this.strName = (this.communicator.GetProperty(this, UnitCfg.eProperties.NamePart1).ToString()
                                + this.communicator.GetProperty(this, UnitCfg.eProperties.NamePart2).ToString() 
                                + this.communicator.GetProperty(this, UnitCfg.eProperties.NamePart3).ToString()
                                + this.communicator.GetProperty(this, UnitCfg.eProperties.NamePart4).ToString()).Trim();
           }
           catch (Exception ex)
           {
               noErrors = false;
           }

            try
            {
                this.strGroupName = (this.communicator.GetProperty(this, UnitCfg.eProperties.GroupNamePart1).ToString()
                                + this.communicator.GetProperty(this, UnitCfg.eProperties.GroupNamePart2).ToString()
                                + this.communicator.GetProperty(this, UnitCfg.eProperties.GroupNamePart3).ToString()).Trim();
          
            }
            catch (Exception ex)
            {
                noErrors = false;
            }

            try
            {
                this.serialNumber = ((byte[])this.communicator.GetProperty(this, UnitCfg.eProperties.SerialNumber));

            }
            catch (Exception ex)
            {
                noErrors = false;
            }

            try
            {
                this.tsSplashTime = ((TimeSpan)this.communicator.GetProperty(this, UnitCfg.eProperties.SplashTime));
            }
            catch (Exception ex)
            {
                noErrors = false;
            }

            // A stored splash time over one hour is replaced through the setter. That sends 10
            // seconds to the unit as well as storing it locally.
            if (this.tsSplashTime.TotalHours > 1)
            {
               this.SplashTime = new TimeSpan(0,0,10);
            }

            try
            {
                this.tsBlockadeTime = ((TimeSpan)this.communicator.GetProperty(this, UnitCfg.eProperties.BlockadeTime));
            }
            catch (Exception ex)
            {
                noErrors = false;
            }

            try
            {
                this.tsSplashTimeAfterMaxIdleTimeNoUse = ((TimeSpan)this.communicator.GetProperty(this, UnitCfg.eProperties.SplashTimeAfterMaxIdleTimeNoUse));
            }
            catch (Exception ex)
            {
                noErrors = false;
            }

            try
            {
                this.tsMaxIdleTimeNoUse = ((TimeSpan)this.communicator.GetProperty(this, UnitCfg.eProperties.MaxIdleTimeNoUse));
            }
            catch (Exception ex)
            {
                noErrors = false;
            }

            try
            {
                this.tsMaxSplashTimeTotal = ((TimeSpan)this.communicator.GetProperty(this, UnitCfg.eProperties.MaxSplashTimeTotal));
            }
            catch (Exception ex)
            {
                noErrors = false;
            }

            try
            {
                this.tsPreSplashingTime = ((TimeSpan)this.communicator.GetProperty(this, UnitCfg.eProperties.PreSplashingTime));
            }
            catch (Exception ex)
            {
                noErrors = false;
            }

            // A pre-splash time over 10 seconds is reset to zero through the setter, which also
            // writes the zero to the unit.
            if (this.tsPreSplashingTime.TotalSeconds > 10)
            {
                this.PreSplashingTime = new TimeSpan(0, 0, 0);
            }

            try
            {
                this.tsTimeFactorAverageTemperature = ((TimeSpan)this.communicator.GetProperty(this, UnitCfg.eProperties.TimeFactorAverageTemperature));
            }
            catch (Exception ex)
            {
                noErrors = false;
            }

            try
            {
                this.bSetPointTemperature = ((byte)this.communicator.GetProperty(this, UnitCfg.eProperties.SetPointTemperature));
            }
            catch (Exception ex)
            {
                noErrors = false;
            }

            try
            {
                // Both protection limits come from one two-byte property: index 0 is the lowest
                // limit and index 1 the highest. The property is read twice, once for each byte.
                this.bTemperatureProtectionHighestLimit = ((byte[])this.communicator.GetProperty(this, UnitCfg.eProperties.TemperatureProtection))[1];
            }
            catch (Exception ex)
            {
                noErrors = false;
            }

            try
            {
                // A failure here, and in the reads below without a flag, leaves noErrors
                // unchanged, so those settings count as optional for the retry decision.
                this.bTemperatureProtectionLowestLimit = ((byte[])this.communicator.GetProperty(this, UnitCfg.eProperties.TemperatureProtection))[0];
           }
            catch (Exception ex)
            {
            }

            try
            {
                this.bMaxSplashTimes = ((byte)this.communicator.GetProperty(this, UnitCfg.eProperties.MaxSplashTimes));
            }
            catch (Exception ex)
            {
                noErrors = false;
            }

			try
			{
			  object oAutoSplashCalendar = this.communicator.GetProperty (this, UnitCfg.eProperties.AutoSplashCalendar);
			  if (oAutoSplashCalendar != null) {
				  this.autoSplashCalendar = ((AutoSplashCalendar)oAutoSplashCalendar);
			  }

			}
			catch (Exception ex)
			{
			}

            try
            {
                object oIntervalAvailable= this.communicator.GetProperty(this, UnitCfg.eProperties.IntervalAvailable);
                if (oIntervalAvailable != null)
                {
                    this.intervalAvailable = ((TimeInterval)oIntervalAvailable);
                }

            }
            catch (Exception ex)
            {
            }

            try
            {
	            var firmwareVersion = GetFirmwareVersion();
	            // The firmware major version becomes the generation, which gates the PID,
	            // RelaisFunction, AutoSplashCalendar and IntervalAvailable setters. While it stays
	            // at the default of 1, those setters do nothing at all.
	            this.generation =firmwareVersion.MajorVersion;
            }
            catch (Exception ex)
            {
            }

            try
            {
                this.RelaisFunction = (byte)this.communicator.GetProperty(this, UnitCfg.eProperties.RelaisFunction);
            }
            catch (Exception ex)
            {
            }

            try
            {
                // PID is read only after the generation is known, so this step must stay below the
                // firmware read.
                if (this.generation > 1)
                {
                    this.bPID = (byte[])this.communicator.GetProperty(this, UnitCfg.eProperties.PID);
                }
            }
            catch (Exception ex)
            {
            }

          return noErrors;
        }

        internal UnitState UpdateState()
        {
            UnitState newState = null;
            try
            {
                bool noRetries = false;
                // If the last failure was less than 15 seconds ago, the state read runs without
                // retries. This keeps a unit that stays unreachable from stalling each polling
                // pass.
                if (this.dtLastUpdateStateCommunicationError!=null && this.dtLastUpdateStateCommunicationError > System.DateTime.Now.AddSeconds(-15))
                {
                        noRetries = true;
                }

                newState = this.communicator.GetUnitState(this,noRetries);

            }
            catch (Exception ex)
            {
            }


            // A null state means the read failed or threw. The failure time is then recorded,
            // which both turns off retries for the next 15 seconds and feeds
            // HasCommunicationErrors.
            if (newState != null)
            {
				this.CurrentState = newState;
                this.Connected = true;
                this.dtLastUpdateStateCommunicationError = null;
            }
            else
            {

                this.dtLastUpdateStateCommunicationError = System.DateTime.Now;
                this.Connected = false;
            }

            return newState;

          
        }

        #region state
        private StateHistory stateHistory = new StateHistory();

		public StateHistory StateHistory 
		{
			get
			{
				return this.stateHistory;
			}
		}

        private UnitState currentState;
        public UnitState CurrentState
        {
            get
            {
                // A state older than 5 seconds counts as unknown. Callers get null rather than
                // stale readings, even though StateHistory still holds the state.
                if (this.currentState != null)
                {
                    if (this.currentState.StartTime> DateTime.Now.AddSeconds(-5))
                    { 
                        return this.currentState;
                    }
                }

                return null;
            }

            set
            {
                // Every assigned state is also appended to the history, including repeats of the
                // same object. The getter's 5-second freshness check does not apply to the
                // history.
                this.currentState = value;
                this.stateHistory.AddState(this.currentState);
            }

        }

		private bool? bConnected;

		public bool? Connected
		{
			get
			{
				return this.bConnected;
			}
			set
			{
				this.bConnected = value;

			}
		}
		#endregion

		public int CompareTo (object obj)
		{
			Unit u = obj as Unit;

			// A non-Unit or null argument compares as equal.
			if (u == null)
				return 0;
			
			// Units sort by group name, then by type, then by name. Within a name, the last run of
			// digits is compared as a number, so "Douche 2" sorts before "Douche 10".
			if ((u.GroupName != this.GroupName)  && (this.GroupName != null))
				return this.GroupName.CompareTo (u.GroupName);
			
			if (u.UnitType != this.UnitType )
				return Ixmelor.DoucheSysteem.Common.General.Compare (this.UnitType, u.UnitType);
			
			if (this.Name != null && u.Name != null) {
				//Try to split up the name.
                MatchCollection hisWordMatches = Regex.Matches(u.Name, @"\d+");
                MatchCollection myWordMatches = Regex.Matches(this.Name,  @"\d+");
				// The text before the last number must match exactly before the numbers are
				// compared. Names without digits fall back to a plain ordinal-culture string
				// comparison.
				if (myWordMatches.Count > 0 && hisWordMatches.Count > 0) {
					//We have a number
					// Compare "the rest" of name with the "rest" of his name.
                    var myRest = this.Name.Remove(this.Name.LastIndexOf(myWordMatches[myWordMatches.Count - 1].Value));
                    var hisRest = u.Name.Remove(u.Name.LastIndexOf(hisWordMatches[hisWordMatches.Count - 1].Value));

					if (myRest!=hisRest)
						return myRest.CompareTo(hisRest);
					else
                        return int.Parse(myWordMatches[myWordMatches.Count - 1].Value).CompareTo(int.Parse(hisWordMatches[hisWordMatches.Count - 1].Value));

				} else
					return this.Name.CompareTo (u.Name);

			} else
				return string.Compare (this.Name, u.Name);

		}

        public UnitCfg GetCurrentConfig()
        {
            UnitCfg uc = new UnitCfg();
            uc.BlockadeTime = this.BlockadeTime;
            uc.SplashTimeAfterMaxIdleTimeNoUse = this.SplashTimeAfterMaxIdleTimeNoUse;
            // A unit without a group exports an empty group name, not null.
            if (this.Group != null)
                uc.Group = this.Group.Name;
            else
                uc.Group = "";

            uc.LanAddress = this.LanAddress;

            uc.MaxIdleTimeNoUse = this.MaxIdleTimeNoUse;
            uc.MaxSplashTimeTotal = this.MaxSplashTimeTotal;
            uc.Name = this.Name; ;
            uc.PreSplashingTime = this.PreSplashingTime;

            uc.SerialNumber = this.SerialNumber;
            uc.SplashTime = this.SplashTime;
            uc.TemperatureProtectionHighestLimit = this.TemperatureProtectionHighestLimit;
            uc.TemperatureProtectionLowestLimit = this.TemperatureProtectionLowestLimit;
            uc.TimeFactorAverageTemperature = this.TimeFactorAverageTemperature;

                      
            uc.SetPointTemperature = this.SetPointTemperature;
            uc.UnitType = this.UnitType;

            uc.MaxSplashTimes = this.MaxSplashTimes;

            uc.IsDeleted = this.IsDeleted;
            uc.NoThermalDisinfection = this.NoThermalDisinfection;

            uc.AutoSplashCalendar = this.AutoSplashCalendar;
            uc.ConsumptionPulsesPerLitre = this.ConsumptionPulsesPerLitre;

            uc.IntervalAvailable = this.IntervalAvailable;
            uc.RelaisFunction = this.RelaisFunction;
            // The PID getter always gives three bytes, so the exported config never has a null
            // PID.
            uc.PID = this.PID;
            return uc;
        }

        /// <summary>
        /// Each assignment goes through its setter, so every changed value is sent to the unit.
        /// Type is set after the timing fields, so the type defaults can overwrite them when the
        /// type changes. Protection limits and temperature come after the type.
        /// </summary>
        internal void SetNewConfig(UnitCfg unitConfig,Group group)
        {
            this.MaxSplashTimes = unitConfig.MaxSplashTimes;
            this.BlockadeTime = unitConfig.BlockadeTime;
            this.SplashTimeAfterMaxIdleTimeNoUse = unitConfig.SplashTimeAfterMaxIdleTimeNoUse;
            this.MaxIdleTimeNoUse = unitConfig.MaxIdleTimeNoUse;
            this.MaxSplashTimeTotal = unitConfig.MaxSplashTimeTotal;
            this.Name = unitConfig.Name;  
            this.PreSplashingTime = unitConfig.PreSplashingTime;
            this.SplashTime = unitConfig.SplashTime;        
            this.UnitType = unitConfig.UnitType;
            this.SetPointTemperature = unitConfig.SetPointTemperature;
            this.TemperatureProtectionHighestLimit = unitConfig.TemperatureProtectionHighestLimit;
            this.TemperatureProtectionLowestLimit = unitConfig.TemperatureProtectionLowestLimit;
            this.TimeFactorAverageTemperature = unitConfig.TimeFactorAverageTemperature;

            this.IsDeleted = unitConfig.IsDeleted;
            this.NoThermalDisinfection = unitConfig.NoThermalDisinfection;
            this.AutoSplashCalendar = unitConfig.AutoSplashCalendar;

            this.ConsumptionPulsesPerLitre = unitConfig.ConsumptionPulsesPerLitre;
            this.IntervalAvailable = unitConfig.IntervalAvailable;
            this.RelaisFunction = unitConfig.RelaisFunction;

            this.PID = unitConfig.PID;
            // A null group keeps the current group instead of clearing it.
            if (group != null)
                this.Group = group;
            
        }

        private Ixmelor.DoucheSysteem.Common.Config.UnitCfg.eUnitTypes unitType;

        private System.TimeSpan tsMaxIdleTimeNoUse;

        private System.TimeSpan tsSplashTime;

      

        private System.TimeSpan tsBlockadeTime; 

        private System.TimeSpan tsMaxSplashTimeTotal;

        private System.TimeSpan tsSplashTimeAfterMaxIdleTimeNoUse;

        private System.TimeSpan tsPreSplashingTime;

        private System.TimeSpan tsTimeFactorAverageTemperature;

        private byte lanAddress;

        private Group group;


        public TimeSpan SplashReportInterval
        {
            get {

				// A valid auto-splash calendar fixes the interval at 24 hours and overrides the
				// idle time.
				if (this.AutoSplashCalendar.IsValid)
					return new System.TimeSpan (24, 0, 0);
				
                // A HeatExchanger with an idle time under one minute reports every 5 minutes, so a
                // zero idle time never gives a zero interval.
                if (this.MaxIdleTimeNoUse.TotalMinutes < 1 && this.UnitType == UnitCfg.eUnitTypes.Sluice)
                {
                    return new TimeSpan(0, 5, 0);
                }
                else
                {
                    return this.MaxIdleTimeNoUse;
                }
            }
        }


       
        /// <summary>
        /// Gets or sets the time in the day the unit must splash.
        /// </summary>
        /// <value><remarks>
        /// Not all units supports this functions. 
        /// </remarks>The hours that must pass before unit unit starts the splash cycle, when the unit was idle because of inactivity.</value>
        public TimeSpan MaxIdleTimeNoUse
         {
            get
            {
                return this.tsMaxIdleTimeNoUse;
            }
            set
            {
                if (value != this.tsMaxIdleTimeNoUse)
                {
                    // The value is capped at 168 hours (one week) before sending, and the capped
                    // value is what gets stored.
                    if (value > new TimeSpan(168, 0, 0))
                        value = new TimeSpan(168, 0, 0);
                    this.communicator.ChangeProperty(this, UnitCfg.eProperties.MaxIdleTimeNoUse, value);
                    this.tsMaxIdleTimeNoUse = value;

                }

            }
        }

        /// <summary>
        /// the type of the unit
        /// </summary>
        public Ixmelor.DoucheSysteem.Common.Config.UnitCfg.eUnitTypes UnitType {
            get
            {
                return this.unitType;
            } 
            set
            {
                if (this.unitType != value)
                {
                    this.communicator.ChangeProperty(this, UnitCfg.eProperties.UnitType, value);
                    this.unitType = value;

                    // Changing the type also sends that type's default settings through the normal
                    // setters. Each default is written only if it differs from the current value.
                    // Any other type gets no defaults.
                    switch (value)
                    {

                        case Ixmelor.DoucheSysteem.Common.Config.UnitCfg.eUnitTypes.Sluice:
                            this.SplashTime = new TimeSpan(0, 1, 0);
                            this.SetPointTemperature = (byte)(18);
                            this.TimeFactorAverageTemperature = new TimeSpan(72, 0, 0);
                            // For HeatExchanger both protection limits are set to 0. The highest
                            // is sent first as {current lowest, 0}, then the lowest as {0, 0}.
                            this.TemperatureProtectionHighestLimit = 0;
                            this.TemperatureProtectionLowestLimit = 0;
                            this.MaxIdleTimeNoUse = new TimeSpan(0, 0, 0);
                            this.SplashTimeAfterMaxIdleTimeNoUse = new TimeSpan(0, 0, 0);
                            break;
                        case Ixmelor.DoucheSysteem.Common.Config.UnitCfg.eUnitTypes.Toilet:

                            this.SplashTime = new TimeSpan(0, 0, 6);  // this is a standard-shower
                            this.BlockadeTime = new TimeSpan(0, 0, 0); // No blockade between splashes.

                            this.MaxIdleTimeNoUse = new TimeSpan(72, 0, 0); // If used daily this parameter is also important, otherwise there is not splash.

                            this.SplashTimeAfterMaxIdleTimeNoUse = new TimeSpan(0, 0, 6);  // A very short splash of 6 sec after a long idle time 

                            this.PreSplashingTime = new TimeSpan(0, 0, 0); // No pre-splash

                            this.MaxSplashTimes = 0; //No limitation regarding splashes per day.
                            this.MaxSplashTimeTotal = new TimeSpan(0, 0, 0); // No running length of splashs per day, this parameter is not important then 0
                            break;

                        case Ixmelor.DoucheSysteem.Common.Config.UnitCfg.eUnitTypes.Shower:
                        
                            this.SplashTime = new TimeSpan(0, 0, 30);
                            this.BlockadeTime = new TimeSpan(0, 0, 0); // No blockade between splashes.

                            this.MaxIdleTimeNoUse = new TimeSpan(72, 0, 0);

                            this.SplashTimeAfterMaxIdleTimeNoUse = new TimeSpan(0, 0, 30);

                            this.PreSplashingTime = new TimeSpan(0, 0, 0); // No pre-splash
                            // Only the highest limit is preset for EU17; the lowest keeps its
                            // current value.
                            this.TemperatureProtectionHighestLimit = 45;

                            this.MaxSplashTimes = 0; //No limitation regarding splashes per day.
                            this.MaxSplashTimeTotal = new TimeSpan(0, 0, 0); // No running length of splashs per day, this parameter is not important then 0
                            break;

                        case Ixmelor.DoucheSysteem.Common.Config.UnitCfg.eUnitTypes.Urinoir:  
                            this.SplashTime = new TimeSpan(0, 0, 6);  // defaulf burst splash time is 6 second.
                            this.BlockadeTime = new TimeSpan(0, 0, 0); // No blockade between splashes.
                            this.PreSplashingTime = new TimeSpan(0, 0, 0); // No pre-splash
                            this.MaxIdleTimeNoUse = new TimeSpan(0, 0, 0); //No idle timeout
                            this.SplashTimeAfterMaxIdleTimeNoUse = new TimeSpan(0, 0, 0); // No "burst splashing"
                            this.MaxSplashTimes = 0; //No limitation regarding splashes per day.
                            this.MaxSplashTimeTotal = new TimeSpan(0, 0, 0); // No running length of splashs per day, this parameter is not important then 0
                            break;

                        case Ixmelor.DoucheSysteem.Common.Config.UnitCfg.eUnitTypes.Handbasin:
                            this.SplashTime = new TimeSpan(0, 0, 15);
                            this.BlockadeTime = new TimeSpan(0, 0, 0); // No blockade between splashes.
                            this.MaxIdleTimeNoUse = new TimeSpan(72, 0, 0);
                            this.SplashTimeAfterMaxIdleTimeNoUse = new TimeSpan(0, 0, 30);
                            this.PreSplashingTime = new TimeSpan(0, 0, 0); // No pre-splash
                            this.MaxSplashTimes = 0; //No limitation regarding splashes per day.
                            this.MaxSplashTimeTotal = new TimeSpan(0, 0, 0); // No running length of splashs per day, this parameter is not important then 0
                            break;

                        default:
                            break;

                    }

                }

            }
        }

        /// <summary>
        /// the group the unit belongs to.
        /// </summary>
        public Group Group {
            get{
                return this.group;
            }
            set{
             
				// The group properties are written to the unit only for a non-null group that
				// differs from the current group or from the stored name. Setting null never talks
				// to the unit; it only clears the local group and sets the name to empty.
				if (value != null && (this.group == null || !value.Equals (this.group) || value.Name != this.strGroupName)) {
					communicator.ChangeProperty (this, UnitCfg.eProperties.GroupNamePart1, value.Name);
					communicator.ChangeProperty (this, UnitCfg.eProperties.GroupNamePart2, value.Name);
					communicator.ChangeProperty (this, UnitCfg.eProperties.GroupNamePart3, value.Name);
					this.group = value;
					this.strGroupName = this.group.Name;
				}
				// This runs on every set, so the local group and name always follow the value,
				// even when no property write was needed.
				this.group = value;
				if (this.group != null)
					this.strGroupName = this.group.Name;
				else
					this.strGroupName = "";
            }
        }

        /// <summary>
        /// Get or set the groupname as known by the embedded unit.
        /// </summary>
        /// <remarks>
        /// The driver checks at startup the groupname
        /// and creates or associates the corresponding unit with the group.
        /// </remarks>
        public string GroupName
        {
            get
            {
                // Null and empty names both read as empty.
                if (string.IsNullOrEmpty(this.strGroupName))
                {
                    return "";
                }
                else
                {
                    return this.strGroupName;
                }
            }
            internal set
            {
                this.strGroupName = value;
            }


        }

        public bool SaveSplashReportsInDb
        {
            get
            {
                if (this.UnitType == UnitCfg.eUnitTypes.Sluice)
                {
                    return true;
                }

                // Reports are saved for a HeatExchanger always. For other types they are saved
                // only when an idle trigger or a valid calendar exists and the burst splash time
                // after idling is above zero.
                if ((this.tsMaxIdleTimeNoUse.TotalSeconds > 0) || (this.AutoSplashCalendar.IsValid))
                {

                    if ((this.tsSplashTimeAfterMaxIdleTimeNoUse.TotalSeconds > 0))
                    {
                        return true;
                    }
                }

                return false;
            }
        }
        /// <summary>
        /// The low-level hardware address of the unit.
        /// </summary>
        public byte LanAddress
        {
            get
            {
                return this.lanAddress;
            }
        }

        #region SerialSerial

        /// <summary>
        /// The serial of the unit
        /// </summary>
        public byte[] SerialNumber
        {
            get
            {
                return this.serialNumber;
            }
        }

        #region Name related
        /// <summary>
        /// friendly serial number.
        /// </summary>
        public string FriendlyName
        {
            get
            {
                if (this.Name != null)
                {
                    // A unit still named "ucu" (in any case, ignoring spaces) shows its four
                    // serial bytes as hex, for example 0A-1B-2C-3D. A serial shorter than four
                    // bytes falls back to the name.
                    if (this.Name.ToLower().Trim() == "ucu")
                    {
                        try
                        {
                            return this.SerialNumber[0].ToString("X2")
                                 + "-" + this.SerialNumber[1].ToString("X2")
                                 + "-" + this.SerialNumber[2].ToString("X2")
                                 + "-" + this.SerialNumber[3].ToString("X2");
                        }
                        catch (Exception ex)
                        {
                            Debug.WriteLine(ex.ToString());
                            return this.Name;
                        }
                    }
                    else
                        return this.Name;
                }

                return this.Name;
            }
        }

        /// <summary>
        /// Gets or sets the name of the unit. Less then 16 ascii characters.
        /// </summary>
        public string Name
		{
            get
            {
                return this.strName;
            }
            set
            {
                string strTemp = value;
                // Null becomes empty and the name is trimmed, then cut to 16 characters before the
                // ASCII step.
                if (strTemp == null)
                    strTemp = "";
                strTemp = strTemp.Trim();
                if (strTemp.Length > 16)
                    strTemp = strTemp.Substring(0, 16);

                //LCD screen only supports ASCII characters.
                string strBuilder = "";
				// Each character is cut to its low byte, so any code point above 255 turns into a
				// different character instead of being rejected. For example, U+0141 becomes
				// U+0041 ('A'). The truncation to 16 happens before this step, so the length stays
				// at 16 or less.
				foreach (char c in strTemp.Trim().ToCharArray()) {
					strBuilder += (char)(byte)c;
				}

                strTemp = strBuilder;
                // The name is written to the unit only when the cleaned name differs from the
                // stored one.
                if (this.strName != strTemp)
                {

                    // The same full name goes to all four name properties. The communicator
                    // decides which slice each one carries, and DownloadConfigFromRealUnit joins
                    // the four reads back in the order NamePart1 to NamePart4.
                    this.communicator.ChangeProperty(this, UnitCfg.eProperties.NamePart1, strTemp);
                    this.communicator.ChangeProperty(this, UnitCfg.eProperties.NamePart2, strTemp);
                    this.communicator.ChangeProperty(this, UnitCfg.eProperties.NamePart3, strTemp);
                    this.communicator.ChangeProperty(this, UnitCfg.eProperties.NamePart4, strTemp);

                    this.strName = strTemp;
                }
            }
		}
		#endregion

		private bool bIsDeleted=false;
		public bool IsDeleted
		{
			get{ return bIsDeleted;}
			set {bIsDeleted=value;}
		}

		private bool bNoThermalDisinfection=false;
		public bool NoThermalDisinfection
		{
			get{ return bNoThermalDisinfection;}
			set {bNoThermalDisinfection=value;}
		}

        /// <summary>
        /// Gets or sets the function of the relais of the gate(valve) controller.
        /// </summary>
        /// <value><remarks>
        /// Not all gate(valve) controllers supports this functions. See the instruction manual for your unit for the functions.
        /// </remarks>The function of the relais</value>
        private byte bRelaisFunction;
        public byte RelaisFunction
        {
            get
            {
                return this.bRelaisFunction;
            }
            set
            {
                // Values 0 to 4 are accepted and anything larger throws. Values in range are
                // ignored on generation-1 units.
                if (value > 4)
                {
                    throw new ArgumentOutOfRangeException("Relaisfunction too large.");
                }
                if (this.generation > 1)
                {
                    this.communicator.ChangeProperty(this, UnitCfg.eProperties.RelaisFunction, value);
                    bRelaisFunction = value;
                }

            }
        }

        #endregion

        #region Config helper methods

		internal static Unit GenerateUnitFromConfig(UnitCfg unitConfig,Group group,UnitCommunicationModule communicator)
		{
            // The fields are filled directly so that building a unit from stored config sends no
            // property writes.
            Unit newUnit = new Unit(unitConfig.UnitType, communicator);
            newUnit.bIsDeleted = unitConfig.IsDeleted;
            newUnit.bNoThermalDisinfection = unitConfig.NoThermalDisinfection;
            newUnit.tsBlockadeTime = unitConfig.BlockadeTime;
            newUnit.tsSplashTimeAfterMaxIdleTimeNoUse = unitConfig.SplashTimeAfterMaxIdleTimeNoUse;
            newUnit.tsMaxIdleTimeNoUse = unitConfig.MaxIdleTimeNoUse;
            newUnit.tsMaxSplashTimeTotal = unitConfig.MaxSplashTimeTotal;
            newUnit.tsPreSplashingTime = unitConfig.PreSplashingTime;
            newUnit.tsSplashTime = unitConfig.SplashTime;
            newUnit.tsTimeFactorAverageTemperature = unitConfig.TimeFactorAverageTemperature;
            newUnit.serialNumber = unitConfig.SerialNumber;
            newUnit.lanAddress = unitConfig.LanAddress;
            newUnit.strName = unitConfig.Name;
            newUnit.bTemperatureProtectionHighestLimit = unitConfig.TemperatureProtectionHighestLimit;
            newUnit.bTemperatureProtectionLowestLimit = unitConfig.TemperatureProtectionLowestLimit;
            newUnit.bSetPointTemperature = unitConfig.SetPointTemperature;
            newUnit.group = group;
            newUnit.ConsumptionPulsesPerLitre = unitConfig.ConsumptionPulsesPerLitre;
            // The group must be non-null here; unlike SetNewConfig, this method reads group.Name
            // without a check.
            newUnit.strGroupName = group.Name;
			newUnit.autoSplashCalendar = unitConfig.AutoSplashCalendar;
            newUnit.intervalAvailable= unitConfig.IntervalAvailable;
            newUnit.bMaxSplashTimes = unitConfig.MaxSplashTimes;
            newUnit.bRelaisFunction = unitConfig.RelaisFunction;
            newUnit.bPID = unitConfig.PID;
            
            return newUnit;
		}

        internal static Unit DiscoverUnit(byte lanAddress, UnitCommunicationModule communicator, List<Group> Groups,CCU ccu,bool isSimulator)
        {
            // The unit type is read by raw address before a Unit exists, because the constructor
            // needs the type. A null answer means no unit responded at this address.
            object unitType = communicator.GetProperty(lanAddress, UnitCfg.eProperties.UnitType);

            if (unitType!=null)
            {
                Unit newUnit = new Unit((Ixmelor.DoucheSysteem.Common.Config.UnitCfg.eUnitTypes)unitType, communicator);
                   newUnit.lanAddress = lanAddress;
                // A failed download is retried once after 100 ms. In simulator mode the unit is
                // kept even with partial data. Outside simulator mode, two failures drop the unit
                // and return null.
                if (!newUnit.DownloadConfigFromRealUnit() && !isSimulator)
                {
                    Thread.Sleep(100);
                    if (newUnit.DownloadConfigFromRealUnit())
                    {                           
                        System.Console.WriteLine("DownloadConfigFromRealUnit retried successfull.");
                    }
                    else
                    {
                      
                        System.Console.WriteLine("DownloadConfigFromRealUnit retry fails.");
                        return null;
                    }
                }

                // The name "Gr1" replaces an empty group name so that every discovered unit ends
                // up in some group.
                if (String.IsNullOrEmpty(newUnit.GroupName))
                {
                    // should never happened.
                    newUnit.strGroupName = "Gr1";
                }

                if (newUnit.GroupName != null)
                {
                    Group g = null;

                    // Groups are matched by exact, case-sensitive name. An unknown name creates a
                    // new Group and adds it to the caller's list, so that list changes as a side
                    // effect.
                    foreach (Group group in Groups)
                    {
                        if (group.Name == newUnit.GroupName)
                        {
                            g = group;
                            break;
                        }
                    }

                    if (g == null)
                    {
                        g = new Group(ccu);
                        g.Name = newUnit.GroupName;
                        Groups.Add(g);
                    }

                    // The field is set directly rather than through the Group property, so
                    // discovery writes nothing back to the unit.
                    newUnit.group = g;
                }

                return newUnit;
            }

            return null;
        }
        #endregion

        #region IRDetectionAndSplashing

        #region SplashingState

        private byte bSetPointTemperature;

        private byte bTemperatureProtectionLowestLimit;

        private byte bTemperatureProtectionHighestLimit;

        private byte bMaxSplashTimes;
        private DateTime? dtLastUpdateStateCommunicationError;
		private AutoSplashCalendar autoSplashCalendar;

        private TimeInterval intervalAvailable;

        /// <summary>
        /// What is the maximum number of times the fountain is allowed od activated by the detector (value 0 is unlimited, limit is 50)
        /// </summary>
        /// <remarks>
        /// The time limit counter is counted back at 00:01 o' clock.
        /// </remarks>
        public byte MaxSplashTimes
        {
            get
            {
                return this.bMaxSplashTimes;
            }
            set
            {
				// The value is sent only when it changes, and no range check is done here.
				if (value != this.bMaxSplashTimes)
				{
					this.communicator.ChangeProperty(this, UnitCfg.eProperties.MaxSplashTimes, value);
					this.bMaxSplashTimes = value;
				}

            }
        }

        /// <summary>
        /// Get or set the splashtime that is used after a long time of no use
        /// </summary>
        /// <remarks>
        /// When the boiler is unusable for more then the IdleTimeNoUse period the splashtime is set up to the tsSplashTimeAfterMaxIdleTimeNoUse value. 
        /// After this burst splashing the time returns to the splashtime value.
        /// </remarks>
        public System.TimeSpan SplashTimeAfterMaxIdleTimeNoUse
        {
            get
            {
                return this.tsSplashTimeAfterMaxIdleTimeNoUse;
            }
            set
            {
                if (value != this.tsSplashTimeAfterMaxIdleTimeNoUse)
                {
                    // The value is capped at one hour, like SplashTime.
                    if (value > new TimeSpan(1, 0, 0))
                        value = new TimeSpan(1, 0, 0);
                    this.communicator.ChangeProperty(this, UnitCfg.eProperties.SplashTimeAfterMaxIdleTimeNoUse, value);
                    this.tsSplashTimeAfterMaxIdleTimeNoUse = value;

                }
            }
        }

        /// <summary>
        /// Gets or sets the time in the day the unit must splash.
        /// </summary>
        /// <value><remarks>
        /// Not all units supports this functions. 
        /// </remarks>The time that must pass before the unit splash again within the splash cycle..</value>
        public System.TimeSpan MaxSplashTimeTotal
         {
            get
            {
                return this.tsMaxSplashTimeTotal;
            }
            set
            {

                if (value != this.tsMaxSplashTimeTotal)
                {
                    // The value is capped at 250 hours before sending.
                    if (value > new TimeSpan(250, 0, 0))
                        value = new TimeSpan(250, 0, 0);
                    this.communicator.ChangeProperty(this, UnitCfg.eProperties.MaxSplashTimeTotal, value);
                    this.tsMaxSplashTimeTotal = value;

                }
            }
        }
       
       
        /// <summary>
        /// Gets or sets the time in the day the unit must splash.
        /// </summary>
        /// <value><remarks>
        /// Not all units supports this functions. 
        /// </remarks>The time that must pass before the unit splash again within the splash cycle.</value>
        public System.TimeSpan BlockadeTime
        {
            get
            {
                return this.tsBlockadeTime;
            }
            set
            {
                if (value != this.tsBlockadeTime)
                {
                    // The value is capped at 250 hours before sending.
                    if (value > new TimeSpan(250, 0, 0))
                        value = new TimeSpan(250, 0, 0);
                    this.communicator.ChangeProperty(this, UnitCfg.eProperties.BlockadeTime, value);
                    this.tsBlockadeTime = value;

                }

            }
        }


        /// <summary>
        /// Gets es sets the time of the splash.
        /// </summary>
        /// <value><remarks>
        /// Not all units supports this functions. 
        /// </remarks>The time of the splash.</value>
        public System.TimeSpan SplashTime
         {
            get
            {
                return this.tsSplashTime;

            }
            set
            {
                if (value != this.tsSplashTime)
                {
                    // The value is capped at one hour before sending.
                    if (value > new TimeSpan(1, 0, 0))
                        value = new TimeSpan(1, 0, 0);
                    this.communicator.ChangeProperty(this, UnitCfg.eProperties.SplashTime, value);
                    this.tsSplashTime = value;

                }
            }
        }
        #endregion

        /// <summary>
        /// The minimum time a person needs to be in front of the sensor to invoke a splash.
        /// </summary>
        public System.TimeSpan PreSplashingTime
        {
            get
            {
                return this.tsPreSplashingTime;
            }
            set
            {
                if (value != this.tsPreSplashingTime)
                {
                    // The value is capped at 250 seconds, unlike the hour-based caps elsewhere.
                    // For example, 5 minutes is stored as 4 min 10 s.
                    if (value > new TimeSpan(0, 0, 250))
                        value = new TimeSpan(0, 0, 250);
                    this.communicator.ChangeProperty(this, UnitCfg.eProperties.PreSplashingTime, value);
                    this.tsPreSplashingTime = value;

                }
            }
        }

		/// <summary>
		/// Gets or sets the time the unit must splash after left front the unit.
		/// </summary>
		/// <value>
		/// <remarks>
		/// The time that must pass before the unit splash again within the cycle.
		/// </remarks>
		/// </value>
		public System.TimeSpan TimeFactorAverageTemperature
		{
			get
			{
				return this.tsTimeFactorAverageTemperature;
			}
			set
			{
                if (value != this.tsTimeFactorAverageTemperature)
                {
                    // The value is capped at 250 hours before sending.
                    if (value > new TimeSpan(250, 0, 0))
                        value = new TimeSpan(250, 0, 0);
					this.communicator.ChangeProperty(this, UnitCfg.eProperties.TimeFactorAverageTemperature, value);
                    this.tsTimeFactorAverageTemperature = value;

                }
            }
        }

        #endregion

    }
}
