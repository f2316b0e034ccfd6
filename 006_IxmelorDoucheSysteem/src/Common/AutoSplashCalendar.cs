/*
 * Holds a weekly schedule made of one start time of day and a set of weekdays. It converts the
 * schedule to and from a short text form, and works out the most recent past moment it should have
 * fired. Days is a bit set, and StartTime is a time of day below 24 hours. StartTime itself is
 * kept out of XML, so StartTimeInSeconds carries the same value there.
 * GetDateTimeOfLastScheduledSplash anchors on the Sunday of the current week and picks the latest
 * selected day-and-time that is not in the future. ToString and Parse use two-letter day codes per
 * language, so Parse reads back what ToString wrote when given the same language.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace Ixmelor.DoucheSysteem.Common
{
    [Serializable]
    public struct AutoSplashCalendar
    {
        /// <summary>
        /// Each weekday has its own bit, with Sunday lowest, so any combination fits in one value.
        /// For example, Monday | Friday is 2 | 32 = 34, and NotSet (0) means no day is chosen.
        /// </summary>
        [Flags]
        public enum DaysOfWeek
        {
            NotSet = 0,
            Sunday = 1 << 0,
            Monday = 1 << 1,
            Tuesday = 1 << 2,
            Wednesday = 1 << 3,
            Thursday = 1 << 4,
            Friday = 1 << 5,
            Saturday = 1 << 6,
        }
        public DaysOfWeek Days { get; set; }
        private TimeSpan tsStartTime;
        /// <summary>
        /// The setter rejects any value of 24 hours or more, so the start always falls within one
        /// day. The attribute keeps the TimeSpan out of XML, and the value travels through
        /// StartTimeInSeconds instead.
        /// </summary>
        [XmlIgnoreAttribute]
        public TimeSpan StartTime { get { return tsStartTime; } set { if (value.TotalHours >= 24) { throw new ArgumentOutOfRangeException(); } else { tsStartTime = value; } } }
        /// <summary>
        /// Whole-second view of StartTime, used for XML. The getter truncates fractions (08:30:00.9
        /// gives 30600). The setter goes through StartTime, so 86400 or more throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public int StartTimeInSeconds { get { return (int)StartTime.TotalSeconds; } set { StartTime = TimeSpan.FromSeconds(value); } }

        /// <summary>
        /// True as soon as the flag value is positive, meaning at least one day bit is set.
        /// GetDateTimeOfLastScheduledSplash refuses to run otherwise.
        /// </summary>
        public bool IsValid { get { return ((int)Days > 0); } }

        /// <summary>
        /// Returns the latest selected weekday at StartTime that is not after the current local
        /// time. Throws InvalidOperationException when no day is set.
        /// </summary>
        public DateTime GetDateTimeOfLastScheduledSplash()
        {
            if (!this.IsValid)
            {
                throw new InvalidOperationException();
            }
            List<DateTime> dts = new List<DateTime>();
            // Despite its name, this is the Sunday of the current week at StartTime. DayOfWeek
            // counts Sunday as 0, so on a Wednesday it steps back three days. Each day below adds
            // its offset from this Sunday, from Monday +1 to Saturday +6.
            DateTime dtTodayStartSplash = DateTime.Now.Date.AddDays(-(int)DateTime.Now.Date.DayOfWeek).Add(StartTime);
            DateTime dtSunday;
            DateTime dtMonday;
            DateTime dtTuesday;
            DateTime dtWednesday;
            DateTime dtThursday;
            DateTime dtFriday;
            DateTime dtSaturday;
            DateTime dtMax;

            if ((Days & DaysOfWeek.Sunday) == DaysOfWeek.Sunday)
            {
                dtSunday = dtTodayStartSplash.AddDays(0D);
                // A day that is still ahead this week is moved back one week, so every candidate
                // ends up at or before now. Example: on Wednesday at 10:00 with a start of 08:00,
                // Monday 08:00 stays as it is, while Friday 08:00 becomes last week's Friday
                // 08:00.
                if (dtSunday > DateTime.Now) { dtSunday = dtSunday.AddDays(-7D); }
                dts.Add(dtSunday);
            }

            if ((Days & DaysOfWeek.Monday) == DaysOfWeek.Monday)
            {
                dtMonday = dtTodayStartSplash.AddDays(1D);
                if (dtMonday > DateTime.Now) { dtMonday = dtMonday.AddDays(-7D); }
                dts.Add(dtMonday);
            }

            if ((Days & DaysOfWeek.Tuesday) == DaysOfWeek.Tuesday)
            {
                dtTuesday = dtTodayStartSplash.AddDays(2D);
                if (dtTuesday > DateTime.Now) { dtTuesday = dtTuesday.AddDays(-7D); }
                dts.Add(dtTuesday);
            }

            if ((Days & DaysOfWeek.Wednesday) == DaysOfWeek.Wednesday)
            {
                dtWednesday = dtTodayStartSplash.AddDays(3D);
                if (dtWednesday > DateTime.Now) { dtWednesday = dtWednesday.AddDays(-7D); }
                dts.Add(dtWednesday);
            }

            if ((Days & DaysOfWeek.Thursday) == DaysOfWeek.Thursday)
            {
                dtThursday = dtTodayStartSplash.AddDays(4D);
                if (dtThursday > DateTime.Now) { dtThursday = dtThursday.AddDays(-7D); }
                dts.Add(dtThursday);
            }

            if ((Days & DaysOfWeek.Friday) == DaysOfWeek.Friday)
            {
                dtFriday = dtTodayStartSplash.AddDays(5D);
                if (dtFriday > DateTime.Now) { dtFriday = dtFriday.AddDays(-7D); }
                dts.Add(dtFriday);
            }

            if ((Days & DaysOfWeek.Saturday) == DaysOfWeek.Saturday)
            {
                dtSaturday = dtTodayStartSplash.AddDays(6D);
                if (dtSaturday > DateTime.Now) { dtSaturday = dtSaturday.AddDays(-7D); }
                dts.Add(dtSaturday);
            }

            //make larges datetime value, less then one week ago
            dtMax = DateTime.Now.AddDays(-100D);
            // dtMax starts 100 days back, which is older than any candidate, so the loop always
            // replaces it once IsValid holds. In the example above, Monday 08:00 is later than
            // last Friday and is returned.
            foreach (DateTime dt in dts)
            {
                if (dt > dtMax) { dtMax = dt; }
            }

            return dtMax;
        }

        /// <summary>
        /// Writes the start time followed by the selected day codes in Sunday-to-Saturday order.
        /// For example, Monday and Wednesday at 07:05 in English give "07:05 (mo,we)". Returns an
        /// empty string when no day is set, or when the language has no case below, because then no
        /// code is added.
        /// </summary>
        public string ToString(LH.eLanguages language)
        {
            //Days
            string strDays = "";
            // Each selected day appends its code plus a comma; the comma after the last code is
            // cut off below.
            if ((this.Days & DaysOfWeek.Sunday) == DaysOfWeek.Sunday)
            {
                switch (language)
                {
                    case LH.eLanguages.Dutch: strDays += "zo,"; break;
                    case LH.eLanguages.English: strDays += "su,"; break;
                    case LH.eLanguages.Francais: strDays += "di,"; break;
                    case LH.eLanguages.German: strDays += "so,"; break;
                }

            }
            if ((this.Days & DaysOfWeek.Monday) == DaysOfWeek.Monday)
            {
                switch (language)
                {
                    case LH.eLanguages.Dutch: strDays += "ma,"; break;
                    case LH.eLanguages.English: strDays += "mo,"; break;
                    case LH.eLanguages.Francais: strDays += "lu,"; break;
                    case LH.eLanguages.German: strDays += "mo,"; break;
                }
            }
            if ((this.Days & DaysOfWeek.Tuesday) == DaysOfWeek.Tuesday)
            {
                switch (language)
                {
                    case LH.eLanguages.Dutch: strDays += "di,"; break;
                    case LH.eLanguages.English: strDays += "tu,"; break;
                    case LH.eLanguages.Francais: strDays += "ma,"; break;
                    case LH.eLanguages.German: strDays += "di,"; break;
                }
            }
            if ((this.Days & DaysOfWeek.Wednesday) == DaysOfWeek.Wednesday)
            {
                switch (language)
                {
                    case LH.eLanguages.Dutch: strDays += "wo,"; break;
                    case LH.eLanguages.English: strDays += "we,"; break;
                    case LH.eLanguages.Francais: strDays += "me,"; break;
                    case LH.eLanguages.German: strDays += "mi,"; break;
                }
            }
            if ((this.Days & DaysOfWeek.Thursday) == DaysOfWeek.Thursday)
            {
                switch (language)
                {
                    case LH.eLanguages.Dutch: strDays += "do,"; break;
                    case LH.eLanguages.English: strDays += "th,"; break;
                    case LH.eLanguages.Francais: strDays += "je,"; break;
                    case LH.eLanguages.German: strDays += "do,"; break;
                }
            }
            if ((this.Days & DaysOfWeek.Friday) == DaysOfWeek.Friday)
            {
                switch (language)
                {
                    case LH.eLanguages.Dutch: strDays += "vr,"; break;
                    case LH.eLanguages.English: strDays += "fr,"; break;
                    case LH.eLanguages.Francais: strDays += "ve,"; break;
                    case LH.eLanguages.German: strDays += "fr,"; break;
                }
            }
            if ((this.Days & DaysOfWeek.Saturday) == DaysOfWeek.Saturday)
            {
                switch (language)
                {
                    case LH.eLanguages.Dutch: strDays += "za,"; break;
                    case LH.eLanguages.English: strDays += "sa,"; break;
                    case LH.eLanguages.Francais: strDays += "sa,"; break;
                    case LH.eLanguages.German: strDays += "sa,"; break;
                }
            }

            //Validate...
            if (strDays == "") { return ""; }

            //Remove last comma
            if (strDays.EndsWith(","))
            {
                strDays = strDays.Substring(0, (strDays.Length - 1));
            }

            //Add StartTime
            return DateTime.Now.Date.Add(this.StartTime).ToString("HH:mm") + " (" + strDays + ")";
        }

        /// <summary>
        /// Reads text in the form ToString writes for the given language: day codes set bits in
        /// Days, and the remaining hours:minutes become StartTime. Matching ignores letter case,
        /// commas, semicolons, dots, spaces and brackets.
        /// </summary>
        public static AutoSplashCalendar Parse(string input, LH.eLanguages language)
        {
            // Null throws. An empty string gives the default calendar with no days, so IsValid is
            // false. Text without a colon throws ArgumentException before any day is read.
            if (input == null) { throw new ArgumentNullException(); }
            if (input == "") { return new AutoSplashCalendar(); }
            if (!input.Contains(":")) { throw new ArgumentException(); }

            AutoSplashCalendar result = new AutoSplashCalendar();

            //Split DaysOfWeek and Time...
            input = input.ToLower().Replace(",", "").Replace(";", "").Replace(".", "");

            //Validate days...
            switch (language)
            {
                // Codes are matched as substrings in Sunday-to-Saturday order. Each matched code
                // is removed before the next test, so its letters cannot count towards a later
                // code. Trace for English "07:05 (mo,we)": punctuation removal gives "07:05
                // (mowe)", then mo sets Monday, then we sets Wednesday, leaving "07:05 ()".
                case LH.eLanguages.Dutch:
                    if (input.Contains("zo")) { result.Days |= DaysOfWeek.Sunday; }; input = input.Replace("zo", "");
                    if (input.Contains("ma")) { result.Days |= DaysOfWeek.Monday; }; input = input.Replace("ma", "");
                    if (input.Contains("di")) { result.Days |= DaysOfWeek.Tuesday; }; input = input.Replace("di", "");
                    if (input.Contains("wo")) { result.Days |= DaysOfWeek.Wednesday; }; input = input.Replace("wo", "");
                    if (input.Contains("do")) { result.Days |= DaysOfWeek.Thursday; }; input = input.Replace("do", "");
                    if (input.Contains("vr")) { result.Days |= DaysOfWeek.Friday; }; input = input.Replace("vr", "");
                    if (input.Contains("za")) { result.Days |= DaysOfWeek.Saturday; }; input = input.Replace("za", "");
                    break;
                case LH.eLanguages.English:
                    if (input.Contains("su")) { result.Days |= DaysOfWeek.Sunday; }; input = input.Replace("su", "");
                    if (input.Contains("mo")) { result.Days |= DaysOfWeek.Monday; }; input = input.Replace("mo", "");
                    if (input.Contains("tu")) { result.Days |= DaysOfWeek.Tuesday; }; input = input.Replace("tu", "");
                    if (input.Contains("we")) { result.Days |= DaysOfWeek.Wednesday; }; input = input.Replace("we", "");
                    if (input.Contains("th")) { result.Days |= DaysOfWeek.Thursday; }; input = input.Replace("th", "");
                    if (input.Contains("fr")) { result.Days |= DaysOfWeek.Friday; }; input = input.Replace("fr", "");
                    if (input.Contains("sa")) { result.Days |= DaysOfWeek.Saturday; }; input = input.Replace("sa", "");
                    break;
                case LH.eLanguages.Francais:
                    if (input.Contains("di")) { result.Days |= DaysOfWeek.Sunday; }; input = input.Replace("di", "");
                    if (input.Contains("lu")) { result.Days |= DaysOfWeek.Monday; }; input = input.Replace("lu", "");
                    if (input.Contains("ma")) { result.Days |= DaysOfWeek.Tuesday; }; input = input.Replace("ma", "");
                    if (input.Contains("me")) { result.Days |= DaysOfWeek.Wednesday; }; input = input.Replace("me", "");
                    if (input.Contains("je")) { result.Days |= DaysOfWeek.Thursday; }; input = input.Replace("je", "");
                    if (input.Contains("ve")) { result.Days |= DaysOfWeek.Friday; }; input = input.Replace("ve", "");
                    if (input.Contains("sa")) { result.Days |= DaysOfWeek.Saturday; }; input = input.Replace("sa", "");
                    break;
                case LH.eLanguages.German:
                    if (input.Contains("so")) { result.Days |= DaysOfWeek.Sunday; }; input = input.Replace("so", "");
                    if (input.Contains("mo")) { result.Days |= DaysOfWeek.Monday; }; input = input.Replace("mo", "");
                    if (input.Contains("di")) { result.Days |= DaysOfWeek.Tuesday; }; input = input.Replace("di", "");
                    if (input.Contains("mi")) { result.Days |= DaysOfWeek.Wednesday; }; input = input.Replace("mi", "");
                    if (input.Contains("do")) { result.Days |= DaysOfWeek.Thursday; }; input = input.Replace("do", "");
                    if (input.Contains("fr")) { result.Days |= DaysOfWeek.Friday; }; input = input.Replace("fr", "");
                    if (input.Contains("sa")) { result.Days |= DaysOfWeek.Saturday; }; input = input.Replace("sa", "");
                    break;
            }


            //Validate time...
            input = input.Replace(" ", "").Replace("(", "").Replace(")", "");

            if (input == "" && !result.IsValid) { return result; }

            try
            {
                // Only the first two colon-separated parts are read, as hours and minutes; "07:05"
                // gives 7 hours 5 minutes. Letters left over from an unrecognised day code make
                // int.Parse fail. Every failure, including an hour of 24 or more rejected by the
                // StartTime setter, becomes a plain ArgumentException.
                result.StartTime = new TimeSpan(int.Parse(input.Split(':')[0]), int.Parse(input.Split(':')[1]), 0);
                if (result.StartTime.TotalHours >= 24) { throw new ArgumentOutOfRangeException("Starttime too large."); }
            }
            catch (Exception) { throw new ArgumentException(); }
            // The result can have a StartTime but no days, as with "07:05" alone, and IsValid then
            // reports false.
            return result;
        }
    }
}
