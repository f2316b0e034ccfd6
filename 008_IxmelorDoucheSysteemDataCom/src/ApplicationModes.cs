namespace Ixmelor.DoucheSysteem.DataCom
{
    /// <summary>
    /// Trace categories of the serial device: the eLogMessageTypes number as text, as the other
    /// trace calls use (SerialDeviceConnected, CannotConnectToSerialDevice, SerialDeviceDisconnected).
    /// </summary>
    public static class ApplicationModes
    {
        public const string CommConOk = "6";
        public const string CommConError = "15";
        public const string Closing = "12";
    }
}
