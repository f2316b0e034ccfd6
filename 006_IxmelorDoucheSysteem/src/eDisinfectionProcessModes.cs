/*
 * Lists the steps of a disinfection run with fixed numbers. DisinfectionReport casts a stored mode
 * id into this type, so changing a number changes how stored rows are read.
 */
namespace Ixmelor.DoucheSysteem
{
    public enum eDisinfectionProcessModes
    {
        NotSet = 0,
        Init = 1,
        InitPreHeatingUp = 2,
        PreHeatingUp = 3,
        Disinfecting = 4,
        Finishing = 5,
        Finished = 6,
        Abort = 7,
        OpeningThreeWayValve = 8,
        ClosingThreeWayValve =9,
        StartCloseThreeWayValve = 10,
        StartOpenThreeWayValve = 11,
        RetryDisinfectingFailures = 12,
        CoolingDown = 13,
        StoppingRunningModeUnits =14,
        StartingRunningModeUnits=15,
        RetryDisinfectingFailuresPreWaiting = 16
    }
}
