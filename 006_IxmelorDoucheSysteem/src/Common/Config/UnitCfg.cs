/*
 * Holds the settings of one unit: its type, group, name, LAN address, serial number, timing
 * values, temperature limits, relay function and PID bytes. Each TimeSpan setter caps its value at
 * a fixed maximum. The TimeSpan properties are excluded from XML, and a matching integer seconds
 * property reads and writes them instead, so values loaded from XML also pass through the caps.
 * Two configurations with the same nonzero LAN address count as equal. Sorting orders units by
 * group, then unit type, then name, where a trailing number in the name is compared by its value.
 */
using System;
using System.Diagnostics;
using System.Text.RegularExpressions;
using System.Xml.Serialization;

namespace Ixmelor.DoucheSysteem.Common.Config
{
    [DebuggerDisplay("Unit: {Name}")]
    public class UnitCfg : IComparable
    {
        /// <summary>
        /// Several names share a value: Group and GroupNamePart1 are both 1, and Name and NamePart1
        /// are both 4. Either name in such a pair gives the same member, and converting 1 or 4 back
        /// to text returns only one of the two names.
        /// </summary>
        public enum eProperties
        {
            UnitType = 0,
            
            Group = 1,
            GroupNamePart1 = 1,
            GroupNamePart2 = 2,
            GroupNamePart3 = 3,
            
            Name = 4,
            NamePart1 = 4,
            NamePart2 = 5,
            NamePart3 = 6,
            NamePart4 = 7,

            SerialNumber = 8,

            MaxIdleTimeNoUse = 9,
            SplashTime = 16,
            BlockadeTime = 17,
            MaxSplashTimeTotal = 19,
            SplashTimeAfterMaxIdleTimeNoUse = 20,
            PreSplashingTime = 21,
            TimeFactorAverageTemperature = 22,
            AutoSplashCalendar = 24,
            IntervalAvailable = 25,
            SetPointTemperature = 32,
            TemperatureProtection = 33,
            EnableInput = 64,
            RelaisFunction = 66,
            PID = 67,
            TemperatureProtectionHighestLimit = 270,
            TemperatureProtectionLowestLimit = 271,
            MaxSplashTimes = 18,
            NoThermalDisinfection = 272,
            IsDeleted = 273,
            AutoSpashMax = 274,
            SplashCounterAutoMax = 275,
            Weg = 276,
        };

        public enum eUnitTypes
        {
            NotSet = 0,
            Toilet=1,
            Handbasin = 2,
            Sluice = 3,
            Shower = 4,
            Urinoir = 5,
            BCU = 6, 
            TCU = 7,
            FCU = 8,
            Display = 9,
            Sensor = 10
        }

        private string strName;
        private byte lanAddress;
        private string group;
        private eUnitTypes unitType;
        private TimeSpan tsMaxIdleTimeNoUse;
        private TimeSpan tsSplashTime;
        private TimeSpan tsBlockadeTime;
        private TimeSpan tsMaxSplashTimeTotal;
        private TimeSpan tsSplashTimeAfterMaxIdleTimeNoUse;
        private TimeSpan tsPreSplashingTime;
        private TimeSpan tsTimeFactorAverageTemperature;
        private byte bSetPointTemperature;
        private byte bTemperatureProtectionLowestLimit;
        private byte bTemperatureProtectionHighestLimit;
        private byte bMaxSplashTimes;
        private bool bNoThermalDisinfection;
        private bool bIsDeleted;
        private byte bRelaisFunction;
        private byte[] bPID;
        /// <summary>
        /// The getter replaces a null array, or one whose length is not 3, with a new zeroed 3-byte
        /// array, so readers always get exactly three elements. The setter stores any array, and
        /// the next get may replace it. The getter returns the stored array itself, so writing to
        /// its elements changes this configuration.
        /// </summary>
        public byte[] PID
        {
            get
            {
                if (bPID == null || bPID.Length != 3)
                {
                    bPID = new byte[3];
                }
                return bPID;
            }
            set { bPID = value; }
        }
        public int ConsumptionPulsesPerLitre { get; set; }
        public bool IsDeleted
        {
            get { return bIsDeleted; }
            set { bIsDeleted = value; }
        }
        public bool NoThermalDisinfection
        {
            get { return bNoThermalDisinfection; }
            set { bNoThermalDisinfection = value; }
        }
        public byte MaxSplashTimes
        {
            get { return bMaxSplashTimes; }
            set { bMaxSplashTimes = value; }
        }
        public byte TemperatureProtectionHighestLimit
        {
            get { return bTemperatureProtectionHighestLimit; }
            set { 
                // The cap at 50 uses UnitType as it is at the moment of the set. If UnitType is
                // set to Shower only later, a stored 60 is not reduced. Example: for a Shower,
                // setting 60 stores 50.
                if (UnitType == eUnitTypes.Shower && value > 50)
                {
                    value = 50;
                }    
                bTemperatureProtectionHighestLimit = value;
            }
        }
        public byte TemperatureProtectionLowestLimit
        {
            get { return bTemperatureProtectionLowestLimit; }
            set { bTemperatureProtectionLowestLimit = value; }
        }
        public byte SetPointTemperature
        {
            get { return bSetPointTemperature; }
            set {
                bSetPointTemperature = value;
            }
        }

