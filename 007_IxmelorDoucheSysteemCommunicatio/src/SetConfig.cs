/*
 * Builds the request that writes one configuration property to one unit under the
 * ConfigurationMode command. The constructor only stores the property id and an untyped value. The
 * value is cast and checked later, when Message.GetPacket calls the override, so a wrong type or
 * out-of-range value throws from GetPacket. Data1 always carries the property id, and the other
 * data bytes follow the per-property layout that ResponseGetConfig decodes. CreateMessage reads
 * the unit's reply as a ResponseAcknowledgement.
 */
using System;
using Ixmelor.DoucheSysteem.DataCom;

namespace Ixmelor.DoucheSysteem.Communication
{
    internal class SetConfig : Message
    {
        #region Fields

        private Common.Config.UnitCfg.eProperties property;
        private object propertyValue;

        #endregion
        #region Properties

        /// <summary>
        /// Value of the property.
        /// </summary>
        public object PropertyValue
        {
            get { return this.propertyValue; }
        }
        
        /// <summary>
        /// Set this property.
        /// </summary>
        public Common.Config.UnitCfg.eProperties Property
        {
            get { return this.property; }
        }


        #endregion
        #region (De)constructors

        /// <summary>
        /// There is no type check here. The value must already be the type its property's case
        /// casts to, such as bool[] for EnableInput or TimeSpan for the time settings.
        /// </summary>
        internal SetConfig(byte lanAddress, Common.Config.UnitCfg.eProperties property, object propertyValue)
            : base(Message.eCommands.ConfigurationMode, lanAddress)
        {
            this.property = property;
            this.propertyValue = propertyValue;
        }

        #endregion
        #region Methods

