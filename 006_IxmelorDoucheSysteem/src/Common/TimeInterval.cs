/*
 * Holds a daily time window as start and end offsets from midnight, with an all-zero value meaning
 * no window. The start must stay below 24 hours, but the end may be exactly 24:00, so a window can
 * run until midnight. Parse reads "HH:mm-HH:mm" and ToString writes the same form. ToString prints
 * the end from total hours, so 24:00 is not wrapped to 00:00.
 */
using System;
using System.Linq;
using System.Xml.Serialization;

namespace Ixmelor.DoucheSysteem.Common
{
    [Serializable]
    public struct TimeInterval
    {
        private TimeSpan tsStartTime;
        private TimeSpan tsEndTime;

        public bool IsValid
        {
            get
            {
                // Both zero is the empty interval and counts as valid. Otherwise the end must come
                // after the start, so 22:00-24:00 passes and 17:00-08:00 fails.
                if (tsEndTime.Ticks == 0 && tsStartTime.Ticks == 0) { return true; }
                return (tsEndTime > tsStartTime && tsEndTime.TotalDays <= 1D);
            }
        }
        [XmlIgnoreAttribute]
        public TimeSpan StartTime { get { return tsStartTime; } set { if (value.TotalHours >= 24) { throw new ArgumentOutOfRangeException(); } else { tsStartTime = value; } } }
        public int StartTimeInSeconds { get { return (int)StartTime.TotalSeconds; } set { StartTime = TimeSpan.FromSeconds(value); } }

        [XmlIgnoreAttribute]
        public TimeSpan EndTime { get { return tsEndTime; } set { if (value.TotalHours > 24) { throw new ArgumentOutOfRangeException(); } else { tsEndTime = value; } } }
        public int EndTimeInSeconds { get { return (int)EndTime.TotalSeconds; } set { EndTime = TimeSpan.FromSeconds(value); } }

        public override string ToString()
        {
            if (tsEndTime.TotalDays <= 0) { return ""; }
            return new DateTime(2000, 1, 1).Add(StartTime).ToString("HH:mm") + "-" + ((int)EndTime.TotalHours).ToString().PadLeft(2, '0') + ":" + EndTime.Minutes.ToString().PadLeft(2, '0');
        }

        public static TimeInterval Parse(string input)
        {
            if (input == null) { throw new ArgumentNullException(); }
            if (input == "") { return new TimeInterval(); }
            if (!input.Contains(":")) { throw new ArgumentException(); }


            TimeInterval result;

            try
            {
                // Turning the dash into a colon gives four parts: "08:00-17:30" yields 8, 0, 17
                // and 30. Missing parts, non-numbers, a start of 24 hours or more, and a wrong
                // order all end as ArgumentException.
                input = input.Replace("-", ":").Replace(" ", "");
                result = new TimeInterval();
                result.StartTime = new TimeSpan(int.Parse(input.Split(':')[0]), int.Parse(input.Split(':')[1]), 0);
                result.EndTime = new TimeSpan(int.Parse(input.Split(':')[2]), int.Parse(input.Split(':')[3]), 0);
                if (!result.IsValid) { throw new ArgumentException(); }
            }
            catch (Exception)
            {
                throw new ArgumentException();
            }
            return result; ;
        }
    }
}