        /// <summary>
        /// XmlSerializer skips this TimeSpan. The value goes to XML through
        /// TimeFactorAverageTemperatureInSeconds, whose setter calls this one, so the 250-hour cap
        /// also applies when loading. The other TimeSpan properties below follow the same pattern.
        /// </summary>
        [XmlIgnore]
        public TimeSpan TimeFactorAverageTemperature
        {
            get { return tsTimeFactorAverageTemperature; }
            set
            {
                if (value > new TimeSpan(250, 0, 0))
                    tsTimeFactorAverageTemperature = new TimeSpan(250, 0, 0);
                else
                    tsTimeFactorAverageTemperature = value;
            }
        }
        /// <summary>
        /// The cast drops fractions of a second, for example 90.7 s reads back as 90.
        /// </summary>
        public int TimeFactorAverageTemperatureInSeconds { get { return (int)TimeFactorAverageTemperature.TotalSeconds; } set { TimeFactorAverageTemperature = TimeSpan.FromSeconds(value); } }
        [XmlIgnore]
        public TimeSpan PreSplashingTime
        {
            get { return tsPreSplashingTime; }
            set
            {
                // The cap is 250 seconds here, not 250 hours as for the other long timings.
                if (value > new TimeSpan(0, 0, 250))
                    this.tsPreSplashingTime = new TimeSpan(0, 0, 250);
                else
                    this.tsPreSplashingTime = value;
            } 
        }

        /// <summary>
        /// A Sluice always returns true. Any other type gives the same result as
        /// MustSplashAfterMaxIdleTimeNoUseIsExpired.
        /// </summary>
        public bool SaveSplashReportsInDb
        {
            get
            {
                if (UnitType == eUnitTypes.Sluice)
                {
                    return true;
                }
                else
                {
                    if (tsMaxIdleTimeNoUse.TotalSeconds > 0 || AutoSplashCalendar.IsValid)
                        return tsSplashTimeAfterMaxIdleTimeNoUse.TotalSeconds > 0;
                    else
                        return false;
                }
            }
        }

        public bool MustSplashAfterMaxIdleTimeNoUseIsExpired
        {
            get
            {
                // True only if an idle trigger exists, either an idle time above zero or a valid
                // calendar, and a splash duration above zero is set. The calendar is checked only
                // when the idle time is zero. Example: idle 3600 s with splash-after 0 returns
                // false.
                if (tsMaxIdleTimeNoUse.TotalSeconds > 0 || AutoSplashCalendar.IsValid)
                    return tsSplashTimeAfterMaxIdleTimeNoUse.TotalSeconds > 0;
                else
                    return false;
            }
        }

        /// <summary>
        /// Reads the field directly rather than the property, which gives the same value.
        /// </summary>
        public int PreSplashingTimeInSeconds { get { return (int)tsPreSplashingTime.TotalSeconds; } set { PreSplashingTime = TimeSpan.FromSeconds(value); } }
        [XmlIgnore]
        public TimeSpan SplashTimeAfterMaxIdleTimeNoUse
        {
            get { return tsSplashTimeAfterMaxIdleTimeNoUse; }
            set
            {
                // Capped at one hour.
                if (value > new TimeSpan(1, 0, 0))
                    tsSplashTimeAfterMaxIdleTimeNoUse = new TimeSpan(1, 0, 0);
                else
                    tsSplashTimeAfterMaxIdleTimeNoUse = value;
            }
        }

