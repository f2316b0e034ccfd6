/*
 * Holds the settings for scheduled thermal disinfection and computes the next start time.
 * StartTime and MaxDuration are excluded from XML and serialized as whole seconds through the
 * InSeconds properties. Both paths cap values at 250 hours. GetNextDisinfectionTimeToday combines
 * StartTime, DayOfWeek, IntervalInDays and the last DisinfectionReport to pick the next start.
 */
using System;
using System.Xml.Serialization;
using Ixmelor.DoucheSysteem.Common.Disinfection;

namespace Ixmelor.DoucheSysteem.Common.Config
{
    public class DisinfectionCfg
    {

        public enum eDisinfectionUnitOrders
        {
            NotSet,
            /// <summary>
            /// Disinfect the total amount of units (kranen) as economic as you can
            /// </summary>
            Economic,
            /// <summary>
            /// Disinfect all units (kranen) simultaneously
            /// </summary>
            Simultaneously,
            Succession,
            SimultaneouslyPerAmountOfUnits
        }

        private TimeSpan tsStartTime;
        int iIntervalInDays = 7;
        private DayOfWeek? dayOfWeek;
        private int iMinutesBetweenGroupsOfUnits;
        private TimeSpan tsMaxDuration = new TimeSpan(1, 0, 0);
        private int iSimultaneousUnitCount;
        private eDisinfectionUnitOrders unitsOrder = eDisinfectionUnitOrders.Economic;
        private int iHeatingUpTimeInMinutes;
        private int iCoolingDownTimeInSeconds;

        private int iDelayBeforeStartRetryDisinfectionInMinutes = 15;

        private bool bUseDisinfection;


        public int DelayBeforeStartRetryDisinfectionInMinutes { get { return iDelayBeforeStartRetryDisinfectionInMinutes; } set { iDelayBeforeStartRetryDisinfectionInMinutes = value; } }



        public bool UseDisinfection { get { return bUseDisinfection; } set { bUseDisinfection = value; } }
        public int CoolingDownTimeInSeconds { get { return iCoolingDownTimeInSeconds; } set { iCoolingDownTimeInSeconds = value; } }

        public int HeatingUpTimeInMinutes { get { return iHeatingUpTimeInMinutes; } set { iHeatingUpTimeInMinutes = value; } }

        public int SimultaneousUnitCount { get { return iSimultaneousUnitCount; } set { iSimultaneousUnitCount = value; } }
        public eDisinfectionUnitOrders UnitsOrder { get { return unitsOrder; } set { unitsOrder = value; } }

        /// <summary>
        /// Get or set the Maximum duration of thermische desinfection
        /// </summary>
        [XmlIgnore]
        public TimeSpan MaxDuration
        {
            get { return tsMaxDuration; }
            set
            {
                // Values above 250 hours are clamped to 250 hours, and negative values pass
                // through unchanged.
                if (value > new TimeSpan(250, 0, 0))
                    tsMaxDuration = new TimeSpan(250, 0, 0);
                else
                    tsMaxDuration = value;
            }
        }

        public int MaxDurationInSeconds
        {
            // The cast truncates fractional seconds, e.g. 5400 seconds is 1 h 30 min.
            get { return (int)MaxDuration.TotalSeconds; }
            set { MaxDuration = TimeSpan.FromSeconds(value); }
        }

        public int MinutesBetweenGroupsOfUnits
        {
            get { return iMinutesBetweenGroupsOfUnits; }
            set { iMinutesBetweenGroupsOfUnits = value; }
        }

        public int IntervalInDays
        {
            get
            {
                // A fixed weekday forces a weekly cycle. Otherwise values below 1 become 1, so the
                // stepping loop in GetNextDisinfectionTimeToday always advances.
                if (this.DayOfWeek.HasValue)
                    return 7;

                if (iIntervalInDays < 1)
                    return 1;

                return iIntervalInDays;
            }
            set
            {
                iIntervalInDays = value;
            }
        }

