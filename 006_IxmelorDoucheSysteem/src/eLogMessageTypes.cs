/*
 * Numbers each kind of log event: components and serial devices starting and stopping, unit
 * commands that fail, disinfection problems, logins, time resets, reboots, shutdowns, and units
 * deleted or replaced. DisinfectionReport casts its MainErrorMessageId column into this type, so
 * the numbers are read back from stored rows. An id without a member still casts, giving an
 * unnamed value. NotSet is 0, the default a new DisinfectionReport holds until a value is
 * assigned.
 */
namespace Ixmelor.DoucheSysteem
{
    public enum eLogMessageTypes
    {
        NotSet=0,
        General = 1,
        CpuStarted = 2,
        NoCommunicationWithUnit = 3,
        CpuStopped = 4,
        StorageManagerStarted = 5,
        SerialDeviceConnected = 6,
        CannotSetUnitValveException = 7,
        CannotSetThreeStateValveException = 8,
        CannotStartUnitException = 9,
        CannotStopUnitException = 10,
        SetConfigPropertyFailsException = 11,
        SerialDeviceDisconnected = 12,
        CommunicationManagerStarted = 13,
        CommunicationManagerStopped = 14,
        CannotConnectToSerialDevice = 15,
        NewConfigurationSet = 16,
        NewConfigurationSetFails = 17,
        InvalidMessageSizeException = 18,
        ShowerMayNotInRunningModeIfThreeWayValveIsOpen = 19,
        GroupStillInUse = 20,
        NoBcuFoundException = 21,
        CannotOpenThreeWayValve = 22,
        CannotCloseThreeWayValve = 23,
        MaxDurationDisinfectionOfOneShowerExpired = 24,
        ProblemsHeatingUp = 25,
        DatabaseShrinked = 26,
        PersonDetectedDuringDisinfection = 27,
        CCUActivated = 28,
        UserLoggedIn = 29,
        UserLoginFailed = 30,
        TimeReseted = 31,
        Reboot = 32,
        Shutdown = 33,
        ResetLanAddresses = 34,
        ResetAndClearToDefaults = 35,
        CannotSetTempOffset = 36,
        Update = 37,
        UnitDeleted =38,
        UnitReplaced = 39,
        UnitTemperatureOffsetChanged = 40,
        NoActualUnitStatesFound =41,
        CcuUnexpectedlyShuttedDown=42
    }
}