        public int SplashTimeAfterMaxIdleTimeNoUseInSeconds { get { return (int)SplashTimeAfterMaxIdleTimeNoUse.TotalSeconds; } set { SplashTimeAfterMaxIdleTimeNoUse = TimeSpan.FromSeconds(value); } }
        [XmlIgnore]
        public TimeSpan MaxSplashTimeTotal
        {
            get { return tsMaxSplashTimeTotal; }
            set
            {
                // Capped at 250 hours.
                if (value > new TimeSpan(250, 0, 0))
                    this.tsMaxSplashTimeTotal = new TimeSpan(250, 0, 0);
                else
                    this.tsMaxSplashTimeTotal = value;
            }
        }
        public int MaxSplashTimeTotalInSeconds { get { return (int)MaxSplashTimeTotal.TotalSeconds; } set { MaxSplashTimeTotal = TimeSpan.FromSeconds(value); } }
        [XmlIgnore]
        public TimeSpan BlockadeTime
        {
            get { return tsBlockadeTime; }
            set
            {
                // Capped at 250 hours.
                if (value > new TimeSpan(250, 0, 0))
                    this.tsBlockadeTime = new TimeSpan(250, 0, 0);
                else
                    this.tsBlockadeTime = value;
            }
        }
        public int BlockadeTimeInSeconds { get { return (int)BlockadeTime.TotalSeconds; } set { BlockadeTime = TimeSpan.FromSeconds(value); } }
        
        [XmlIgnore]
        public TimeSpan SplashTime
        {
            get { return tsSplashTime; }
            set
            {
                // Capped at one hour.
                if (value > new TimeSpan(1, 0, 0))
                    tsSplashTime = new TimeSpan(1, 0, 0);
                else
                    tsSplashTime = value;
            }
        }
        public int SplashTimeInSeconds { get { return (int)SplashTime.TotalSeconds; } set { SplashTime = TimeSpan.FromSeconds(value); } }
        [XmlIgnore]
        public TimeSpan MaxIdleTimeNoUse
        {
            get { return tsMaxIdleTimeNoUse; }
            set
            {
                // Capped at 168 hours, which is seven days.
                if (value > new TimeSpan(168, 0, 0))
                    this.tsMaxIdleTimeNoUse = new TimeSpan(168, 0, 0);
                else
                    this.tsMaxIdleTimeNoUse = value;
            }
        }
        public int MaxIdleTimeNoUseInSeconds { get { return (int)MaxIdleTimeNoUse.TotalSeconds; } set { MaxIdleTimeNoUse = TimeSpan.FromSeconds(value); } }
        public eUnitTypes UnitType
        {
            get { return unitType; }
            set { unitType = value; }
        }
        public string Group
        {
            get { return group; }
            set { group = value; }
        }
        public byte RelaisFunction
        {
            get { return bRelaisFunction; }
            set
            {
                // Only 0 to 4 are accepted. A larger value throws, and the previous value is kept.
                if (value > 4)
                    throw new ArgumentOutOfRangeException("Relaisfunction value too large.");
                bRelaisFunction = (byte)value;
            }
        }
        public byte LanAddress
        {
            get { return lanAddress; }
            set {lanAddress = value;}
        }
        /// <summary>
        /// Four bytes, zero by default. The setter accepts an array of any length.
        /// </summary>
        private byte[] serialNumber = new byte[4] { 0, 0, 0, 0 };
        public byte[] SerialNumber
        {
            get { return serialNumber; }
            set { serialNumber = value; }
        }
        public string Name
        {
            get { return strName; }
            set
            {
                // Convert string
                string validatedString = value;
                // Check for null, else no trim is possible
                if (validatedString == null)
                {
                    validatedString = "";
                }
                // A null value becomes empty before trimming. The result holds at most 16
                // characters.
                validatedString = validatedString.Trim();
                if (validatedString.Length > 16)
                {
                    validatedString = validatedString.Substring(0, 16);
                }

                // We check characters to save name on bcu, we do this with casting, but we want to check for non extended ascii:
                string checkedString = "";
                // This trims a second time because truncating to 16 can leave trailing spaces, so
                // the stored name can be shorter than 16 characters.
                foreach (char c in validatedString.Trim().ToCharArray())
                {
                    // The cast keeps only the low 8 bits of each character. Characters above 255
                    // turn into other characters: U+20AC becomes U+00AC, and U+0100 becomes
                    // U+0000.
                    checkedString += (char)(byte)c;
                }
                validatedString = checkedString;

                if (strName != validatedString)
                {
                    strName = validatedString;
                }
            }
        }
        public AutoSplashCalendar AutoSplashCalendar { get; set; }
        public TimeInterval IntervalAvailable { get; set; }
        /// <summary>
        /// The zeroing repeats what the field initializer already did. Only the unit type is set;
        /// every other value keeps its default.
        /// </summary>
        public UnitCfg(eUnitTypes unitType)
        {
            SerialNumber[0] = SerialNumber[1] = SerialNumber[2] = SerialNumber[3] = 0;
            this.unitType = unitType;
        }
        /// <summary>
        /// A parameterless constructor lets XmlSerializer create instances.
        /// </summary>
        public UnitCfg()
        {
            SerialNumber[0] = SerialNumber[1] = SerialNumber[2] = SerialNumber[3] = 0;
        }

