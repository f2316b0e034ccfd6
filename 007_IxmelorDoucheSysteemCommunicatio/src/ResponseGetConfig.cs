/*
 * Decodes a configuration reply into one property and its value. Data1 names the property, and the
 * switch picks how the other data bytes are read: as a bool array, string, TimeSpan, byte, byte
 * array, unit type, AutoSplashCalendar or TimeInterval. Each case mirrors the layout SetConfig
 * writes for the same property. Callers cast PropertyValue to the type that matches Property.
 */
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
            // Any exception in the decode is swallowed, so Property can already be set while
            // PropertyValue stays null.
            try
            {
                this.property = (Common.Config.UnitCfg.eProperties)packet.Data1;

                switch (this.property)
                {
                    case Common.Config.UnitCfg.eProperties.EnableInput:
                        // Reads three flags through the packet indexer at positions 8, 9 and 10,
                        // the same positions SetConfig writes for EnableInput.
                        this.propertyValue = new bool[3] { packet[8], packet[9], packet[10] };
                        break;
                    case Common.Config.UnitCfg.eProperties.NamePart1:
                    case Common.Config.UnitCfg.eProperties.NamePart2:
                    case Common.Config.UnitCfg.eProperties.NamePart3:
                    case Common.Config.UnitCfg.eProperties.NamePart4:
                    case Common.Config.UnitCfg.eProperties.GroupNamePart1:
                    case Common.Config.UnitCfg.eProperties.GroupNamePart2:
                    case Common.Config.UnitCfg.eProperties.GroupNamePart3:
                        // Each reply carries one four-character part. Zero bytes are skipped, so a
                        // part of all zeros gives an empty string. Trailing spaces from
                        // SetConfig's padding are kept: "Bad" sent as part 1 reads back as "Bad ".
                        string sTmp = "";

                        if (packet.Data2 > 0) sTmp += (char)packet.Data2;
                        if (packet.Data3 > 0) sTmp += (char)packet.Data3;
                        if (packet.Data4 > 0) sTmp += (char)packet.Data4;
                        if (packet.Data5 > 0) sTmp += (char)packet.Data5;

                        this.propertyValue = sTmp;
                        break;
                    case Common.Config.UnitCfg.eProperties.MaxSplashTimeTotal:
                    case Common.Config.UnitCfg.eProperties.MaxIdleTimeNoUse:
                    case Common.Config.UnitCfg.eProperties.BlockadeTime:
                    case Common.Config.UnitCfg.eProperties.SplashTime:
                    case Common.Config.UnitCfg.eProperties.TimeFactorAverageTemperature:
                    case Common.Config.UnitCfg.eProperties.SplashTimeAfterMaxIdleTimeNoUse:
                    case Common.Config.UnitCfg.eProperties.PreSplashingTime:
                        // Data2 to Data4 are hours, minutes and seconds. SetConfig folds days into
                        // the hour byte, so 26 hours arrives as 26, 0, 0 and decodes as
                        // 1.02:00:00.
                        TimeSpan ts = new TimeSpan(packet.Data2, packet.Data3, packet.Data4);
                        this.propertyValue = ts;
                        break;
                    case Common.Config.UnitCfg.eProperties.MaxSplashTimes:
                        // Stored as a boxed byte.
                        this.propertyValue = packet.Data2;
                        break;
                    case Common.Config.UnitCfg.eProperties.TemperatureProtection:
                        this.propertyValue = new byte[] { packet.Data2, packet.Data3 };
                        break;
                    case Common.Config.UnitCfg.eProperties.UnitType:
                        // Data2 is cast to the enum without a range check, so an unknown byte
                        // gives an unnamed enum value.
                        this.propertyValue = (Common.Config.UnitCfg.eUnitTypes)packet.Data2;
                        break;
                    case Common.Config.UnitCfg.eProperties.SerialNumber:
                        // The four serial bytes keep their wire order, Data2 first.
                        propertyValue = new byte[4] { packet.Data2, packet.Data3, packet.Data4, packet.Data5};
                        break;
                    case Common.Config.UnitCfg.eProperties.AutoSplashCalendar:
                        AutoSplashCalendar calendar = new AutoSplashCalendar();
                        // Data2 becomes the day flags, and Data3 and Data4 the start hour and
                        // minute. Seconds are always zero.
                        calendar.Days = (AutoSplashCalendar.DaysOfWeek)packet.Data2;
                        calendar.StartTime = new TimeSpan(packet.Data3, packet.Data4, 0);
                        this.propertyValue = calendar;
                        break;
                    case Common.Config.UnitCfg.eProperties.IntervalAvailable:
                        TimeInterval interval = new TimeInterval();
                        // Start is Data2:Data3 and end is Data4:Data5. An end hour of 24, which
                        // SetConfig can send, becomes a one-day TimeSpan.
                        interval.StartTime = new TimeSpan(packet.Data2, packet.Data3, 0);
                        interval.EndTime = new TimeSpan(packet.Data4, packet.Data5, 0);
                        this.propertyValue = interval;
                        break;
                    case Common.Config.UnitCfg.eProperties.SetPointTemperature:
                    case Common.Config.UnitCfg.eProperties.RelaisFunction:
                        // Both properties come back as a boxed byte, the type SetConfig's unboxing
                        // cast needs when they are sent again.
                        this.propertyValue = packet.Data2;
                        break;
                    case Common.Config.UnitCfg.eProperties.PID:
                        this.propertyValue = new byte[] {packet.Data2, packet.Data3, packet.Data4 };
                        break;
                    // An unknown property id leaves PropertyValue null.
                    default:
                        break;
                }
            }
            catch (Exception) { }
        }
        #endregion
    }
}
