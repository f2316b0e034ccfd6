/*
 * Checks the next disinfection time DisinfectionCfg gives after a last report: for a day interval,
 * after a failed run, and for a fixed weekday. All times are built from today's date, so the
 * expected values follow whatever day the tests run on.
 */
using System;
using Ixmelor.DoucheSysteem;
using Ixmelor.DoucheSysteem.Common.Config;
using Ixmelor.DoucheSysteem.Common.Disinfection;
using Xunit;

namespace Tests.Common
{
    public class DisinfectionCfgTests
    {
        static readonly TimeSpan At = new TimeSpan(6, 30, 0);

        [Fact]
        public void NextRunStepsWholeIntervalsFromTheLastRun()
        {
            var cfg = new DisinfectionCfg { StartTime = At, IntervalInDays = 7 };
            var last = new DisinfectionReport { StartTime = DateTime.Today.AddDays(-16).Add(At), Result = eDisinfectionResult.Success };
            // The last run was 16 days ago with an interval of 7, so later runs would fall 9 and 2
            // days ago. Both have passed, so the next run is 5 days ahead at 06:30.
            Assert.Equal(DateTime.Today.AddDays(5).Add(At), cfg.GetNextDisinfectionTimeToday(last));
        }

        [Fact]
        public void NoRunWithinTenHoursOfAFailedOne()
        {
            var cfg = new DisinfectionCfg { StartTime = DateTime.Now.AddHours(2).TimeOfDay };
            var failed = new DisinfectionReport { StartTime = DateTime.Now, Result = eDisinfectionResult.Fails };
            DateTime next = cfg.GetNextDisinfectionTimeToday(failed);
            // After a failed run started now, with the start time two hours ahead, the next run
            // must be at least 10 hours later and less than 2 days later.
            Assert.True(next >= failed.StartTime.AddHours(10));
            Assert.True(next < failed.StartTime.AddDays(2));
        }

        [Fact]
        public void WeekdayRunComesAtLeastFiveDaysAfterTheLastOne()
        {
            var cfg = new DisinfectionCfg { StartTime = At, DayOfWeek = DateTime.Today.AddDays(2).DayOfWeek };
            var last = new DisinfectionReport { StartTime = DateTime.Today.AddDays(-1).Add(At), Result = eDisinfectionResult.Success };
            // The last run was yesterday and the weekday is two days ahead, only 3 days after the
            // last run. The next run is therefore a week later, 9 days from today.
            Assert.Equal(DateTime.Today.AddDays(9).Add(At), cfg.GetNextDisinfectionTimeToday(last));
        }
    }
}