        public override bool Equals(object obj)
        {
            UnitCfg u = obj as UnitCfg;
            // A match on a nonzero LAN address alone makes two configurations equal, whatever
            // their other fields. LAN address 0 falls back to reference equality.
            if (u != null && u.LanAddress == LanAddress && LanAddress > 0)
                return true;
            return base.Equals(obj); // Normal Reference-Check
        }

        public int CompareTo(object obj)
        {
            // Order by group and name
            UnitCfg uu = obj as UnitCfg;
            // Other is no UnitCfg
            if (uu == null)
                return 0;
            // A null Group sorts before any other group.
            if (uu.Group != Group)
                return string.Compare(Group, uu.Group);
            // Units in the same group are ordered by type before name.
            if (uu.UnitType != UnitType)
                return General.Compare(UnitType, uu.UnitType);
            // When either name is null, the comparison skips to the last line, where null sorts
            // first.
            if (Name != null && uu.Name != null)
            {
                // The matches over this Name are stored in mcmOther, and those over the other Name
                // in mcmMine. The names do not follow that order.
                MatchCollection mcmOther = Regex.Matches(Name, @"\d+");
                MatchCollection mcmMine = Regex.Matches(uu.Name, @"\d+");
                // This branch applies only when both names contain digits. Otherwise the whole
                // names are compared as text.
                if (mcmOther.Count > 0 && mcmMine.Count > 0)
                {
                    // The prefix is the name up to the last occurrence of its last digit run, so
                    // any text after that number is ignored. "Unit 3a" and "Unit 3b" compare
                    // equal.
                    string fromUnitOwnPart = Name.Remove(Name.LastIndexOf(mcmOther[mcmOther.Count - 1].Value));
                    string fromSelfOwnPart = uu.Name.Remove(uu.Name.LastIndexOf(mcmMine[mcmMine.Count - 1].Value));
                    if (fromUnitOwnPart != fromSelfOwnPart)
                        return fromUnitOwnPart.CompareTo(fromSelfOwnPart);
                    // Comparing the numbers as values puts "Shower 9" before "Shower 10", which
                    // plain text comparison would reverse. A digit run too large for int throws
                    // OverflowException.
                    int fromUnitOwnInt = int.Parse(mcmOther[mcmOther.Count - 1].Value);
                    int fromSelfOwnInt = int.Parse(mcmMine[mcmMine.Count - 1].Value);
                    return fromUnitOwnInt.CompareTo(fromSelfOwnInt);
                }
                else
                    return Name.CompareTo(uu.Name);
            }
            // Reached when at least one name is null; string.Compare sorts null before any string.
            return string.Compare(Name, uu.Name);
        }
	}
}
