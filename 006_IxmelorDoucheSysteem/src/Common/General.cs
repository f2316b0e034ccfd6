/*
 * Static helpers that pull the Uid and Pwd values out of connection strings, build display lists
 * that pair labels with enum values, and map localized unit-type names back to enums. They also
 * group log message types by category, filter text down to a small set of characters, rank unit
 * types for sorting, and read small bit fields from byte data. Most labels come from LH lookups
 * made at call time, so each list and each name match reflects the phrases LH returns at that
 * moment. The only type is Item<T>, an immutable label and value pair that every list builder
 * returns. The class keeps no fields, and each method builds and returns a new object.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Ixmelor.DoucheSysteem.Common.Config;
using Ixmelor.Linux;
using System.Collections;
using System.Text.RegularExpressions;
using System.Threading;

namespace Ixmelor.DoucheSysteem.Common
{
    /// <summary>
    /// Holds only static members and keeps no state, so the methods can be called in any order.
    /// </summary>
    public class General
    {
        /// <summary>
        /// Returns the text captured after "Pwd=" in the connection string, or an empty string.
        /// </summary>
        public static string RetrievePassword(string connectionString)
        {
            // Any exception thrown while building or matching the pattern, including
            // ArgumentNullException for a null connection string, ends in the catch block and
            // yields "".
            try
            {
                string pattern = @"(Pwd=){1}([\w-@]+)[;]?";

                // Group 2 holds the value after the key. Regex.Match returns the first occurrence
                // only. When nothing matches, the groups of the failed Match hold empty strings,
                // so the caller gets "" rather than null.
                return Regex.Match(connectionString, pattern).Groups[2].Value;
            }
            catch (Exception)
            {
                // An empty result means either no Pwd key or a failure while matching; callers
                // cannot tell these apart.
                return "";
            }
        }

        /// <summary>
        /// Returns the value of the first "Uid=" key. For example, "Server=db;Uid=app-user;Pwd=x"
        /// gives "app-user".
        /// </summary>
        public static string RetrieveUsername(string connectionString)
        {
            try
            {
                // The key match is case-sensitive, so "uid=" is not found. The value stops at the
                // first character that is neither a word character nor a hyphen, so "Uid=a.b"
                // gives "a".
                string pattern = @"(Uid=){1}([\w-]+)[;]?";

                return Regex.Match(connectionString, pattern).Groups[2].Value;
            }
            catch (Exception)
            {
                // A null connection string throws inside the try block and ends here as "".
                return "";
            }
        }

        /// <summary>
        /// Builds a new list on every call, in a fixed order that GetUnitTypeFromName must be able
        /// to reverse. NotSet is not offered as a choice.
        /// </summary>
        public static List<Item<UnitCfg.eUnitTypes>> GetUnitTypesList()
        {
            List<Item<UnitCfg.eUnitTypes>> retVal = new List<Item<UnitCfg.eUnitTypes>>();

            // Each label is looked up through LH at call time. A list built before the language
            // changes keeps the old labels.
            retVal.Add(new Item<UnitCfg.eUnitTypes>(LH.Get(ePhs.Shower), UnitCfg.eUnitTypes.Shower));
            retVal.Add(new Item<UnitCfg.eUnitTypes>(LH.Get(ePhs.BCU), UnitCfg.eUnitTypes.BCU));
            retVal.Add(new Item<UnitCfg.eUnitTypes>(LH.Get(ePhs.Handbasin), UnitCfg.eUnitTypes.Handbasin));
            retVal.Add(new Item<UnitCfg.eUnitTypes>(LH.Get(ePhs.Sluice), UnitCfg.eUnitTypes.Sluice));
            retVal.Add(new Item<UnitCfg.eUnitTypes>(LH.Get(ePhs.Toilet), UnitCfg.eUnitTypes.Toilet));
            // The Urinal phrase is paired with the Urinoir enum value. GetUnitTypeFromName uses
            // the same pairing.
            retVal.Add(new Item<UnitCfg.eUnitTypes>(LH.Get(ePhs.Urinal), UnitCfg.eUnitTypes.Urinoir));
            retVal.Add(new Item<UnitCfg.eUnitTypes>(LH.Get(ePhs.TCU), UnitCfg.eUnitTypes.TCU));
            retVal.Add(new Item<UnitCfg.eUnitTypes>(LH.Get(ePhs.FCU), UnitCfg.eUnitTypes.FCU));

            return retVal;
        }

        /// <summary>
        /// Lists the six log categories in a fixed order, starting with System. Labels come from
        /// LH.GetPhrases keyed by the category value itself rather than by an ePhs phrase.
        /// </summary>
        public static List<Item<eLogMessageTypesCategories>> GetLogMessageTypesCategories()
        {
            List<Item<eLogMessageTypesCategories>> retVal = new List<Item<eLogMessageTypesCategories>>();

            // GetMessageTypesByCategory gives the message types behind each of these values.
            retVal.Add(new Item<eLogMessageTypesCategories>(LH.GetPhrases(eLogMessageTypesCategories.System), eLogMessageTypesCategories.System));
            retVal.Add(new Item<eLogMessageTypesCategories>(LH.GetPhrases(eLogMessageTypesCategories.General), eLogMessageTypesCategories.General));
            retVal.Add(new Item<eLogMessageTypesCategories>(LH.GetPhrases(eLogMessageTypesCategories.Configuration), eLogMessageTypesCategories.Configuration));
            retVal.Add(new Item<eLogMessageTypesCategories>(LH.GetPhrases(eLogMessageTypesCategories.Disinfection), eLogMessageTypesCategories.Disinfection));
            retVal.Add(new Item<eLogMessageTypesCategories>(LH.GetPhrases(eLogMessageTypesCategories.Unit), eLogMessageTypesCategories.Unit));
            retVal.Add(new Item<eLogMessageTypesCategories>(LH.GetPhrases(eLogMessageTypesCategories.Security), eLogMessageTypesCategories.Security));

            return retVal;
        }

        /// <summary>
        /// Reverses GetUnitTypesList by comparing the given text with the current LH label of each
        /// type. The comparison is ordinal and case-sensitive. If two labels were equal, the first
        /// check in this sequence would win.
        /// </summary>
        public static UnitCfg.eUnitTypes GetUnitTypeFromName(string unitTypeName)
        {
            // ToString is called on each LH result, so the match depends on LH returning the same
            // text that was shown when the list was built.
            if (LH.Get(ePhs.Shower).ToString() == unitTypeName)
            {
                return UnitCfg.eUnitTypes.Shower;
            }
            if (LH.Get(ePhs.BCU).ToString() == unitTypeName)
            {
                return UnitCfg.eUnitTypes.BCU;
            }
            if (LH.Get(ePhs.TCU).ToString() == unitTypeName)
            {
                return UnitCfg.eUnitTypes.TCU;
            }
            if (LH.Get(ePhs.Handbasin).ToString() == unitTypeName)
            {
                return UnitCfg.eUnitTypes.Handbasin;
            }
            if (LH.Get(ePhs.Sluice).ToString() == unitTypeName)
            {
                return UnitCfg.eUnitTypes.Sluice;
            }
            if (LH.Get(ePhs.Urinal).ToString() == unitTypeName)
            {
                return UnitCfg.eUnitTypes.Urinoir;
            }
            if (LH.Get(ePhs.Toilet).ToString() == unitTypeName)
            {
                return UnitCfg.eUnitTypes.Toilet;
            }
            if (LH.Get(ePhs.FCU).ToString() == unitTypeName)
            {
                return UnitCfg.eUnitTypes.FCU;
            }

            // Any unmatched name, including null or a label from another language, falls back to
            // Shower. An unknown name therefore looks the same as a real Shower.
            return UnitCfg.eUnitTypes.Shower;
        }

        /// <summary>
        /// Returns a new list of the message types that make up a category, for use when filtering
        /// log entries.
        /// </summary>
        public static List<eLogMessageTypes> GetMessageTypesByCategory(eLogMessageTypesCategories category)
        {
            switch (category)
            {
                case eLogMessageTypesCategories.General:
                    return new List<eLogMessageTypes>(
                        new eLogMessageTypes[]{ eLogMessageTypes.General });
                case eLogMessageTypesCategories.System:
                    return new List<eLogMessageTypes>(
                        new eLogMessageTypes[] { eLogMessageTypes.CcuUnexpectedlyShuttedDown,
                                                 eLogMessageTypes.NoActualUnitStatesFound,
                                                 eLogMessageTypes.Update,
                                                 eLogMessageTypes.CCUActivated,
                                                 eLogMessageTypes.CannotConnectToSerialDevice,
                                                 eLogMessageTypes.CommunicationManagerStarted,
                                                 eLogMessageTypes.CommunicationManagerStopped,
                                                 eLogMessageTypes.CpuStarted,
                                                 eLogMessageTypes.CpuStopped,
                                                 eLogMessageTypes.DatabaseShrinked,
                                                 eLogMessageTypes.InvalidMessageSizeException,
                                                 eLogMessageTypes.SerialDeviceConnected,
                                                 eLogMessageTypes.SerialDeviceDisconnected,
                                                 eLogMessageTypes.StorageManagerStarted,
                                                 eLogMessageTypes.Reboot,
                                                 eLogMessageTypes.TimeReseted,
                                                 eLogMessageTypes.Shutdown,
                                                 eLogMessageTypes.ResetLanAddresses,
                                                 eLogMessageTypes.ResetAndClearToDefaults });
                // Several valve and unit failure types appear both here and under the Unit
                // category, so one message type can belong to more than one category.
                case eLogMessageTypesCategories.Disinfection:
                    return new List<eLogMessageTypes>(
                        new eLogMessageTypes[] { eLogMessageTypes.CannotCloseThreeWayValve,
                                                 eLogMessageTypes.CannotOpenThreeWayValve,
                                                 eLogMessageTypes.CannotSetThreeStateValveException,
                                                 eLogMessageTypes.CannotSetUnitValveException,
                                                 eLogMessageTypes.CannotStartUnitException,
                                                 eLogMessageTypes.CannotStopUnitException,
                                                 eLogMessageTypes.MaxDurationDisinfectionOfOneShowerExpired,
                                                 eLogMessageTypes.NoBcuFoundException,
                                                 eLogMessageTypes.NoCommunicationWithUnit,
                                                 eLogMessageTypes.PersonDetectedDuringDisinfection,
                                                 eLogMessageTypes.ProblemsHeatingUp });
                case eLogMessageTypesCategories.Configuration:
                    return new List<eLogMessageTypes>(
                        new eLogMessageTypes[] { eLogMessageTypes.NewConfigurationSet,
                                                 eLogMessageTypes.NewConfigurationSetFails,
                                                 eLogMessageTypes.SetConfigPropertyFailsException });
                // This list repeats the unit failure types from the Disinfection list.
                case eLogMessageTypesCategories.Unit:
                    return new List<eLogMessageTypes>(
                        new eLogMessageTypes[] { eLogMessageTypes.UnitDeleted,
                                                 eLogMessageTypes.UnitReplaced,
                                                 eLogMessageTypes.UnitTemperatureOffsetChanged,


                                                 eLogMessageTypes.CannotCloseThreeWayValve,
                                                 eLogMessageTypes.CannotOpenThreeWayValve,
                                                 eLogMessageTypes.CannotSetThreeStateValveException,
                                                 eLogMessageTypes.CannotSetUnitValveException,
                                                 eLogMessageTypes.CannotStartUnitException,
                                                 eLogMessageTypes.CannotStopUnitException,
                                                 eLogMessageTypes.NoCommunicationWithUnit,

                                                 eLogMessageTypes.UnitReplaced,
                                                 eLogMessageTypes.UnitDeleted,
                                                 eLogMessageTypes.UnitTemperatureOffsetChanged });
                case eLogMessageTypesCategories.Security:
                    return new List<eLogMessageTypes>(
                        new eLogMessageTypes[] { eLogMessageTypes.UserLoggedIn,
                                                 eLogMessageTypes.UserLoginFailed });
                
                // Any category without a case, including values added to the enum later, gives an
                // empty list rather than an exception.
                default:
                    return new List<eLogMessageTypes>();
            }
        }

        /// <summary>
        /// Offers the three sort orders with localized labels, in the order name, serial number,
        /// group.
        /// </summary>
        public static List<Item<eSortOrders>> GetSortOrderList()
        {
            List<Item<eSortOrders>> retVal = new List<Item<eSortOrders>>();

            retVal.Add(new Item<eSortOrders>(LH.Get(ePhs.UnitName), eSortOrders.Name));
            retVal.Add(new Item<eSortOrders>(LH.Get(ePhs.SerialNumber), eSortOrders.Serial));
            retVal.Add(new Item<eSortOrders>(LH.Get(ePhs.GroupName), eSortOrders.Group));        

            return retVal;
        }

        /// <summary>
        /// Whitelist filter: keeps ASCII letters, digits, space, hyphen and underscore, and
        /// silently drops every other character. For example, "&lt;b&gt;Hé 1_x&lt;/b&gt;" becomes
        /// "bH 1_xb". A null input throws NullReferenceException when Length is read.
        /// </summary>
        public static string ConvertToSafeHtml(string evalstr)
        {
            // The input length is an upper bound on the output length, so the builder never needs
            // to grow.
            System.Text.StringBuilder cleanstr =
                new System.Text.StringBuilder(evalstr.Length);

            foreach (char c in evalstr)
            {
                // Convert.ToInt16 throws OverflowException for a character above 0x7FFF, so such
                // input makes the method throw rather than drop the character.
                int i = Convert.ToInt16(c);

                // A - Z (check these numbers with "man ascii")
                if ((i >= 65) && (i <= 90))
                {

                    cleanstr.Append(c);

                }
                   // Space, '-', '_', a - z, 0 - 9
                else if ((i == 32) || (i == 45) || (i == 95) || ((i >= 97) && (i <= 122)) || ((i >= 48) && (i <= 57)))
                {

                    cleanstr.Append(c);
                }

            }

            // Space is the only whitespace that survives the filter. Trim removes it at both ends,
            // so " a b " becomes "a b" and interior spaces stay.
            return cleanstr.ToString().Trim();
        }

        /// <summary>
        /// Blocks the calling thread for the given time.
        /// </summary>
        public static void Sleep(int milliseconds)
        {
            // Thread.Sleep throws ArgumentOutOfRangeException for negative values other than -1.
            // -1 (Timeout.Infinite) blocks forever.
            Thread.Sleep(milliseconds);  
        }

        /// <summary>
        /// Builds one flat list of properties grouped by unit kind. SplashTime, BlockadeTime and
        /// MaxIdleTimeNoUse each appear under three headings, so the list holds repeated entries.
        /// The name, group, unit type and serial number entries use fixed labels that LH does not
        /// translate.
        /// </summary>
        public static List<Item<UnitCfg.eProperties>> GetPropertyList()
        {
            List<Item<UnitCfg.eProperties>> retVal = new List<Item<UnitCfg.eProperties>>();

            // Shower
            retVal.Add(new Item<UnitCfg.eProperties>(LH.Get(ePhs.SplashTime), UnitCfg.eProperties.SplashTime));
            retVal.Add(new Item<UnitCfg.eProperties>(LH.Get(ePhs.BlockadeTime), UnitCfg.eProperties.BlockadeTime));
            retVal.Add(new Item<UnitCfg.eProperties>(LH.Get(ePhs.MaxIdleTimeNoUse), UnitCfg.eProperties.MaxIdleTimeNoUse));
            retVal.Add(new Item<UnitCfg.eProperties>(LH.Get(ePhs.SplashTimeAfterMaxIdleTimeNoUse), UnitCfg.eProperties.SplashTimeAfterMaxIdleTimeNoUse));
            // The TemperatureProtection label is paired with the TemperatureProtectionLowestLimit
            // value.
            retVal.Add(new Item<UnitCfg.eProperties>(LH.Get(ePhs.TemperatureProtection), UnitCfg.eProperties.TemperatureProtectionLowestLimit));
            retVal.Add(new Item<UnitCfg.eProperties>(LH.Get(ePhs.SetPointTemperature), UnitCfg.eProperties.SetPointTemperature));
            retVal.Add(new Item<UnitCfg.eProperties>(LH.Get(ePhs.MaxSplashTimeTotal), UnitCfg.eProperties.MaxSplashTimeTotal));
            retVal.Add(new Item<UnitCfg.eProperties>(LH.Get(ePhs.TimeFactorAverageTemperature), UnitCfg.eProperties.TimeFactorAverageTemperature));
            // Handbasin
            retVal.Add(new Item<UnitCfg.eProperties>(LH.Get(ePhs.SplashTime), UnitCfg.eProperties.SplashTime));
            retVal.Add(new Item<UnitCfg.eProperties>(LH.Get(ePhs.BlockadeTime), UnitCfg.eProperties.BlockadeTime));
            retVal.Add(new Item<UnitCfg.eProperties>(LH.Get(ePhs.MaxIdleTimeNoUse), UnitCfg.eProperties.MaxIdleTimeNoUse));
            // Sluice
            retVal.Add(new Item<UnitCfg.eProperties>(LH.Get(ePhs.SplashTime), UnitCfg.eProperties.SplashTime));
            retVal.Add(new Item<UnitCfg.eProperties>(LH.Get(ePhs.BlockadeTime), UnitCfg.eProperties.BlockadeTime));
            retVal.Add(new Item<UnitCfg.eProperties>(LH.Get(ePhs.MaxIdleTimeNoUse), UnitCfg.eProperties.MaxIdleTimeNoUse));
            // Toilet
            retVal.Add(new Item<UnitCfg.eProperties>(LH.Get(ePhs.PreSplashingTime), UnitCfg.eProperties.PreSplashingTime));

            // Unit names
            retVal.Add(new Item<UnitCfg.eProperties>("Name1", UnitCfg.eProperties.Name));
            // The Name1 to Name4 and GroupName1 to GroupName3 labels map to the parts of a unit
            // name and a group name.
            retVal.Add(new Item<UnitCfg.eProperties>("Name2", UnitCfg.eProperties.NamePart2));
            retVal.Add(new Item<UnitCfg.eProperties>("Name3", UnitCfg.eProperties.NamePart3));
            retVal.Add(new Item<UnitCfg.eProperties>("Name4", UnitCfg.eProperties.NamePart4));

            // Groupnames
            retVal.Add(new Item<UnitCfg.eProperties>("GroupName1", UnitCfg.eProperties.Group));
            retVal.Add(new Item<UnitCfg.eProperties>("GroupName2", UnitCfg.eProperties.GroupNamePart2));
            retVal.Add(new Item<UnitCfg.eProperties>("GroupName3", UnitCfg.eProperties.GroupNamePart3));
            // Unit properties
            retVal.Add(new Item<UnitCfg.eProperties>("Unittype", UnitCfg.eProperties.UnitType));
            retVal.Add(new Item<UnitCfg.eProperties>("Serialnumber", UnitCfg.eProperties.SerialNumber));

            return retVal;
        }

        /// <summary>
        /// Passes false for onlyServiceApplicationProperties, so Shower and Handbasin also list
        /// NoThermalDisinfection.
        /// </summary>
        public static List<Item<UnitCfg.eProperties>> GetPropertyTypesList(UnitCfg.eUnitTypes unittype, eUserLevels userLevel)
        {
            return GetPropertyTypesList(unittype, false, userLevel);
        }

        /// <summary>
        /// returns the (unit)properties
        /// </summary>
        /// <param name="unittype"></param>
        /// <param name="onlyServiceApplicationProperties"></param>
        /// <param name="userLevel"></param>
        /// <returns></returns>
        public static List<Item<UnitCfg.eProperties>> GetPropertyTypesList(UnitCfg.eUnitTypes unittype, bool onlyServiceApplicationProperties, eUserLevels userLevel)
        {
            // Returns the editable properties for one unit type. The user level decides whether
            // RelaisFunction is shown, and the flag can drop NoThermalDisinfection. For example, a
            // Shower for a MaintenanceEngineer with the flag false gives 11 entries; for another
            // level with the flag true it gives 9. BCU, FCU and NotSet give an empty list.
            List<Item<UnitCfg.eProperties>> retVal = new List<Item<UnitCfg.eProperties>>();

            // Any unit type without a case leaves retVal empty. The switch has no default branch.
            switch (unittype)
            {
                // Shower and Handbasin are the only types that add NoThermalDisinfection, and only
                // when onlyServiceApplicationProperties is false.
                case UnitCfg.eUnitTypes.Shower:
                    retVal.Add(new Item<UnitCfg.eProperties>(LH.Get(ePhs.SplashTime), UnitCfg.eProperties.SplashTime));
                    retVal.Add(new Item<UnitCfg.eProperties>(LH.Get(ePhs.BlockadeTime), UnitCfg.eProperties.BlockadeTime));
                    retVal.Add(new Item<UnitCfg.eProperties>(LH.Get(ePhs.MaxSplashTimes), UnitCfg.eProperties.MaxSplashTimes));
                    retVal.Add(new Item<UnitCfg.eProperties>(LH.Get(ePhs.MaxSplashTimeTotal), UnitCfg.eProperties.MaxSplashTimeTotal));
                    retVal.Add(new Item<UnitCfg.eProperties>(LH.Get(ePhs.MaxIdleTimeNoUse), UnitCfg.eProperties.MaxIdleTimeNoUse));
                    retVal.Add(new Item<UnitCfg.eProperties>(LH.Get(ePhs.AutoSplashCalendar), UnitCfg.eProperties.AutoSplashCalendar));
                    retVal.Add(new Item<UnitCfg.eProperties>(LH.Get(ePhs.SplashTimeAfterMaxIdleTimeNoUse), UnitCfg.eProperties.SplashTimeAfterMaxIdleTimeNoUse));
                    retVal.Add(new Item<UnitCfg.eProperties>(LH.Get(ePhs.TemperatureProtectionHighestLimit), UnitCfg.eProperties.TemperatureProtectionHighestLimit));
                    retVal.Add(new Item<UnitCfg.eProperties>(LH.Get(ePhs.IntervalAvailable), UnitCfg.eProperties.IntervalAvailable));
                    if (userLevel == eUserLevels.MaintenanceEngineer)
                    {
                        retVal.Add(new Item<UnitCfg.eProperties>(LH.Get(ePhs.RelaisFunction), UnitCfg.eProperties.RelaisFunction));
                    }
                    if (!onlyServiceApplicationProperties)
                    {
                        retVal.Add(new Item<UnitCfg.eProperties>(LH.Get(ePhs.NoThermalDisinfection), UnitCfg.eProperties.NoThermalDisinfection));
                    }
                    break;
                case UnitCfg.eUnitTypes.Handbasin:
                    retVal.Add(new Item<UnitCfg.eProperties>(LH.Get(ePhs.SplashTime), UnitCfg.eProperties.SplashTime));
                    retVal.Add(new Item<UnitCfg.eProperties>(LH.Get(ePhs.MaxIdleTimeNoUse), UnitCfg.eProperties.MaxIdleTimeNoUse));
                    retVal.Add(new Item<UnitCfg.eProperties>(LH.Get(ePhs.AutoSplashCalendar), UnitCfg.eProperties.AutoSplashCalendar));
                    retVal.Add(new Item<UnitCfg.eProperties>(LH.Get(ePhs.SplashTimeAfterMaxIdleTimeNoUse), UnitCfg.eProperties.SplashTimeAfterMaxIdleTimeNoUse));
                    retVal.Add(new Item<UnitCfg.eProperties>(LH.Get(ePhs.IntervalAvailable), UnitCfg.eProperties.IntervalAvailable));
                    if (userLevel == eUserLevels.MaintenanceEngineer)
                    {
                        retVal.Add(new Item<UnitCfg.eProperties>(LH.Get(ePhs.RelaisFunction), UnitCfg.eProperties.RelaisFunction));
                    }
                    if (!onlyServiceApplicationProperties)
                    {
                        retVal.Add(new Item<UnitCfg.eProperties>(LH.Get(ePhs.NoThermalDisinfection), UnitCfg.eProperties.NoThermalDisinfection));
                    }
                    break;
                // Sluice is the only type here with SetPointTemperature,
                // TimeFactorAverageTemperature and both temperature limits. It never adds
                // NoThermalDisinfection.
                case UnitCfg.eUnitTypes.Sluice:
                    retVal.Add(new Item<UnitCfg.eProperties>(LH.Get(ePhs.SplashTime), UnitCfg.eProperties.SplashTime));
                    retVal.Add(new Item<UnitCfg.eProperties>(LH.Get(ePhs.SetPointTemperature), UnitCfg.eProperties.SetPointTemperature));
                    retVal.Add(new Item<UnitCfg.eProperties>(LH.Get(ePhs.TimeFactorAverageTemperature), UnitCfg.eProperties.TimeFactorAverageTemperature));
                    retVal.Add(new Item<UnitCfg.eProperties>(LH.Get(ePhs.TemperatureProtectionLowestLimit), UnitCfg.eProperties.TemperatureProtectionLowestLimit));
                    retVal.Add(new Item<UnitCfg.eProperties>(LH.Get(ePhs.TemperatureProtectionHighestLimit), UnitCfg.eProperties.TemperatureProtectionHighestLimit));
                    retVal.Add(new Item<UnitCfg.eProperties>(LH.Get(ePhs.MaxIdleTimeNoUse), UnitCfg.eProperties.MaxIdleTimeNoUse));
                    retVal.Add(new Item<UnitCfg.eProperties>(LH.Get(ePhs.AutoSplashCalendar), UnitCfg.eProperties.AutoSplashCalendar));
                    retVal.Add(new Item<UnitCfg.eProperties>(LH.Get(ePhs.SplashTimeAfterMaxIdleTimeNoUse), UnitCfg.eProperties.SplashTimeAfterMaxIdleTimeNoUse));
                    retVal.Add(new Item<UnitCfg.eProperties>(LH.Get(ePhs.IntervalAvailable), UnitCfg.eProperties.IntervalAvailable));
                    if (userLevel == eUserLevels.MaintenanceEngineer)
                    {
                        retVal.Add(new Item<UnitCfg.eProperties>(LH.Get(ePhs.RelaisFunction), UnitCfg.eProperties.RelaisFunction));
                    }
                    break;
                // Toilet has the same settings as Handbasin plus BlockadeTime, but no
                // NoThermalDisinfection.
                case UnitCfg.eUnitTypes.Toilet:
                    retVal.Add(new Item<UnitCfg.eProperties>(LH.Get(ePhs.SplashTime), UnitCfg.eProperties.SplashTime));
                    retVal.Add(new Item<UnitCfg.eProperties>(LH.Get(ePhs.BlockadeTime), UnitCfg.eProperties.BlockadeTime));
                    retVal.Add(new Item<UnitCfg.eProperties>(LH.Get(ePhs.MaxIdleTimeNoUse), UnitCfg.eProperties.MaxIdleTimeNoUse));
                    retVal.Add(new Item<UnitCfg.eProperties>(LH.Get(ePhs.AutoSplashCalendar), UnitCfg.eProperties.AutoSplashCalendar));
                    retVal.Add(new Item<UnitCfg.eProperties>(LH.Get(ePhs.SplashTimeAfterMaxIdleTimeNoUse), UnitCfg.eProperties.SplashTimeAfterMaxIdleTimeNoUse));
                    retVal.Add(new Item<UnitCfg.eProperties>(LH.Get(ePhs.IntervalAvailable), UnitCfg.eProperties.IntervalAvailable));
                    if (userLevel == eUserLevels.MaintenanceEngineer)
                    {
                        retVal.Add(new Item<UnitCfg.eProperties>(LH.Get(ePhs.RelaisFunction), UnitCfg.eProperties.RelaisFunction));
                    }
                    break;
                // Urinoir is the only type with PreSplashingTime. It adds RelaisFunction whatever
                // the user level.
                case UnitCfg.eUnitTypes.Urinoir:
                    retVal.Add(new Item<UnitCfg.eProperties>(LH.Get(ePhs.PreSplashingTime), UnitCfg.eProperties.PreSplashingTime));
                    retVal.Add(new Item<UnitCfg.eProperties>(LH.Get(ePhs.SplashTime), UnitCfg.eProperties.SplashTime));
                    retVal.Add(new Item<UnitCfg.eProperties>(LH.Get(ePhs.MaxIdleTimeNoUse), UnitCfg.eProperties.MaxIdleTimeNoUse));
                    retVal.Add(new Item<UnitCfg.eProperties>(LH.Get(ePhs.AutoSplashCalendar), UnitCfg.eProperties.AutoSplashCalendar));
                    retVal.Add(new Item<UnitCfg.eProperties>(LH.Get(ePhs.SplashTimeAfterMaxIdleTimeNoUse), UnitCfg.eProperties.SplashTimeAfterMaxIdleTimeNoUse));
                    retVal.Add(new Item<UnitCfg.eProperties>(LH.Get(ePhs.IntervalAvailable), UnitCfg.eProperties.IntervalAvailable));                    
                    //Urinoir is a special case, allways show function
                    retVal.Add(new Item<UnitCfg.eProperties>(LH.Get(ePhs.RelaisFunction), UnitCfg.eProperties.RelaisFunction));
                    break;
                // TCU shows only the two temperature limits, for every user level and flag value.
                case UnitCfg.eUnitTypes.TCU:
                    retVal.Add(new Item<UnitCfg.eProperties>(LH.Get(ePhs.TemperatureProtectionHighestLimit), UnitCfg.eProperties.TemperatureProtectionHighestLimit));
                    retVal.Add(new Item<UnitCfg.eProperties>(LH.Get(ePhs.TemperatureProtectionLowestLimit), UnitCfg.eProperties.TemperatureProtectionLowestLimit));
                    break;
                // NotSet adds nothing and gives an empty list.
                case UnitCfg.eUnitTypes.NotSet:
                    //Do nothing
                    break;
            }

            return retVal;
        }

        /// <summary>
        /// Orders unit types by a fixed rank: BCU 1, TCU 2, FCU 3, Shower 5, Urinoir 9, Toilet 10,
        /// Handbasin 11, Sluice 12, NotSet 100. The result is negative, zero or positive, so the
        /// method fits as a Comparison for List.Sort. For example, Compare(Shower, Toilet) compares
        /// 5 with 10, so Shower sorts first.
        /// </summary>
        public static int Compare(UnitCfg.eUnitTypes type1, UnitCfg.eUnitTypes type2)
        {
            // An enum value without a case keeps 0 and sorts before BCU.
            int valuePart1 = 0;
            int valuePart2 = 0;

            switch (type1)
            {
                case UnitCfg.eUnitTypes.NotSet:
                    valuePart1 = 100;
                    break;
                case UnitCfg.eUnitTypes.Toilet:
                    valuePart1 = 10;
                    break;
                case UnitCfg.eUnitTypes.Handbasin:
                    valuePart1 = 11;
                    break;
                case UnitCfg.eUnitTypes.Sluice:
                    valuePart1 = 12;
                    break;
                case UnitCfg.eUnitTypes.Shower:
                    valuePart1 = 5;
                    break;
                case UnitCfg.eUnitTypes.Urinoir:
                    valuePart1 = 9;
                    break;
                case UnitCfg.eUnitTypes.BCU:
                    valuePart1 = 1;
                    break;
                case UnitCfg.eUnitTypes.TCU:
                    valuePart1 = 2;
                    break;
                case UnitCfg.eUnitTypes.FCU:
                    valuePart1 = 3;
                    break;
            }
            // The second switch repeats the first rank table. Changing a rank means editing both
            // tables, or the ordering stops being consistent.
            switch (type2)
            {
                case UnitCfg.eUnitTypes.NotSet:
                    valuePart2 = 100;
                    break;
                case UnitCfg.eUnitTypes.Toilet:
                    valuePart2 = 10;
                    break;
                case UnitCfg.eUnitTypes.Handbasin:
                    valuePart2 = 11;
                    break;
                case UnitCfg.eUnitTypes.Sluice:
                    valuePart2 = 12;
                    break;
                case UnitCfg.eUnitTypes.Shower:
                    valuePart2 = 5;
                    break;
                case UnitCfg.eUnitTypes.Urinoir:
                    valuePart2 = 9;
                    break;
                case UnitCfg.eUnitTypes.BCU:
                    valuePart2 = 1;
                    break;
                case UnitCfg.eUnitTypes.TCU:
                    valuePart2 = 2;
                    break;
                case UnitCfg.eUnitTypes.FCU:
                    valuePart2 = 3;
                    break;
            }

            // Two types with the same rank compare as equal. Only equal types share a rank in the
            // table above.
            return valuePart1.CompareTo(valuePart2);
        }

        /// <summary>
        /// Get the value of bits, startIndex from read buffer
        /// </summary>
        /// <param name="startIndex"></param>
        /// <param name="length"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public static int GetIntegerValueFromDataBits(int startIndex, int length, byte[] data)
        {
            // Start-bit kan niet groter zijn dan 
            // (aantal bytes in test-array * aantal bits in een byte) - 1(af te ronden omlaag;
            // Eindindex  -bit  kan niet groter zijn dan 
            // (aantal bytes in test-array * aantal bits in een byte);
            if (startIndex < 0 || startIndex + length > data.Length * 8 || length > 8)
            {
                // Thrown when the range starts below zero, runs past the last bit of data, or is
                // wider than 8 bits. A null data array throws NullReferenceException in the check
                // instead.
                throw new IndexOutOfRangeException();
            }

            // BitArray numbers bits from the least significant bit of data[0] upwards: bit i is
            // bit i % 8 of byte i / 8.
            BitArray testByteArray = new BitArray(data);
            byte testByte = 0;

            // Reads the range startIndex to startIndex + length - 1. A length of 0 skips the loop
            // and returns 0.
            for (byte index = (byte)startIndex; index < startIndex + length; index++)
            {
                // The bit at startIndex becomes bit 0 of the result. For data {0xB4} (10110100),
                // startIndex 2 and length 3 read bits 1, 0, 1, giving 1 + 4 = 5.
                testByte |= (byte)((testByteArray[index] == true) ? ((byte)(1 << (index - startIndex))) : 0);
            }

            // Because length is at most 8, the value fits in one byte and lies between 0 and 255.
            return (int) testByte;
        }

        /// <summary>
        /// Get the value of bits, startIndex from bit array
        /// </summary>
        /// <param name="array"></param>
        /// <param name="startIndex"></param>
        /// <param name="length"></param>
        /// <returns></returns>
        public static byte GetByteFromBitArray(System.Collections.BitArray array, byte startIndex, int length)
        {
            // Start-bit kan niet groter zijn dan 
            // (aantal bytes in test-array * aantal bits in een byte) - 1(af te ronden omlaag;
            // Eindindex  -bit  kan niet groter zijn dan 
            // (aantal bytes in test-array * aantal bits in een byte);
            if (startIndex < 0 || startIndex + length > array.Length)
            {
                // Checks only that the range fits inside the array. Unlike
                // GetIntegerValueFromDataBits, it does not limit the length to 8.
                throw new IndexOutOfRangeException();
            }

            // Bits are collected into a single byte, starting from zero.
            byte testByte = 0;

            // startIndex and the loop counter are bytes, so only the first 256 bit positions of
            // the array can be addressed.
            for (byte index = startIndex; index < startIndex + length; index++)
            {
                // Same packing as GetIntegerValueFromDataBits. For a range longer than 8 bits,
                // (byte)(1 << n) is 0 when n is 8 or more, so only the first eight bits of the
                // range can reach the result.
                testByte |= (byte)((array[index] == true) ? ((byte)(1 << (index - startIndex))) : 0);
            }

            // The caller gets the packed bits with the first bit of the range as the lowest bit.
            return testByte;
        }




        /// <summary>
        /// An immutable pair of a display label and the value it stands for. It is the element type
        /// of every list built above.
        /// </summary>
        public class Item<T>
        {
            /// <summary>
            /// Both fields are set once in the constructor and have no setters, so an Item never
            /// changes after creation.
            /// </summary>
            string strName;
            T value;

            public string Name
            {
                get { return strName; }
            }

            public T Value
            {
                get { return value; }
            }

            /// <summary>
            /// Neither argument is checked, so a null name is stored as is and ToString returns
            /// null.
            /// </summary>
            public Item(string name, T value)
            {
                this.strName = name;
                this.value = value;
            }

            /// <summary>
            /// Returns the label, so list controls that show an item's ToString display the label
            /// rather than the enum value.
            /// </summary>
            public override string ToString()
            {
                return Name;
            }
        }
    }
}
