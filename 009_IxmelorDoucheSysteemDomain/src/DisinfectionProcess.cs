/*
 * Runs one disinfection of the shower system as a state machine, one step per call to
 * DoOneDisinfectionLoopAction; nothing loops inside it, so progress needs repeated calls. A run
 * stops the showers' run mode and opens the three-way valve on every BCU. It can then pre-heat,
 * and after that it hands showers to DisinfectionProcessUnit objects. Each of these steers one
 * shower's splashing by temperature until its state history reports it ready, or it fails or times
 * out. One failure round is retried after a delay; after that, or on abort, the valves close,
 * showers cool down by splashing, earlier run modes return, and the report and per-unit details go
 * to the StorageManager. Every mode change goes through the CurrentMode setter, which restarts the
 * mode clock and the per-mode error count that all timeouts and retry limits read.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Ixmelor.DoucheSysteem.Domain;
using Ixmelor.DoucheSysteem.Domain.Units;
using Ixmelor.DoucheSysteem.Common.Disinfection;
using Ixmelor.DoucheSysteem.Common.Config;
using Ixmelor.DoucheSysteem.Common;
using Ixmelor.DoucheSysteem.Storage;


namespace Ixmelor.DoucheSysteem.Domain
{
    public class DisinfectionProcess
    {
       
        #region Constants and static fields

        /// <summary>
        /// Limit on a unit's missing state readings in CheckAndCorrectTemperature; the test is
        /// strictly greater, so the unit fails on the 16th miss.
        /// </summary>
        public const int MAX_COMMUNICATION_ERRORS = 15;
        /// <summary>
        /// Bounds for both valve phases, counted from the start of the mode: BCU valve states are
        /// read only after the minimum, and the phase throws once the maximum has passed with any
        /// BCU not in the wanted position. The minimum is also the quiet time a BCU's infrared
        /// sensor must report before disinfection may go on.
        /// </summary>
        public const int BCU_MIN_CLOSE_AND_OPEN_SECONDS = 1 * 60;
        public const int BCU_MAX_CLOSE_AND_OPEN_SECONDS = 2 * 60;
        /// <summary>
        /// Fraction of disinfection progress, taken from the unit's state history, beyond which a
        /// shower in Disinfection that runs hotter than the upper limit switches to HeatingUp.
        /// </summary>
        public const decimal MAX_PROGRESS_DISINFECTION_HEATINGUP_ABOVE_HIGHER_LIMIT = 0.75M;
        /// <summary>
        /// Lower edge of the ideal band: a shower must pass it to leave HeatingUpFirstTime, and in
        /// Economic order every running shower must reach it before another one starts.
        /// </summary>
        public const int IDEAL_TEMPERATURE_LOWER_LIMIT = 61; //degrees Celcius
        public const decimal IDEAL_TEMPERATURE_HIGHER_LIMIT = 62.5M; //degrees Celcius
        public const decimal DIFFERENCE_BETWEEN_SHOWER_AND_BCU_IN_DEGREES = 1.5M;

        /// <summary>
        /// Required seconds for each whole degree from 60 to 70, falling as the temperature rises,
        /// e.g. 1215 s at 60 degrees against 315 s at 70.
        /// </summary>
        public const decimal TOTAL_SECONDS_REQUIRED_DISINFECTION_ON_60_DEGREES = 1215M;
        public const decimal TOTAL_SECONDS_REQUIRED_DISINFECTION_ON_61_DEGREES = 1060M;
        public const decimal TOTAL_SECONDS_REQUIRED_DISINFECTION_ON_62_DEGREES = 925M;
        public const decimal TOTAL_SECONDS_REQUIRED_DISINFECTION_ON_63_DEGREES = 807M;
        public const decimal TOTAL_SECONDS_REQUIRED_DISINFECTION_ON_64_DEGREES = 705M;
        public const decimal TOTAL_SECONDS_REQUIRED_DISINFECTION_ON_65_DEGREES = 615M;
        public const decimal TOTAL_SECONDS_REQUIRED_DISINFECTION_ON_66_DEGREES = 537M;//ca 9 min
        public const decimal TOTAL_SECONDS_REQUIRED_DISINFECTION_ON_67_DEGREES = 470M;
        public const decimal TOTAL_SECONDS_REQUIRED_DISINFECTION_ON_68_DEGREES = 411M;
        public const decimal TOTAL_SECONDS_REQUIRED_DISINFECTION_ON_69_DEGREES = 360M;
        public const decimal TOTAL_SECONDS_REQUIRED_DISINFECTION_ON_70_DEGREES = 315M;
        /// <summary>
        /// Look-back window in seconds given to the BCU's GetLastTemperatureIncrease; a rise of
        /// less than one degree in that window counts as the BCU no longer heating.
        /// </summary>
        public const int MAX_DURATION_HEATING_UP_BCU_OF_ONE_DEGREE_IN_IDEAL_RANGE_IN_SECONDS = 10; //Bcu only heating along
        public const int MAX_DURATION_HEATING_UP_UNIT_OF_ONE_DEGREE_IN_IDEAL_RANGE_IN_SECONDS = 5;
        /// <summary>
        /// Longest time a shower may stay in HeatingUpFirstTime before it fails with
        /// ProblemsHeatingUp.
        /// </summary>
        public const int MAX_DURATION_HEATING_UP_IN_SECONDS = 5 * 60;
        public const int MAX_DURATION_NO_COMMUNICATION_WITH_UNIT_IN_SECONDS = 30;
        /// <summary>
        /// Per-shower limit counted from its StartTime; it is checked before any temperature rule,
        /// so it fails the shower whatever mode it is in.
        /// </summary>
        public const int MAX_DURATION_DISINFECTION_OF_ONE_UNIT_IN_MINUTES = 25;
        public const int MAX_UNITS_WHICH_MAY_FAIL_DISINFECTION = 1;


        #endregion 

        #region Exceptions

        /// <summary>
        /// Raised from the loop when a BCU reports an infrared detection that is too recent, or
        /// gives no answer at all; the constructor writes the BCU to the trace under the numeric
        /// PersonDetectedDuringDisinfection category.
        /// </summary>
        public class PersonDectectedException : Exception 
        { 
            internal PersonDectectedException(Unit bcu)
            {
                System.Diagnostics.Trace.WriteLine(
                bcu.ToString(),
                ((int)eLogMessageTypes.PersonDetectedDuringDisinfection).ToString());
            }
        }

        /// <summary>
        /// Raised by the DisinfectionProcess constructor when a unit lacks a group or a group BCU,
        /// or when no BCU exists at all; it traces an empty message under its category.
        /// </summary>
        public class NoValidBcuFoundException : Exception 
        { 
            internal NoValidBcuFoundException()
            {
                System.Diagnostics.Trace.WriteLine(
                "",
                ((int)eLogMessageTypes.NoBcuFoundException).ToString());
            }
        }

        /// <summary>
        /// Carries the BCUs whose valve did not report open in time; the loop copies Bcus into the
        /// report's error string.
        /// </summary>
        public class CannotOpenThreeWayValveException : Exception { 
            public string Bcus {
                get { return strBcus; }
            }
            private string strBcus = "";

            internal CannotOpenThreeWayValveException(IEnumerable<Unit> bcus)
            {
                // Builds a comma list from each BCU's ToString, e.g. two BCUs giving A and B yield
                // "A, B"; an empty sequence leaves the empty string.
                foreach (Unit bcu in bcus)
                {
                    if (strBcus == "")
                    {
                        strBcus += bcu.ToString();
                    }
                    else
                    {
                        strBcus += ", " + bcu.ToString();
                    }
                }
                System.Diagnostics.Trace.WriteLine(
                strBcus,
                ((int)eLogMessageTypes.CannotOpenThreeWayValve).ToString());
            }
        }

        /// <summary>
        /// Counterpart for a valve that did not report closed; unlike the open case, the loop ends
        /// the run and rethrows it.
        /// </summary>
        public class CannotCloseThreeWayValveException : Exception 
        { 
            public string Bcus {
                get { return strBcus; }
            }
            private string strBcus = "";

            internal CannotCloseThreeWayValveException (IEnumerable<Unit> bcus)
            {
                foreach (Unit bcu in bcus)
                {
                    if (strBcus == "")
                    {
                        strBcus += bcu.ToString();
                    }
                    else
                    {
                        strBcus += ", " + bcu.ToString();
                    }
                }
                System.Diagnostics.Trace.WriteLine(
                strBcus,
                ((int)eLogMessageTypes.CannotCloseThreeWayValve).ToString());
            }
        }

        #endregion

        #region Fields
        /// <summary>
        /// Mode of the run's state machine; change it only through CurrentMode so the mode clock
        /// and the error count restart.
        /// </summary>
        private eDisinfectionProcessModes _currentMode = eDisinfectionProcessModes.Init;
        private CCU cpu;
        private DisinfectionReport report;
        private DateTime dtStartTimeCurrentMode;

        private DisinfectionCfg disinfectionConfig;
        /// <summary>
        /// Exceptions caught in the present mode; the fourth one leads to Abort or ends the run.
        /// </summary>
        private int iErrorsInCurrentMode = 0;
        private DateTime dtLastErrorOccured;
        private DateTime dtStartTimeDisinfection;

        /// <summary>
        /// Units whose state showed run mode at Init; StartingRunningModeUnits turns run mode back
        /// on for exactly these.
        /// </summary>
        private List<DisinfectionProcessUnit> lsUnitsInRunModeBeforeDisinfecting =
            new List<DisinfectionProcessUnit>();
        /// <summary>
        /// Every unit to disinfect, in the order the CCU returned them; this order decides which
        /// shower NextShowerToBeDisinfected hands out next.
        /// </summary>
        private List<DisinfectionProcessUnit> lsUnits;
        /// <summary>
        /// A unit is pending while it is in none of the three lists here. It then moves into the
        /// current list, and from there into ready or failed. Failed units are reset and taken out
        /// again for the retry round.
        /// </summary>
        private List<DisinfectionProcessUnit> lsUnitsCurrentlyDisinfecting =
            new List<DisinfectionProcessUnit>();
        private List<DisinfectionProcessUnit> lsUnitsReady =
            new List<DisinfectionProcessUnit>();
        private List<DisinfectionProcessUnit> lsUnitsFailed =
           new List<DisinfectionProcessUnit>();
        /// <summary>
        /// Deadline before the next group may start in SimultaneouslyPerAmountOfUnits order; null
        /// means no wait is pending.
        /// </summary>
        private DateTime? dtWaittimeBetweenGroupsOfUnits = null;
        private StorageManager storageManager;
        #endregion

        #region Properties
        /// <summary>
        /// The report object kept for the whole run; the loop updates it and saves it on every call
        /// when storage is present.
        /// </summary>
        public DisinfectionReport DisinfectionReport
        {
            get { return report; }
        }

        /// <summary>
        /// The units of this run, each with its own mode and result.
        /// </summary>
        public List<DisinfectionProcessUnit> Units
        {
            // Returns a new list, so callers can't add or remove units of the run, though the unit
            // objects themselves are shared.
            get { return new List<DisinfectionProcessUnit>(lsUnits); }
        }

        /// <summary>
        /// Sum of each unit's accumulated HeatingUpFirstTime and Disinfection time, as far as
        /// recorded at the moment of the call.
        /// </summary>
        public TimeSpan TotalSluiceTimeOfAllShowers
        {
            get {
                TimeSpan tsTotal = new TimeSpan(0);
                foreach (DisinfectionProcessUnit u in lsUnits)
                {
                    tsTotal = tsTotal.Add(u.TotalSluiceTime);
                }
                return tsTotal;
            }
        }

        public eDisinfectionProcessModes CurrentMode
        {
            get { return this._currentMode; }
            // Every assignment, even one to the same mode, restarts the mode clock and the error
            // counter that the timeouts and the fourth-error rule read.
            private set {
                _currentMode = value;
                dtStartTimeCurrentMode = DateTime.Now;
                iErrorsInCurrentMode = 0;
            }
        }

        public TimeSpan DurationCurrentMode
        {
            // Time since the last CurrentMode assignment.
            get { return DateTime.Now.Subtract(dtStartTimeCurrentMode); }
        }

        public TimeSpan DurationTotalDisinfection
        {
            get { return DateTime.Now.Subtract(dtStartTimeDisinfection); }
        }

        private DateTime MaxEndTimeDisinfecton
        {
            // Start of the run plus the configured maximum duration.
            get { return dtStartTimeDisinfection.Add(disinfectionConfig.MaxDuration); }
        }

        public DateTime StartTimeDisinfection
        {
            get { return dtStartTimeDisinfection; }
        }

        private int TotalCountShowersStillToBeDisinfected
        {
            get
            {
                // Correct only while each unit sits in at most one of the failed, ready and
                // current lists.
                int i = lsUnits.Count - lsUnitsFailed.Count - lsUnitsReady.Count - lsUnitsCurrentlyDisinfecting.Count;
                return i;
            }
        }

        private DisinfectionProcessUnit NextShowerToBeDisinfected
        {
            get
            {
                // Returns the first unit, in lsUnits order, that is found in none of the three
                // lists, or null when all are placed. Contains uses the overridden Equals, so
                // units match by their Unit. Two reads with no list change in between give the
                // same unit.
                foreach (DisinfectionProcessUnit u in lsUnits)
                {
                    if (!lsUnitsCurrentlyDisinfecting.Contains(u)
                        && !lsUnitsFailed.Contains(u)
                        && !lsUnitsReady.Contains(u))
                    {
                        return u;
                    }
                }
                return null;
            }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Wraps each unit the CCU says must be disinfected and checks the preconditions before
        /// anything is stored: every unit needs a group with a BCU, the CCU must be in Run or
        /// Disinfection mode, and at least one BCU must exist. Only then is a report with result
        /// NotSet created and, when a StorageManager is given, saved at once.
        /// </summary>
        internal DisinfectionProcess(CCU cpu, DisinfectionCfg disinfectionConfig, StorageManager storageManager)
        {
            this.cpu = cpu;
            lsUnits = new List<DisinfectionProcessUnit>();
            foreach (Unit u in cpu.GetAllUnitsWhichMustBeDisinfected())
            {
                lsUnits.Add(new DisinfectionProcessUnit(u));
                // Checked after the add, but the throw ends construction, so no half-built process
                // is returned.
                if (u.Group == null || u.Group.BCU == null)
                {
                    throw new NoValidBcuFoundException();
                }
            }
            this.disinfectionConfig = disinfectionConfig;
            if (cpu.CurrentRunMode != CCU.eModes.Run
                && cpu.CurrentRunMode != CCU.eModes.Disinfection)
            {
                throw new InvalidOperationException("CPU not in run mode. CPU must be in run mode for disinfection.");
            }
            if (cpu.GetAllBCUs().Count < 1)
            {
                throw new NoValidBcuFoundException();
            }
            this.storageManager = storageManager;
            report = new DisinfectionReport();
            report.StartTime = DateTime.Now;
            report.Result = eDisinfectionResult.NotSet;
            if (storageManager != null)
            {
                storageManager.SaveDisinfection(report);
            }
            // The run clock and the first mode clock start here; the maximum-duration check in the
            // loop measures from this time.
            this.dtStartTimeDisinfection = DateTime.Now;
            this.dtStartTimeCurrentMode = DateTime.Now;
        }
        #endregion

        #region Public methods
        internal bool IsCurrentlyDisinfecting(byte lanAddressUnit)
        {
            // Matches by LAN address against the units in the current list only; pending, ready
            // and failed units give false.
            foreach (DisinfectionProcessUnit u in lsUnitsCurrentlyDisinfecting)
            {
                if (u.Unit.LanAddress == lanAddressUnit)
                {
                    return true;
                }
            }
            return false;
        }

        internal void Stop()
        {
            // Turns every active phase, up to and including the retry modes, into Abort, which
            // closes the valves and restores run modes over later loop calls. Other modes, whether
            // listed with an empty case or not listed, are left as they are.
            switch (this.CurrentMode)
            {
                case eDisinfectionProcessModes.Init:
                case eDisinfectionProcessModes.InitPreHeatingUp:
                case eDisinfectionProcessModes.PreHeatingUp:
                case eDisinfectionProcessModes.Disinfecting: 
                case eDisinfectionProcessModes.OpeningThreeWayValve:
                case eDisinfectionProcessModes.StartOpenThreeWayValve:
                case eDisinfectionProcessModes.RetryDisinfectingFailures:
                case eDisinfectionProcessModes.RetryDisinfectingFailuresPreWaiting:
                    CurrentMode = eDisinfectionProcessModes.Abort;
                    break;
                case eDisinfectionProcessModes.Finishing:
                    break;
                case eDisinfectionProcessModes.Finished:
                    break;
                case eDisinfectionProcessModes.Abort:
                    break;
                case eDisinfectionProcessModes.ClosingThreeWayValve:
                    break;
                case eDisinfectionProcessModes.StartCloseThreeWayValve:
                    break;
            }
        }

        internal void DoOneDisinfectionLoopAction()
        {
            // Each call first stores the mode, then runs the person check and the run-length
            // check, then the step for the current mode. Exceptions are mapped to modes: most lead
            // to Abort so valves close and run modes return, while failures during the shutdown
            // end the run at once as Finished.
            try
            {
                try
                {
                    // Saving the mode and its start time on every call lets stored progress follow
                    // the machine step by step.
                    if (storageManager != null)
                    {
                        report.CurrentDisinfectionMode = CurrentMode;
                        report.StartTimeCurrentMode = dtStartTimeCurrentMode;
                        storageManager.SaveDisinfection(report);
                    }
                    switch (CurrentMode)
                    {
                        // Only in these phases, where water runs hot or cools, is every BCU's
                        // infrared sensor checked.
                        case eDisinfectionProcessModes.Disinfecting:
                        case eDisinfectionProcessModes.RetryDisinfectingFailures:
                        case eDisinfectionProcessModes.CoolingDown:
                            //Stop disinfection in case one of the bcus detects a person
                            foreach (Unit bcu in cpu.GetAllBCUs())
                            {
                                TimeSpan? tsNowLastIRDetection = bcu.GetTimeSpanBetweenNowAndLastIrDetection();
                                if (tsNowLastIRDetection == null)
                                {
                                    //BCU communication failure solved. No communication was established before.
                                    //Therefore try again in one second. If bcu does not respond now,
                                    //disinfection will be stopped.
                                    System.Threading.Thread.Sleep(1000);
                                    tsNowLastIRDetection = bcu.GetTimeSpanBetweenNowAndLastIrDetection();
                                }
                                // Less than a minute since the last detection, or still no answer,
                                // counts as a person present. All showers stop splashing, then the
                                // exception turns the mode to Abort, or, when already cooling
                                // down, straight to StartingRunningModeUnits.
                                if (tsNowLastIRDetection == null
                                    || tsNowLastIRDetection.Value.TotalSeconds < DisinfectionProcess.BCU_MIN_CLOSE_AND_OPEN_SECONDS)
                                {
                                    foreach (DisinfectionProcessUnit u in lsUnits)
                                    {
                                        u.Unit.StopSplashing(true);
                                    }
                                    throw new PersonDectectedException(bcu); 
                                }
                            }
                            break;
                    }
                    // Run-length guard: once past StartTimeDisinfection plus MaxDuration, any
                    // phase before the shutdown turns to Abort in this same call, so the switch
                    // below already starts closing the valves.
                    if ((DateTime.Now > this.StartTimeDisinfection.Add(this.disinfectionConfig.MaxDuration))
                        && (this.CurrentMode == eDisinfectionProcessModes.Init
                        || this.CurrentMode == eDisinfectionProcessModes.InitPreHeatingUp
                        || this.CurrentMode == eDisinfectionProcessModes.PreHeatingUp
                        || this.CurrentMode == eDisinfectionProcessModes.Disinfecting
                        || this.CurrentMode == eDisinfectionProcessModes.OpeningThreeWayValve
                        || this.CurrentMode == eDisinfectionProcessModes.RetryDisinfectingFailures
                        || this.CurrentMode == eDisinfectionProcessModes.StoppingRunningModeUnits))
                    {
                        CurrentMode = eDisinfectionProcessModes.Abort;
                    }
                
                    switch (CurrentMode)
                    {
                        case eDisinfectionProcessModes.Init:
                            // Only records which units were in run mode; the stop itself happens
                            // on the next call.
                            foreach(DisinfectionProcessUnit u in lsUnits)
                            {
                                //LAAT ZELFDE UNIT IN BEIDE LIJSTEN VOORKOMEN
                                if (u.CurrentState != null && u.CurrentState.RunMode)
                                {
                                    lsUnitsInRunModeBeforeDisinfecting.Add(u);
                                }
                            }
                            CurrentMode = eDisinfectionProcessModes.StoppingRunningModeUnits;
                            break;
                        case eDisinfectionProcessModes.StoppingRunningModeUnits:
                            // StopRunningMode is sent to every unit, not only to those found
                            // running.
                            foreach (DisinfectionProcessUnit u in lsUnits)
                            {
                                u.Unit.StopRunningMode(false);
                            }
                            CurrentMode = eDisinfectionProcessModes.StartOpenThreeWayValve;
                            break;
                        case eDisinfectionProcessModes.StartOpenThreeWayValve:
                            // Sends the open command to every BCU; whether it took effect is read
                            // only in the next mode.
                            foreach (Unit bcu in cpu.GetAllBCUs())
                            {
                                bcu.OpenThreeWayValve();
                            }
                            CurrentMode = eDisinfectionProcessModes.OpeningThreeWayValve;
                            break;
                        case eDisinfectionProcessModes.OpeningThreeWayValve:
                            // Between one and two minutes, the BCU states are polled on each call,
                            // and once all report open, pre-heating starts; a null state counts as
                            // not open. Because the setter restarts the mode clock, a change made
                            // here makes the two-minute test below false in the same call.
                            if (DateTime.Now > this.dtStartTimeCurrentMode.AddSeconds(BCU_MIN_CLOSE_AND_OPEN_SECONDS))
                            {
                                bool bAllBusOpened = true;
                                foreach (Unit bcu in cpu.GetAllBCUs())
                                {
                                    if (bcu.CurrentState == null || bcu.CurrentState.ThreeWayValveOpen == false)
                                    {
                                        bAllBusOpened = false;
                                    }
                                }
                                if (bAllBusOpened)
                                {
                                    CurrentMode = eDisinfectionProcessModes.InitPreHeatingUp;
                                }
                            }
                            // Still in this mode after two minutes: the BCUs not reporting open
                            // are collected and thrown, and the catch turns this into Abort.
                            if (DateTime.Now > this.dtStartTimeCurrentMode.AddSeconds(BCU_MAX_CLOSE_AND_OPEN_SECONDS))
                            {
                                List<Unit> bcusWithoutOpenedVavle = new List<Unit>();
                                foreach (Unit bcu in cpu.GetAllBCUs())
                                {
                                    if (bcu.CurrentState == null || bcu.CurrentState.ThreeWayValveOpen == false)
                                    {
                                        bcusWithoutOpenedVavle.Add(bcu);
                                    }
                                }
                                throw new CannotOpenThreeWayValveException(bcusWithoutOpenedVavle);
                            }
                            break;
                        case eDisinfectionProcessModes.InitPreHeatingUp:
                            // A heating time of zero or less skips pre-heating and goes straight
                            // to Disinfecting.
                            if (disinfectionConfig.HeatingUpTimeInMinutes > 0)
                            {
                                CurrentMode = eDisinfectionProcessModes.PreHeatingUp;
                            }
                            else
                            {
                                CurrentMode = eDisinfectionProcessModes.Disinfecting;
                            }
                            break;
                        case eDisinfectionProcessModes.PreHeatingUp:
                            // Waits the configured heating minutes, counted from entering
                            // PreHeatingUp.
                            if (DateTime.Now > dtStartTimeCurrentMode.AddMinutes(disinfectionConfig.HeatingUpTimeInMinutes))
                            {
                                CurrentMode = eDisinfectionProcessModes.Disinfecting;
                            }
                            break;
                        case eDisinfectionProcessModes.RetryDisinfectingFailuresPreWaiting:
                            // Waits the configured delay after a failure round. Units still in the
                            // current list are not checked during this wait and resume when the
                            // retry starts.
                            if (dtStartTimeCurrentMode.AddMinutes(disinfectionConfig.DelayBeforeStartRetryDisinfectionInMinutes) < DateTime.Now)
                            {
                                CurrentMode = eDisinfectionProcessModes.RetryDisinfectingFailures;
                            }
                            break;
                        case eDisinfectionProcessModes.Disinfecting:
                        case eDisinfectionProcessModes.RetryDisinfectingFailures:
                            // The configured order decides when pending showers join the current
                            // list; the temperature and ready checks below then run for all of
                            // them.
                            switch (this.disinfectionConfig.UnitsOrder)
                            {
                                case DisinfectionCfg.eDisinfectionUnitOrders.Economic:
                                    // Economic: the first shower starts when nothing runs. After
                                    // that, one more is added only when every running shower
                                    // reports a state at or above the lower ideal limit. E.g. with
                                    // one shower at 60.5 degrees nothing is added; once it reads
                                    // 61, the next one joins. A running shower with no state
                                    // blocks new starts.
                                    if (lsUnitsCurrentlyDisinfecting.Count == 0 && this.NextShowerToBeDisinfected != null)
                                    {
                                        lsUnitsCurrentlyDisinfecting.Add(this.NextShowerToBeDisinfected);
                                    }
                                    else
                                    {
                                        bool bStartNextUnitDisinfection = true;
                                        foreach (DisinfectionProcessUnit u in lsUnitsCurrentlyDisinfecting)
                                        {
                                            if (u.CurrentState == null || u.CurrentState.Temperature < DisinfectionProcess.IDEAL_TEMPERATURE_LOWER_LIMIT)
                                            {
                                                bStartNextUnitDisinfection = false;
                                            }
                                        }
                                        if (bStartNextUnitDisinfection 
                                            && this.NextShowerToBeDisinfected != null)
                                        {
                                            lsUnitsCurrentlyDisinfecting.Add(this.NextShowerToBeDisinfected);
                                        }
                                    }
                                    break;
                                case DisinfectionCfg.eDisinfectionUnitOrders.Simultaneously:
                                    // All showers still to do are added at once, when nothing is
                                    // running: at the start, and the reset failures at the retry.
                                    if (lsUnitsCurrentlyDisinfecting.Count == 0 && this.NextShowerToBeDisinfected != null)
                                    {
                                        foreach (DisinfectionProcessUnit u in lsUnits)
                                        {
                                            if (!lsUnitsReady.Contains(u))
                                                lsUnitsCurrentlyDisinfecting.Add(u);
                                        }
                                    }
                                    break;
                                case DisinfectionCfg.eDisinfectionUnitOrders.SimultaneouslyPerAmountOfUnits:
                                    // The first call with nothing running only sets the deadline.
                                    // On a later call the group starts at once if no shower is
                                    // ready or failed yet, which holds for the first group;
                                    // otherwise it waits for the deadline. E.g.
                                    // SimultaneousUnitCount 3 with seven showers runs groups of 3,
                                    // 3 and 1, with MinutesBetweenGroupsOfUnits between them.
                                    if (this.NextShowerToBeDisinfected != null && lsUnitsCurrentlyDisinfecting.Count == 0)
                                    {
                                        if (dtWaittimeBetweenGroupsOfUnits == null)
                                        {
                                            //Waittime is calculated when first units are ready.
                                            dtWaittimeBetweenGroupsOfUnits = DateTime.Now.AddMinutes(disinfectionConfig.MinutesBetweenGroupsOfUnits);
                                        }
                                        else
                                        {
                                            // The break in the branch below exits only the switch
                                            // on UnitsOrder, so the temperature and ready checks
                                            // after it still run while the group waits.
                                            if (lsUnitsReady.Count < 1 && lsUnitsFailed.Count < 1)
                                            {
                                                //Could be that there are no ready units nor failing units. In that case the next
                                                //group is started directly.
                                            }
                                            else if (DateTime.Now <= dtWaittimeBetweenGroupsOfUnits.Value)
                                            {
                                                //No new group of units in shower yet.
                                                break;
                                            }
                                            //time to start next group of units
                                            while (this.NextShowerToBeDisinfected != null && lsUnitsCurrentlyDisinfecting.Count < disinfectionConfig.SimultaneousUnitCount)
                                            {
                                                lsUnitsCurrentlyDisinfecting.Add(this.NextShowerToBeDisinfected);
                                            }
                                            // Clearing the deadline makes the next moment with
                                            // nothing running set a fresh one, so each gap counts
                                            // from when the previous group emptied the current
                                            // list.
                                            dtWaittimeBetweenGroupsOfUnits = null;
                                        }
                                    }
                                    break;
                                case DisinfectionCfg.eDisinfectionUnitOrders.Succession:
                                    //pas eerst op als de vorige klaar is
                                    if (this.NextShowerToBeDisinfected != null 
                                        && lsUnitsCurrentlyDisinfecting.Count == 0)
                                    {
                                        lsUnitsCurrentlyDisinfecting.Add(this.NextShowerToBeDisinfected);
                                    }
                                    break;
                            }
                            // Runs before the ready check because it sets StartTime, which
                            // CheckIfReadyAndStopIfReady reads with .Value.
                            foreach (DisinfectionProcessUnit u in lsUnitsCurrentlyDisinfecting)
                            {
                                u.CheckAndCorrectTemperature(this);
                            }
                            foreach (DisinfectionProcessUnit u in lsUnitsCurrentlyDisinfecting)
                            {
                                // Units that report ready get their end time and go into the ready
                                // list. They leave the current list in a separate loop, because
                                // changing a list inside its own foreach throws.
                                if (u.CheckIfReadyAndStopIfReady())
                                {
                                    u.EndTime = DateTime.Now;
                                    lsUnitsReady.Add(u);
                                }
                            }
                            foreach (DisinfectionProcessUnit u in lsUnitsReady)
                            {
                                if (lsUnitsCurrentlyDisinfecting.Contains(u))
                                {
                                    lsUnitsCurrentlyDisinfecting.Remove(u);
                                }
                            }
                            foreach (DisinfectionProcessUnit u in lsUnitsCurrentlyDisinfecting)
                            {
                                // Failures set by CheckAndCorrectTemperature are moved out of the
                                // current list in the same two-loop way.
                                if (u.CurrentMode == eShowerDisinfectionModes.Failed)
                                {
                                    u.EndTime = DateTime.Now;
                                    lsUnitsFailed.Add(u);
                                }
                            }
                            foreach (DisinfectionProcessUnit u in lsUnitsFailed)
                            {
                                if (lsUnitsCurrentlyDisinfecting.Contains(u))
                                {
                                    lsUnitsCurrentlyDisinfecting.Remove(u);
                                }
                            }
                            // First failure round: the run waits in
                            // RetryDisinfectingFailuresPreWaiting. The failed units are reset and
                            // dropped from the failed list, so they count as pending again and are
                            // handed out in the retry. Any failure during the retry aborts the
                            // run.
                            if (lsUnitsFailed.Count >= 1)
                            {
                                if (CurrentMode != eDisinfectionProcessModes.RetryDisinfectingFailures)
                                {
                                    CurrentMode = eDisinfectionProcessModes.RetryDisinfectingFailuresPreWaiting;
                                    foreach (DisinfectionProcessUnit u in lsUnitsFailed)
                                    {
                                        u.Reset();
                                    }
                                    lsUnitsFailed.Clear();
                                }
                                else
                                {
                                    //tweede keer in retry mode klaar, dus retry failed is ook mislukt.
                                    CurrentMode = eDisinfectionProcessModes.Abort;
                                }
                            }
                            else if (lsUnitsCurrentlyDisinfecting.Count == 0 && this.NextShowerToBeDisinfected == null)
                            {
                                // All showers are placed and none is running, so closing the
                                // valves starts.
                                if (lsUnitsFailed.Count == 0 || CurrentMode == eDisinfectionProcessModes.RetryDisinfectingFailures)
                                {
                                    CurrentMode = eDisinfectionProcessModes.StartCloseThreeWayValve;
                                }
                            }
                            break;
                        case eDisinfectionProcessModes.StartCloseThreeWayValve:
                        case eDisinfectionProcessModes.Abort:
                            // Shared by normal end and abort: every BCU gets the close command,
                            // with one more try a second later if the first call throws; a second
                            // failure reaches the general handler.
                            foreach (Unit bcu in cpu.GetAllBCUs())
                            {
                                try
                                {
                                    bcu.CloseThreeWayValve();
                                }
                                catch(Exception)
                                {
                                    System.Threading.Thread.Sleep(1000);
                                    bcu.CloseThreeWayValve();
                                }
                            }
                            CurrentMode = eDisinfectionProcessModes.ClosingThreeWayValve;
                            break;
                        case eDisinfectionProcessModes.ClosingThreeWayValve:
                            // Same timing as opening: after one minute, all BCUs must report
                            // closed to move on to CoolingDown, and a null state counts as open;
                            // after two minutes, the rest are thrown.
                            if (DateTime.Now > this.dtStartTimeCurrentMode.AddSeconds(BCU_MIN_CLOSE_AND_OPEN_SECONDS))
                            {
                                bool bAllClosed = true;
                                foreach (Unit bcu in cpu.GetAllBCUs())
                                {
                                    if (bcu.CurrentState == null || bcu.CurrentState.ThreeWayValveOpen)
                                    {
                                        bAllClosed = false;
                                    }
                                }
                                if (bAllClosed)
                                {
                                    CurrentMode = eDisinfectionProcessModes.CoolingDown;
                                }
                            }
                            if (DateTime.Now > this.dtStartTimeCurrentMode.AddSeconds(BCU_MAX_CLOSE_AND_OPEN_SECONDS))
                            {
                                List<Unit> bcusWithoutClosedVavle = new List<Unit>();
                                foreach (Unit bcu in cpu.GetAllBCUs())
                                {
                                    if (bcu.CurrentState == null || bcu.CurrentState.ThreeWayValveOpen)
                                    {
                                        bcusWithoutClosedVavle.Add(bcu);
                                    }
                                }
                                // Handled by ending the run as Finished and rethrowing, so no
                                // cooling down or run-mode restore follows.
                                throw new CannotCloseThreeWayValveException(bcusWithoutClosedVavle);
                            }
                            break;
                        case eDisinfectionProcessModes.CoolingDown:
                            // After a person detection, the cooling splash is skipped entirely.
                            if (this.report.MainErrorMessage == eLogMessageTypes.PersonDetectedDuringDisinfection)
                            {
                                CurrentMode = eDisinfectionProcessModes.StartingRunningModeUnits;
                                break;
                            }
                            // Cooling ends when the configured seconds have passed, or at once
                            // when the setting is under one; splashing is then stopped on every
                            // unit.
                            if (disinfectionConfig.CoolingDownTimeInSeconds < 1 || DateTime.Now >= this.dtStartTimeCurrentMode.AddSeconds(disinfectionConfig.CoolingDownTimeInSeconds))
                            {
                                CurrentMode = eDisinfectionProcessModes.StartingRunningModeUnits;
                                foreach (DisinfectionProcessUnit u in lsUnits)
                                {
                                    u.Unit.StopSplashing(false);
                                }
                            }
                            else
                            {
                                foreach (DisinfectionProcessUnit u in lsUnits)
                                {
                                    // Each shower whose valve reports closed is told to splash for
                                    // the remaining seconds, so showers keep running until cooling
                                    // ends.
                                    UnitState us = u.CurrentState;
                                    if (us != null && us.ValveOpen == false)
                                    {
                                        TimeSpan ts = this.dtStartTimeCurrentMode.AddSeconds(disinfectionConfig.CoolingDownTimeInSeconds).Subtract(DateTime.Now);
                                        // Truncates the remainder and caps it at 255 to fit the
                                        // byte. E.g. 300 s configured and 10.6 s gone leaves 289,
                                        // sent as 255, while 0.7 s left truncates to 0 and nothing
                                        // is sent.
                                        long lTs = (long)ts.TotalSeconds;
                                        if (lTs > 255)
                                        {
                                            lTs = 255;
                                        }
                                        if (lTs > 0)
                                        {
                                            u.Unit.StartSplashing((byte)lTs);
                                        }
                                    }
                                }
                            }
                            break;
                        case eDisinfectionProcessModes.StartingRunningModeUnits:
                            // Only units seen in run mode at Init get it back.
                            foreach (DisinfectionProcessUnit u in lsUnitsInRunModeBeforeDisinfecting)
                            {
                                u.Unit.StartRunningMode();
                            }
                            CurrentMode = eDisinfectionProcessModes.Finishing;
                            break;
                        case eDisinfectionProcessModes.Finishing:
                            // Finishing lasts one call before Finished, whose handling runs at the
                            // end of the next call.
                            CurrentMode = eDisinfectionProcessModes.Finished;
                            break;
                    }
                }
                catch(CannotOpenThreeWayValveException ex)
                {
                    // The valves that did open are closed again and the showers get their run
                    // mode back, as after any other abort.
                    CurrentMode = eDisinfectionProcessModes.Abort;
                    report.MainErrorMessage = eLogMessageTypes.CannotOpenThreeWayValve;
                    report.MainErrorMessageString = ex.Bcus;
                }
                catch(CannotCloseThreeWayValveException ex)
                {
                    // Set first so that, after the rethrow reaches the outer catch, the Finished
                    // block below still stores the report; an earlier main error is kept.
                    CurrentMode = eDisinfectionProcessModes.Finished;
                    if(report.MainErrorMessage == eLogMessageTypes.NotSet)
                    {
                        report.MainErrorMessage = eLogMessageTypes.CannotCloseThreeWayValve;
                        report.MainErrorMessageString = ex.Bcus;
                    }
                    throw;
                }
                catch (PersonDectectedException)
                {
                    // During cooling down the valves are already closed, so only run modes are
                    // restored; otherwise Abort closes them first.
                    if (CurrentMode == eDisinfectionProcessModes.CoolingDown)
                    {
                        CurrentMode = eDisinfectionProcessModes.StartingRunningModeUnits;
                    }
                    else
                    {
                        CurrentMode = eDisinfectionProcessModes.Abort;
                    }
                    report.MainErrorMessage = eLogMessageTypes.PersonDetectedDuringDisinfection;
                }   
                catch(Exception ex)
                {
                    Trace.WriteLine("Error in disinfection: " + ex.Message);
                    // Up to three exceptions in one mode leave the mode as it is, so the same step
                    // is tried again on the next call; the counter restarts on every mode change.
                    iErrorsInCurrentMode++;
                    dtLastErrorOccured = DateTime.Now;
                    if (iErrorsInCurrentMode > 3)
                    {
                        // In these shutdown modes the fourth error is rethrown, and the outer
                        // catch ends the run as Finished.
                        if (CurrentMode == eDisinfectionProcessModes.CoolingDown
                            || CurrentMode == eDisinfectionProcessModes.Finishing
                            || CurrentMode == eDisinfectionProcessModes.Abort
                            || CurrentMode == eDisinfectionProcessModes.StartCloseThreeWayValve)
                        {
                            throw;
                        }
                        else
                        {
                            // For other modes, communication, start or stop failures are written
                            // to the report before the run turns to Abort.
                            switch (CurrentMode)
                            {
                                case eDisinfectionProcessModes.OpeningThreeWayValve:
                                case eDisinfectionProcessModes.StartOpenThreeWayValve:
                                    UnitCommunicationModule.CommunicationWithUnitFailsException cEx =
                                        ex as UnitCommunicationModule.CommunicationWithUnitFailsException;
                                    if (cEx != null)
                                    {
                                        report.MainErrorMessage = eLogMessageTypes.NoCommunicationWithUnit;
                                        report.MainErrorMessageString = cEx.Unit.ToString();
                                    }
                                    
                                    break;
                                case eDisinfectionProcessModes.StoppingRunningModeUnits:
                                case eDisinfectionProcessModes.StartingRunningModeUnits:
                                    UnitCommunicationModule.CannotStopUnitException cEx2 =
                                        ex as UnitCommunicationModule.CannotStopUnitException;
                                    if (cEx2 != null)
                                    {
                                        if (CurrentMode == eDisinfectionProcessModes.StartingRunningModeUnits)
                                        {
                                            report.MainErrorMessage = eLogMessageTypes.CannotStartUnitException;
                                        }
                                        else
                                        {
                                            report.MainErrorMessage = eLogMessageTypes.CannotStopUnitException;
                                        }
                                        report.MainErrorMessageString = cEx2.Unit.ToString();
                                    }
                                    UnitCommunicationModule.CommunicationWithUnitFailsException cEx3 =
                                         ex as UnitCommunicationModule.CommunicationWithUnitFailsException;
                                    if (cEx3 != null)
                                    {
                                        report.MainErrorMessage = eLogMessageTypes.NoCommunicationWithUnit;
                                        report.MainErrorMessageString = cEx3.Unit.ToString();
                                    }
                                    // Rethrown so the outer catch sets Finished; turning it into
                                    // Abort would lead back through the shutdown to this same
                                    // step.
                                    if(CurrentMode == eDisinfectionProcessModes.StartingRunningModeUnits)
                                    {
                                        throw;
                                    }
                                    break;
                                case eDisinfectionProcessModes.RetryDisinfectingFailures:
                                case eDisinfectionProcessModes.CoolingDown:
                                    break;
                            }
                            CurrentMode = eDisinfectionProcessModes.Abort;
                        }
                    }
                }
            }
            catch(Exception)
            {
                // Anything rethrown from the inner handlers ends the run.
                CurrentMode = eDisinfectionProcessModes.Finished;
            }
            if (CurrentMode == eDisinfectionProcessModes.Finished)
            { // NO NEED TO CHANGE THIS MODE ANY FURTHER. READY!
               if(storageManager != null)
               {
                   report.EndTime = DateTime.Now;
                   report.CurrentDisinfectionMode = CurrentMode;
                   // The overall result is Success only when every unit reached
                   // CompletedSuccessFull; a unit that never finished, e.g. after an early abort,
                   // makes it Fails.
                   report.Result = eDisinfectionResult.Success;
                   foreach (DisinfectionProcessUnit u in lsUnits)
                   {
                       if (u.Result != eDisinfectionResult.Success)
                       {
                           report.Result = eDisinfectionResult.Fails;
                       }
                   }
                   storageManager.SaveDisinfection(report);

                   List<DisinfectionReportDetail> reportdts = new List<DisinfectionReportDetail>();

                   foreach (DisinfectionProcessUnit u in lsUnits)
                   {
                       // One detail row per unit, tied to report.Id as it stands after the save
                       // above; a unit that never started or ended takes the run's start or end
                       // time instead.
                       DisinfectionReportDetail reportdt = new DisinfectionReportDetail()
                       {
                           DisinfectionId = report.Id,
                           EndTime = u.EndTime.GetValueOrDefault(report.EndTime.Value),
                           LanAddress = u.Unit.LanAddress,
                           MainErrorMessage = u.ErrorMessage,
                           Result = u.Result,
                           StartTime = u.StartTime.GetValueOrDefault(report.StartTime)
                       };

                       reportdts.Add(reportdt);
                   }

                   storageManager.SaveDisinfectionDetail(reportdts);
               }
               // Called whether or not a StorageManager is present.
               cpu.CurrentDisinfectionReady();
            }
        }

        #endregion


        #region nested classen
        /// <summary>
        /// Tracks one shower during the run: its disinfection mode, start and end time, missing
        /// state readings, error and accumulated sluice time. Its methods steer the shower's
        /// splashing on each loop call.
        /// </summary>
        public class DisinfectionProcessUnit
        {
            #region fields
            private Unit unit;
            private DateTime? dtStartTime;
            private DateTime? dtEndTime;
            private DateTime dtStartTimeCurrentMode;
            /// <summary>
            /// Counts null states over the unit's run; only Reset clears it.
            /// </summary>
            private int iCommuncationErrors = 0;
            private eLogMessageTypes errorMessage = eLogMessageTypes.NotSet;
            private TimeSpan tsTotalSluiceTime = new TimeSpan(0);
            #endregion

            #region properties
            public eDisinfectionResult Result
            {
                get
                {
                    // Success only for CompletedSuccessFull; every other mode, Init included,
                    // counts as Fails.
                    if (this.CurrentMode == eShowerDisinfectionModes.CompletedSuccessFull)
                    {
                        return eDisinfectionResult.Success;
                    }
                    else
                    {
                        return eDisinfectionResult.Fails;
                    }
                }
            }

            public eLogMessageTypes ErrorMessage
            {
                get { return errorMessage; }
            }

            public TimeSpan TotalSluiceTime
            {
                get { return tsTotalSluiceTime; }
            }

            public eShowerDisinfectionModes CurrentMode
            {
                get { return this._currentMode; }
                private set
                {
                    // Leaving HeatingUpFirstTime or Disinfection adds the time spent there to the
                    // sluice total, e.g. 120 s in Disinfection followed by a switch to HeatingUp
                    // adds 120 s. Setting the same mode again does nothing, so the mode clock is
                    // not restarted.
                    if (this._currentMode != value)
                    {
                        switch (this._currentMode)
                        {
                            case eShowerDisinfectionModes.HeatingUpFirstTime:
                            case eShowerDisinfectionModes.Disinfection:
                                this.tsTotalSluiceTime = this.tsTotalSluiceTime.Add(
                                    DateTime.Now.Subtract(dtStartTimeCurrentMode));
                                break;
                        }
                        this._currentMode = value;
                        dtStartTimeCurrentMode = DateTime.Now;
                    }
                }
            }

            public UnitState CurrentState
            {
                get { return this.unit.CurrentState; }
            }

            public DateTime? StartTime
            {
                get { return this.dtStartTime; }
                set { this.dtStartTime = value; }
            }

            public DateTime? EndTime
            {
                get { return this.dtEndTime; }
                set { this.dtEndTime = value; }
            }

            public TimeSpan Duration
            {
                get
                {
                    // Zero before the start, fixed once EndTime is set, otherwise growing up to
                    // now.
                    if (StartTime == null)
                    {
                        return new TimeSpan(0);
                    }
                    else if (StartTime != null 
                        && EndTime != null)
                    {
                        return EndTime.Value.Subtract(StartTime.Value);
                    }
                    else
                    {
                        return DateTime.Now.Subtract(StartTime.Value);
                    }
                }
            }

            public Unit Unit
            {
                get { return this.unit; }
            }
            #endregion

            #region constructors
            private eShowerDisinfectionModes _currentMode = eShowerDisinfectionModes.Init;
            internal DisinfectionProcessUnit(Unit unit)
            {
                this.unit = unit;

            }
            #endregion

            #region internal methods
            /// <summary>
            /// Prepares a failed unit for the retry round; the sluice total is kept, so it sums
            /// both rounds.
            /// </summary>
            internal void Reset()
            {
                dtEndTime = null;
                dtStartTime = null;
                errorMessage = eLogMessageTypes.NotSet;
                this.CurrentMode = eShowerDisinfectionModes.Init;
                this.iCommuncationErrors = 0;
            }


            #endregion
            #region public methods
            public override bool Equals(object obj)
            {
                // Two wrappers are equal when their Unit objects are equal, which the process's
                // List Contains and Remove calls rely on; any other object falls back to reference
                // equality.
                DisinfectionProcessUnit u = obj as DisinfectionProcessUnit;
                if (u == null)
                {
                    return base.Equals(obj);
                }
                else
                {
                    return u.Unit.Equals(this.Unit);
                }
            }

            #endregion

            #region internal methods
            internal bool CheckIfReadyAndStopIfReady()
            {
                // Asks the unit's state history whether the span from StartTime to now counts as
                // disinfected; StartTime must already be set. On success, the end time and
                // CompletedSuccessFull are set.
                if (unit.StateHistory.IsDisinfectionReady(this.StartTime.Value, DateTime.Now))
                {
                    EndTime = DateTime.Now;
                    CurrentMode = eShowerDisinfectionModes.CompletedSuccessFull;
                    return true;
                }
                return false;
            }

            internal void CheckAndCorrectTemperature(DisinfectionProcess disinfectionProcess)
            {
                // One control step for the shower, called on each loop while it is in the current
                // list. Missing states and the 25-minute limit can fail it before any temperature
                // rule runs; otherwise its mode decides the splash command.
                if (this.dtStartTime == null)
                {
                    this.dtStartTime = DateTime.Now;
                }
                UnitState us = this.CurrentState;
                if (us == null)
                {
                    // More than MAX_COMMUNICATION_ERRORS missing states fail the unit; fewer just
                    // skip this step.
                    iCommuncationErrors++;
                    if (iCommuncationErrors > MAX_COMMUNICATION_ERRORS)
                    {
                        CurrentMode = eShowerDisinfectionModes.Failed;
                        errorMessage = eLogMessageTypes.NoCommunicationWithUnit;
                    }
                    return;
                }
                if (this.StartTime.Value.AddMinutes(DisinfectionProcess.MAX_DURATION_DISINFECTION_OF_ONE_UNIT_IN_MINUTES) < DateTime.Now)
                {
                    CurrentMode = eShowerDisinfectionModes.Failed;
                    errorMessage = eLogMessageTypes.MaxDurationDisinfectionOfOneShowerExpired;
                    return;
                }
                // Compare value taken from the BCU: its temperature less 1.5, e.g. a BCU at 64
                // gives 62.5; with no BCU state, the fixed 62.5 is used.
                decimal dBcusTemp = 62.5M;
                UnitState usBCU = this.unit.Group.BCU.CurrentState;
                if (usBCU != null)
                {
                    dBcusTemp = usBCU.Temperature - 1.5M;
                }
                switch (this.CurrentMode)
                {
                    case eShowerDisinfectionModes.WaitingForStart:
                    case eShowerDisinfectionModes.Init:
                        // Restarting StartTime here makes the 25-minute limit count from the first
                        // step that begins heating.
                        this.dtStartTime = DateTime.Now;
                        this.CurrentMode = eShowerDisinfectionModes.HeatingUpFirstTime;
                        this.unit.StartSplashing(3, 0, true);
                        break;

                    case eShowerDisinfectionModes.HeatingUpFirstTime:
                        // Strictly above 61 degrees, the shower switches to Disinfection. The
                        // 300-second check after it reads the mode clock, which a switch made here
                        // restarted, so it can't fail a shower that has just got warm enough.
                        if (us.Temperature > DisinfectionProcess.IDEAL_TEMPERATURE_LOWER_LIMIT)
                        {
                            this.unit.StartSplashing(1, 0, true);
                            this.CurrentMode = eShowerDisinfectionModes.Disinfection;
                        }
                        else
                        {
                            this.unit.StartSplashing(3, 0, true);
                        }
                        if (this.dtStartTimeCurrentMode.AddSeconds(DisinfectionProcess.MAX_DURATION_HEATING_UP_IN_SECONDS) < DateTime.Now)
                        {
                            this.CurrentMode = eShowerDisinfectionModes.Failed;
                            errorMessage = eLogMessageTypes.ProblemsHeatingUp;
                        }
                        break;
                    case eShowerDisinfectionModes.HeatingUp:
                        // HeatingUp sends no new splash commands until the shower drops below 61,
                        // then resumes Disinfection with a new splash.
                        if (us.Temperature < DisinfectionProcess.IDEAL_TEMPERATURE_LOWER_LIMIT)
                        {
                            this.CurrentMode = eShowerDisinfectionModes.Disinfection;
                            unit.StartSplashing(1, 0, true); 
                        }
                        break;
                    case eShowerDisinfectionModes.Disinfection:
                    // Above 62.5 degrees with more than three quarters of the progress done, the
                    // shower switches to HeatingUp.
                    if (us.Temperature > DisinfectionProcess.IDEAL_TEMPERATURE_HIGHER_LIMIT)
                    {
                        if (unit.StateHistory.GetDisinfectionProgress(this.StartTime.Value, DateTime.Now) > DisinfectionProcess.MAX_PROGRESS_DISINFECTION_HEATINGUP_ABOVE_HIGHER_LIMIT)
                        {
                            CurrentMode = eShowerDisinfectionModes.HeatingUp;
                        }
                    }
                    // Also switches to HeatingUp when the shower is hotter than 62.5 and than the
                    // BCU compare value, while the BCU rose less than a degree in the last 10
                    // seconds. Otherwise, a valve that reports closed is opened with a new splash.
                    if (us.Temperature > DisinfectionProcess.IDEAL_TEMPERATURE_HIGHER_LIMIT
                        && us.Temperature > dBcusTemp
                        && this.unit.Group.BCU.StateHistory.GetLastTemperatureIncrease(DisinfectionProcess.MAX_DURATION_HEATING_UP_BCU_OF_ONE_DEGREE_IN_IDEAL_RANGE_IN_SECONDS) < 1)
                    {
                        CurrentMode = eShowerDisinfectionModes.HeatingUp;
                    }
                    else if (!us.ValveOpen)
                    {
                        this.unit.StartSplashing(1, 0, true); // Force valve open
                    }
                    if (this.dtStartTimeCurrentMode.AddMinutes(300) < DateTime.Now)
                    {
                        CurrentMode = eShowerDisinfectionModes.Failed;
                        errorMessage = eLogMessageTypes.ProblemsHeatingUp;
                    }
                    break;
                }
            }
            #endregion
        }
        #endregion
    }
}
