using System;
using Ixmelor.DoucheSysteem.Common;
using Ixmelor.DoucheSysteem.DataCom;

namespace Ixmelor.DoucheSysteem.Communication
{
    internal class ResponseGetConfig : Message
    {
        #region Fields

        private Common.Config.UnitCfg.eProperties property;
        private object propertyValue;

        #endregion
        #region Properties

        public Common.Config.UnitCfg.eProperties Property
        {
            get { return property; }
        }

        public object PropertyValue
        {
            get { return propertyValue; }
        }
        #endregion
        #region (De)Constructors

        internal ResponseGetConfig(Packet packet) : base(packet)
        {
            try
            {
                // Data1 carries the property id, with the same layout as in SetConfig. An id
                // without a case leaves PropertyValue null.
                this.property = (Common.Config.UnitCfg.eProperties)packet.Data1;

                switch (this.property)
                {
                    case Common.Config.UnitCfg.eProperties.Sensors:
                        this.propertyValue = new bool[3] { packet[8], packet[9], packet[10] };
                        break;
                    case Common.Config.UnitCfg.eProperties.ModuleDescriptionNo1:
                    case Common.Config.UnitCfg.eProperties.ModuleDescriptionNo2:
                    case Common.Config.UnitCfg.eProperties.ModuleDescriptionNo3:
                    case Common.Config.UnitCfg.eProperties.ModuleDescriptionNo4:
                    case Common.Config.UnitCfg.eProperties.AreaDescriptionNo1:
                    case Common.Config.UnitCfg.eProperties.AreaDescriptionNo2:
                    case Common.Config.UnitCfg.eProperties.AreaDescriptionNo3:
                        string sTmp = "";

                        // Zero bytes are skipped, so unused positions never end up as NUL
                        // characters. Spaces are kept.
                        if (packet.Data2 > 0) sTmp += (char)packet.Data2;
                        if (packet.Data3 > 0) sTmp += (char)packet.Data3;
                        if (packet.Data4 > 0) sTmp += (char)packet.Data4;
                        if (packet.Data5 > 0) sTmp += (char)packet.Data5;

                        this.propertyValue = sTmp;
                        break;
                    case Common.Config.UnitCfg.eProperties.ClosingTimeTimeout:
                    case Common.Config.UnitCfg.eProperties.TimeBetweenSplashes:
                    case Common.Config.UnitCfg.eProperties.MinimumTimeBetweenSplashes:
                    case Common.Config.UnitCfg.eProperties.TimeSplash:
                    case Common.Config.UnitCfg.eProperties.TimeTransitionSwitching:
                    case Common.Config.UnitCfg.eProperties.TimeWaterFlows:
                    case Common.Config.UnitCfg.eProperties.TimeValveChange:
                        // Hours, minutes and seconds come from Data2 to Data4. A day count sent as
                        // hours, such as 26, becomes 1.02:00.
                        TimeSpan ts = new TimeSpan(packet.Data2, packet.Data3, packet.Data4);
                        this.propertyValue = ts;
                        break;
                    case Common.Config.UnitCfg.eProperties.LevelReed:
                        this.propertyValue = packet.Data2;
                        break;
                    case Common.Config.UnitCfg.eProperties.SofwareAndHardwareVersion:
                        this.propertyValue = new byte[] { packet.Data2, packet.Data3 };
                        break;
                    case Common.Config.UnitCfg.eProperties.UnitType:
                        this.propertyValue = (Common.Config.UnitCfg.eUnitTypes)packet.Data2;
                        break;
                    case Common.Config.UnitCfg.eProperties.Serialnumber:
                        propertyValue = new byte[4] { packet.Data2, packet.Data3, packet.Data4, packet.Data5};
                        break;
                    case Common.Config.UnitCfg.eProperties.LanAddress:
                        propertyValue = packet.Data2;
                        break;
                    case Common.Config.UnitCfg.eProperties.AutoSplashCalendar:
                        AutoSplashCalendar calendar = new AutoSplashCalendar();
                        calendar.Days = (AutoSplashCalendar.DaysOfWeek)packet.Data2;
                        // Seconds are not transmitted and are always 0.
                        calendar.StartTime = new TimeSpan(packet.Data3, packet.Data4, 0);
                        this.propertyValue = calendar;
                        break;
                    case Common.Config.UnitCfg.eProperties.RunningDayTimeInterval:
                        TimeInterval interval = new TimeInterval();
                        interval.StartTime = new TimeSpan(packet.Data2, packet.Data3, 0);
                        interval.EndTime = new TimeSpan(packet.Data4, packet.Data5, 0);
                        this.propertyValue = interval;
                        break;
                    case Common.Config.UnitCfg.eProperties.TemperatureOffset:
                        this.propertyValue = packet.Data2;
                        break;
                    case Common.Config.UnitCfg.eProperties.ActiveTimeInterval:
                        this.propertyValue = new byte[] {packet.Data2, packet.Data3, packet.Data4 };
                        break;
                    default:
                        break;
                }
            }
            catch (Exception) { }
        }
        #endregion
    }
}