        public DayOfWeek? DayOfWeek
        {
            get { return dayOfWeek; }
            set { dayOfWeek = value; }
        }

        public DateTime GetNextDisinfectionTimeToday(DisinfectionReport report)
        {
            DateTime dtNextDisinfectionTimeToday = DateTime.Now;
            // Only the Hours and Minutes of StartTime are used, so 25:30 gives 01:30 today.
            dtNextDisinfectionTimeToday = new DateTime(dtNextDisinfectionTimeToday.Year,
                                                    DateTime.Now.Month,
                                                    DateTime.Now.Day,
                                                    StartTime.Hours,
                                                    StartTime.Minutes, 0);
            // A start missed by at most 10 minutes still counts as today: with a 02:00 start,
            // 02:09 keeps today and 02:11 moves to tomorrow.
            if (dtNextDisinfectionTimeToday.AddMinutes(10) < DateTime.Now)
                dtNextDisinfectionTimeToday = dtNextDisinfectionTimeToday.AddDays(1);

            if (report != null && report.Result == eDisinfectionResult.Fails)
            {
                // A failed run is retried at the start time at least 10 hours after its start,
                // ignoring DayOfWeek. For example, a failure at 20:00 with a 02:00 start: tomorrow
                // 02:00 is before 06:00, so the day after is returned.
                if (dtNextDisinfectionTimeToday < report.StartTime.AddHours(10))
                    dtNextDisinfectionTimeToday = dtNextDisinfectionTimeToday.AddDays(1);
                return dtNextDisinfectionTimeToday;
            }

            if (!DayOfWeek.HasValue)
            {
                if (report == null)
                    return dtNextDisinfectionTimeToday;

                // Steps from the last run's date by IntervalInDays until the time is no more than
                // 60 minutes past. For example, a run on the 1st, interval 7, start 03:00 and now
                // the 10th at noon gives the 1st, then the 8th, then the 15th.
                dtNextDisinfectionTimeToday = new DateTime(report.StartTime.Year,
                                                     report.StartTime.Month,
                                                     report.StartTime.Day,
                                                     StartTime.Hours,
                                                     StartTime.Minutes,
                                                     0);

                while (dtNextDisinfectionTimeToday < DateTime.Now.AddMinutes(-60))
                {
                    dtNextDisinfectionTimeToday = dtNextDisinfectionTimeToday.AddDays(IntervalInDays);
                }
                return dtNextDisinfectionTimeToday;
            }

            while (dtNextDisinfectionTimeToday.DayOfWeek != DayOfWeek.Value)
            {
                dtNextDisinfectionTimeToday = dtNextDisinfectionTimeToday.AddDays(1);
            }

            if (report == null)
                return dtNextDisinfectionTimeToday;

            // The weekday must also fall at least 5 days after the last run's start. For example,
            // a run Monday 03:00 with a Monday setting skips this Monday, since it is before
            // Saturday 03:00, and returns next Monday.
            while (dtNextDisinfectionTimeToday.DayOfWeek != DayOfWeek.Value || dtNextDisinfectionTimeToday < report.StartTime.AddDays(5))
            {
                dtNextDisinfectionTimeToday = dtNextDisinfectionTimeToday.AddDays(1);
            }

            return dtNextDisinfectionTimeToday;
        }

        /// <summary>
        /// Get or set the disinfection program start time not the start time of disinfetion itself the start time of the program 
        /// </summary>
        [XmlIgnore]
        public TimeSpan StartTime
        {
            get { return tsStartTime; }
            set
            {
                // Clamped at 250 hours like MaxDuration.
                if (value > new TimeSpan(250, 0, 0))
                    tsStartTime = new TimeSpan(250, 0, 0);
                else
                    tsStartTime = value;
            }
        }

        public int DisinfectionStartTimeInSeconds
        {
            get { return (int)StartTime.TotalSeconds; }
            set { StartTime = TimeSpan.FromSeconds(value); }
        }
    }
}
