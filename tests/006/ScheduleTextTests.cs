/*
 * Checks how AutoSplashCalendar and TimeInterval read and write their text forms. This covers day
 * abbreviations in different languages and an end time of 24:00. It also checks that an hour past
 * the day and an end before the start are refused.
 */
using System;
using Ixmelor.DoucheSysteem.Common;
using Xunit;

namespace Tests.Common
{
    public class ScheduleTextTests
    {
        [Fact]
        public void AutoSplashCalendarParsesDaysAndTime()
        {
            AutoSplashCalendar cal = AutoSplashCalendar.Parse("08:30 (ma,wo,vr)", LH.eLanguages.Dutch);
            Assert.Equal(AutoSplashCalendar.DaysOfWeek.Monday | AutoSplashCalendar.DaysOfWeek.Wednesday | AutoSplashCalendar.DaysOfWeek.Friday, cal.Days);
            Assert.Equal(new TimeSpan(8, 30, 0), cal.StartTime);
            // Printed in English, the days parsed from Dutch become mo, we and fr.
            Assert.Equal("08:30 (mo,we,fr)", cal.ToString(LH.eLanguages.English));
            // Printing in German and parsing the result again must give back the same days.
            Assert.Equal(cal.Days, AutoSplashCalendar.Parse(cal.ToString(LH.eLanguages.German), LH.eLanguages.German).Days);
        }

        [Fact]
        public void AutoSplashCalendarRefusesAnHourPastTheDay()
        {
            Assert.Throws<ArgumentException>(() => AutoSplashCalendar.Parse("25:00 (ma)", LH.eLanguages.Dutch));
        }

        [Fact]
        public void TimeIntervalParsesUpToMidnight()
        {
            // Spaces around the dash are accepted on input, and ToString prints the interval
            // without them.
            TimeInterval interval = TimeInterval.Parse("07:30 - 24:00");
            Assert.Equal(new TimeSpan(7, 30, 0), interval.StartTime);
            Assert.Equal(TimeSpan.FromHours(24), interval.EndTime);
            Assert.Equal("07:30-24:00", interval.ToString());
        }

        [Fact]
        public void TimeIntervalRefusesAnEndBeforeItsStart()
        {
            // An end of 08:00 after a start of 17:00 is refused with ArgumentException, not read
            // as running past midnight.
            Assert.Throws<ArgumentException>(() => TimeInterval.Parse("17:00-08:00"));
        }
    }
}
