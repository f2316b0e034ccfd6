/*
 * Listens on a serial port for incoming datagrams on behalf of a UniCom instance, using the base
 * communicator to open, close and receive. StartPortMonitor copies the settings and opens the
 * port. The first datagram received creates a SerialConnection, which then gets that datagram and
 * each later one until OnConnectionLost clears it. Stopping is refused while that connection
 * exists; the refusal is logged and reported through unicom.OnError.
 */
using System;
using System.IO.Ports;
using UniCom.Datagram;
using UniCom.Serial;

namespace UniCom
{
    internal class SerialPortMonitor : SerialCommunicator
    {
        private UniCom unicom;
        private SerialConnection serialConnection;

        /// <summary>
        /// The base is given two nulls; this class supplies its settings later, when
        /// StartPortMonitor assigns stSettings.
        /// </summary>
        public SerialPortMonitor(UniCom unicom)
            : base(null, null)
        {
            this.unicom = unicom;
        }

        public bool IsMonitoring
        {
            get
            {
                return Online;
            }
        }

        public void StartPortMonitor(Settings s)
        {
            stSettings = s.Clone();
            if (!Online)
            {
                try
                {
                    if (Open())
                    {
                        unicom.AppendToLogFile("Serial port monitor started at " + stSettings.SerialComPort);
                    }
                    else throw new Exception("Error opening serial port");
                }
                catch (Exception e)
                {
                    // On any failure the port is closed before the exception is rethrown, and only
                    // the original message is carried into the new exception.
                    Close();
                    throw new Exception(e.Message);
                }
            }
            else throw new Exception("Serial Port monitor is already started, stop other monitor");
        }

        internal void OnConnectionLost()
        {
            serialConnection = null;
        }
        protected override void OnDatagramReceived(global::UniCom.Datagram.ReceivedDatagramPacket rdp)
        {
            if (serialConnection == null)
            {
                // The connection is built lazily with this monitor as its owner, so it can call
                // OnConnectionLost to reset the field and let the next datagram start a fresh
                // connection.
                serialConnection = new SerialConnection(unicom, stSettings, this);
                serialConnection.OnDatagramReceived(rdp);
            }
            else serialConnection.OnDatagramReceived(rdp);
        }

        public void StopPortMonitoring()
        {
            if (Online)
            {
                if (serialConnection != null)
                {
                    unicom.AppendToLogFile("Can't stop monitoring because a serial connection is active. Close first the connection.");
                    unicom.OnError(new UniComError(ErrorCodes.CANNOT_STOP_SERIAL_PORT_MONITOR, "Can't stop monitoring because a serial connection is active. Close first the connection."));
                    return;
                }
                Close();
                unicom.AppendToLogFile("Serial port monitor stopped");
            }
        }
    }
}
