namespace Ixmelor.DoucheSysteem
{
    /// <summary>
    /// Kinds of notification, numbered from 1, including a Test type.
    /// </summary>
    public enum eNotificationTypes
    {
        DisinfectionFailed = 1,
        NoSplashReport = 2,
        NoCommunication = 3,
        TcuCriticalTemperature = 4,
        Test = 5,
        DisinfectionSuccessFull = 6
    }
}