        protected override void SetDataBytesToPacketWichMustBeSend(Packet packet)
        {
            // This is written before the switch, so an unknown property still sends its id, with
            // the other data bytes left as created.
            packet.Data1 = (byte)this.property;

            switch (this.property)
            {
                case Common.Config.UnitCfg.eProperties.EnableInput:
                    // Needs a bool array of at least three items. They go to indexer positions 8
                    // to 10, which ResponseGetConfig reads back.
                    packet[8] = ((bool[])this.propertyValue)[0];
                    packet[9] = ((bool[])this.propertyValue)[1];
                    packet[10] = ((bool[])this.propertyValue)[2];
                    break;
                case Common.Config.UnitCfg.eProperties.MaxSplashTimeTotal:
                case Common.Config.UnitCfg.eProperties.MaxIdleTimeNoUse:
                case Common.Config.UnitCfg.eProperties.BlockadeTime:
                case Common.Config.UnitCfg.eProperties.SplashTime:
                case Common.Config.UnitCfg.eProperties.TimeFactorAverageTemperature:
                case Common.Config.UnitCfg.eProperties.SplashTimeAfterMaxIdleTimeNoUse:
                case Common.Config.UnitCfg.eProperties.PreSplashingTime:
                    TimeSpan ts_1 = (TimeSpan)this.propertyValue;
                    // Days fold into the hour byte: one day and two hours sends 26, 0, 0. A span
                    // of 256 hours or more does not fit the byte.
                    packet.Data2 = (byte)(ts_1.Hours + ts_1.Days * 24);
                    packet.Data3 = (byte)ts_1.Minutes;
                    packet.Data4 = (byte)ts_1.Seconds;
                    break;
                case Common.Config.UnitCfg.eProperties.NamePart1:
                    // Padding with spaces lets a short or empty description still fill all four
                    // bytes. Each name part sends the next four characters, so part 1 sends
                    // 0 to 3, part 2 sends 4 to 7, and so on. A character above 255 loses its high
                    // byte in the cast.
                    string sTemp_1 = ((string)this.propertyValue) + "                                              ";

                    packet.Data2 = (byte)sTemp_1[0];
                    packet.Data3 = (byte)sTemp_1[1];
                    packet.Data4 = (byte)sTemp_1[2];
                    packet.Data5 = (byte)sTemp_1[3];

                    break;
                case Common.Config.UnitCfg.eProperties.NamePart2:
                    string sTemp_2 = ((string)this.propertyValue) + "                                              ";

                    // Characters 4 to 7 of the padded text. A name of four characters or fewer
                    // sends four spaces here.
                    packet.Data2 = (byte)sTemp_2[4];
                    packet.Data3 = (byte)sTemp_2[5];
                    packet.Data4 = (byte)sTemp_2[6];
                    packet.Data5 = (byte)sTemp_2[7];

                    break;
                case Common.Config.UnitCfg.eProperties.NamePart3:
                    string sTemp_3 = ((string)this.propertyValue) + "                                             ";

                    // Characters 8 to 11 of the padded text.
                    packet.Data2 = (byte)sTemp_3[8];
                    packet.Data3 = (byte)sTemp_3[9];
                    packet.Data4 = (byte)sTemp_3[10];
                    packet.Data5 = (byte)sTemp_3[11];

                    break;
                case Common.Config.UnitCfg.eProperties.NamePart4:
                    string sTemp_4 = ((string)this.propertyValue) + "                                              ";

                    // Characters 12 to 15, so NamePart1 to NamePart4 together carry at most 16
                    // characters. Any further characters are never sent.
                    packet.Data2 = (byte)sTemp_4[12];
                    packet.Data3 = (byte)sTemp_4[13];
                    packet.Data4 = (byte)sTemp_4[14];
                    packet.Data5 = (byte)sTemp_4[15];

                    break;
                case Common.Config.UnitCfg.eProperties.GroupNamePart1:
                    string sTemp_5 = ((string)this.propertyValue) + "                                              ";

                    // Group names use the same four-character slices but have only three parts, so
                    // at most 12 characters reach the unit.
                    packet.Data2 = (byte)sTemp_5[0];
                    packet.Data3 = (byte)sTemp_5[1];
                    packet.Data4 = (byte)sTemp_5[2];
                    packet.Data5 = (byte)sTemp_5[3];

                    break;
                case Common.Config.UnitCfg.eProperties.GroupNamePart2:
                    string sTemp_6 = ((string)this.propertyValue) + "                                              ";

                    packet.Data2 = (byte)sTemp_6[4];
                    packet.Data3 = (byte)sTemp_6[5];
                    packet.Data4 = (byte)sTemp_6[6];
                    packet.Data5 = (byte)sTemp_6[7];

                    break;
                case Common.Config.UnitCfg.eProperties.GroupNamePart3:
                    string sTemp_7 = ((string)this.propertyValue) + "                                             ";

                    packet.Data2 = (byte)sTemp_7[8];
                    packet.Data3 = (byte)sTemp_7[9];
                    packet.Data4 = (byte)sTemp_7[10];
                    packet.Data5 = (byte)sTemp_7[11];

                    break;
                case Common.Config.UnitCfg.eProperties.TemperatureProtection:
                    // Needs a byte array of at least two items. PropertyValue returns the same
                    // field as propertyValue.
                    packet.Data2 = ((byte[])this.PropertyValue)[0];
                    packet.Data3 = ((byte[])this.PropertyValue)[1];
                    break;
                case Common.Config.UnitCfg.eProperties.UnitType:
                    // Unboxes to the unit type enum, so the value must be of that enum type. Its
                    // numeric value is sent.
                    packet.Data2 = (byte)((Common.Config.UnitCfg.eUnitTypes)this.PropertyValue);
                    break;
                case Common.Config.UnitCfg.eProperties.MaxSplashTimes:
                    // Goes through the value's text, so a boxed int, a byte or the string "12" all
                    // work. Text outside 0 to 255 throws OverflowException, and non-numeric text
                    // throws FormatException.
                    packet.Data2 = Byte.Parse(this.PropertyValue.ToString());
                    break;
                case Common.Config.UnitCfg.eProperties.SerialNumber:
                    // The four serial bytes are sent in array order, matching how
                    // ResponseGetConfig rebuilds them.
                    packet.Data2 = ((byte[])this.PropertyValue)[0];
                    packet.Data3 = ((byte[])this.PropertyValue)[1];
                    packet.Data4 = ((byte[])this.PropertyValue)[2];
                    packet.Data5 = ((byte[])this.PropertyValue)[3];
                    break;
                case Common.Config.UnitCfg.eProperties.AutoSplashCalendar:
                    Common.AutoSplashCalendar calendar = (Common.AutoSplashCalendar)this.propertyValue;
                    TimeSpan ts_2 = calendar.StartTime;
                    // The start time must lie under 24 hours. A start of 24:00 or more throws
                    // before any calendar byte is written.
                    if (ts_2.TotalHours >= 24)
                        throw new ArgumentOutOfRangeException("Starttime too large.");
                    // The day flags go out as one byte, Data3 and Data4 take the hour and minute,
                    // and seconds are dropped.
                    packet.Data2 = (byte)(int)calendar.Days;
                    packet.Data3 = (byte)calendar.StartTime.Hours;
                    packet.Data4 = (byte)calendar.StartTime.Minutes;
                    break;
                case Common.Config.UnitCfg.eProperties.IntervalAvailable:
                    Common.TimeInterval interval = (Common.TimeInterval)this.propertyValue;
                    // An interval whose IsValid is false throws before any time byte is written.
                    if (!interval.IsValid)
                        throw new ArgumentOutOfRangeException("Invalid interval available.");

                    packet.Data2 = (byte)interval.StartTime.Hours;
                    packet.Data3 = (byte)interval.StartTime.Minutes;
                    // Uses TotalHours rather than Hours, so an end of exactly one day sends 24 and
                    // 0 instead of 0 and 0. The start uses Hours.
                    packet.Data4 = (byte)(int)interval.EndTime.TotalHours;
                    packet.Data5 = (byte)interval.EndTime.Minutes;

                    break;
                case Common.Config.UnitCfg.eProperties.SetPointTemperature:
                case Common.Config.UnitCfg.eProperties.RelaisFunction:
                    // This is an unboxing cast, so the object must hold a byte. A boxed int throws
                    // InvalidCastException.
                    packet.Data2 = (byte)this.propertyValue;
                    break;
                case Common.Config.UnitCfg.eProperties.PID:
                    // Needs a byte array of at least three items, sent in order.
                    packet.Data2 = ((byte[])this.propertyValue)[0];
                    packet.Data3 = ((byte[])this.propertyValue)[1];
                    packet.Data4 = ((byte[])this.propertyValue)[2];
                    break;
                // An unknown id sends only Data1.
                default:
                    break;
            }
        }
        #endregion // Methods
    }
}
