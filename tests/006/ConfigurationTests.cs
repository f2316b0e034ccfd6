/*
 * Checks that a Configuration reads back unchanged from its XML export and from its zipped XML
 * export. It also checks that units with no group or name sort first, and that network settings
 * compare by value. Sample builds one configuration with a group, a shower, a BCU unit, network
 * settings and a disinfection schedule. AssertSameAsSample checks each of those fields on the
 * result.
 */
using System;
using Ixmelor.DoucheSysteem.Common;
using Ixmelor.DoucheSysteem.Common.Config;
using Xunit;

namespace Tests.Common
{
    public class ConfigurationTests
    {
        static Configuration Sample()
        {
            // Each call builds a new object, so a test that changes one sample's network leaves
            // the others untouched.
            var cfg = new Configuration();
            cfg.Groups.Add(new GroupCfg { Name = "Herendouches" });
            var shower = new UnitCfg(UnitCfg.eUnitTypes.Shower) { Name = "Douche 3", Group = "Herendouches", LanAddress = 12, SerialNumber = new byte[] { 1, 2, 3, 4 } };
            shower.SplashTime = TimeSpan.FromSeconds(30);
            shower.MaxIdleTimeNoUse = TimeSpan.FromHours(24);
            shower.TemperatureProtectionHighestLimit = 45;
            // The days ma and do are read with the Dutch language, and the read-back check expects
            // Monday and Thursday.
            shower.AutoSplashCalendar = AutoSplashCalendar.Parse("06:15 (ma,do)", LH.eLanguages.Dutch);
            shower.IntervalAvailable = TimeInterval.Parse("07:00-24:00");
            cfg.Units.Add(shower);
            cfg.Units.Add(new UnitCfg(UnitCfg.eUnitTypes.BCU) { Name = "Boiler", Group = "Herendouches", LanAddress = 2, SetPointTemperature = 70 });
            cfg.Network.Netmask = "255.255.240.0";
            cfg.Network.HostName = "ccu01.example";
            cfg.DisinfectionConfig.DayOfWeek = DayOfWeek.Tuesday;
            cfg.DisinfectionConfig.StartTime = new TimeSpan(3, 30, 0);
            return cfg;
        }

        static void AssertSameAsSample(Configuration back)
        {
            // Assert.Single also fails if the group came back twice.
            Assert.Equal("Herendouches", Assert.Single(back.Groups).Name);
            Assert.Equal(2, back.Units.Count);
            // Units are looked up by LanAddress, 12 for the shower and 2 for the BCU, so their
            // order in the read-back list does not matter.
            UnitCfg shower = back.GetUnitByLanAddress(12);
            Assert.Equal(UnitCfg.eUnitTypes.Shower, shower.UnitType);
            Assert.Equal("Douche 3", shower.Name);
            Assert.Equal(new byte[] { 1, 2, 3, 4 }, shower.SerialNumber);
            Assert.Equal(TimeSpan.FromSeconds(30), shower.SplashTime);
            Assert.Equal(TimeSpan.FromHours(24), shower.MaxIdleTimeNoUse);
            Assert.Equal(45, shower.TemperatureProtectionHighestLimit);
            Assert.Equal(AutoSplashCalendar.DaysOfWeek.Monday | AutoSplashCalendar.DaysOfWeek.Thursday, shower.AutoSplashCalendar.Days);
            Assert.Equal(new TimeSpan(6, 15, 0), shower.AutoSplashCalendar.StartTime);
            // The interval is compared as text, which must keep 24:00 as the end.
            Assert.Equal("07:00-24:00", shower.IntervalAvailable.ToString());
            Assert.Equal(70, back.GetUnitByLanAddress(2).SetPointTemperature);
            // Network is compared with a fresh sample's network through its equality, which the
            // last test checks from the unequal side.
            Assert.Equal(Sample().Network, back.Network);
            Assert.Equal(DayOfWeek.Tuesday, back.DisinfectionConfig.DayOfWeek);
            Assert.Equal(new TimeSpan(3, 30, 0), back.DisinfectionConfig.StartTime);
        }

        [Fact]
        public void XmlExportReadsBackWithUnitsAndGroups()
        {
            AssertSameAsSample(Configuration.GetConfigFromXml(Sample().GetConfigXml()));
        }

        [Fact]
        public void ZippedExportReadsBack()
        {
            AssertSameAsSample(Configuration.GetConfigFromZippedXml(Sample().GetConfigXmlZipped()));
        }

        [Fact]
        public void UnitsWithoutGroupOrNameSortFirst()
        {
            var units = new System.Collections.Generic.List<UnitCfg>
            {
                new UnitCfg { Group = "Herendouches", Name = "Douche 10" },
                new UnitCfg { Group = "Herendouches", Name = "Douche 2" },
                new UnitCfg { Group = "Herendouches" },
                new UnitCfg { Name = "Douche 1" },
            };
            units.Sort();
            // List.Sort uses UnitCfg's own comparison. The unit with no group comes first, then
            // the grouped unit with no name. Douche 2 comes before Douche 10, although plain text
            // order would put Douche 10 first.
            Assert.Equal(new[] { "Douche 1", null, "Douche 2", "Douche 10" }, units.ConvertAll(u => u.Name));
        }

        [Fact]
        public void NetworksDifferingInNetmaskOrHostNameAreNotEqual()
        {
            var other = Sample().Network;
            other.Netmask = "255.255.255.0";
            // Each field is changed alone on a fresh sample, so either difference by itself must
            // make the networks unequal.
            Assert.NotEqual(Sample().Network, other);
            other = Sample().Network;
            other.HostName = "ccu02.example";
            Assert.NotEqual(Sample().Network, other);
        }
    }
}
