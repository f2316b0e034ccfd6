/*
 * Wraps a serial port opened on demand at 19200 baud, 8 data bits, no parity, one stop bit and no
 * handshake, and implements the iSerialDevice contract on it. Port operations go through the
 * Serialport property, which reopens or creates the port when it is missing or closed. Send clears
 * the bytes gathered since the previous send and records what was written. GetLastReceivedMessage
 * drains pending input into that gathered list, raises DataReceived with only the new chunk, and
 * returns everything gathered since the last send. Exceptions are caught and dropped, so failures
 * surface as empty arrays or as calls that do nothing.
 */
namespace Ixmelor.DoucheSysteem.DataCom
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO.Ports;
    using Ixmelor.DoucheSysteem.Common;

    /// <summary>
    /// Serial device class
    /// </summary>
    /// <seealso cref="Ixmelor.DoucheSysteem.DataCom.iSerialDevice" />
    public class SerialDevice : iSerialDevice
    {
        /// <summary>
        /// Null until a port whose name matches strComPort is found and opened, and set back to
        /// null by Close.
        /// </summary>
        SerialPort _Serialport;
        string strComPort;
        bool bUseRequestToSend;
        event EventHandler<iSerialDevice.ByteEventArg> dataReceivedHandler;
        /// <summary>
        /// Gets the last messages sent.
        /// </summary>
        /// <value>
        /// The last messages sent.
        /// </value>
        public List<byte[]> LastMessagesSent
        {
            get
            {
                return lsLastMessagesSent;
            }
        }

        private SerialPort Serialport
        {
            get
            {
                try
                {
                    // An existing but closed instance is closed and reopened; if that throws, the
                    // closed instance is returned anyway. Only a null instance triggers the name
                    // search below.
                    if (_Serialport == null || !_Serialport.IsOpen)
                    {
                        try
                        {
                            if (_Serialport != null)
                            {
                                try
                                {
                                    _Serialport.Close();
                                    _Serialport.Open();
                                    return _Serialport;
                                }
                                catch (Exception)
                                { 
                                    return _Serialport;
                                }
                            }
                            foreach (string port in GetAllComPorts())
                            {
                                // Names are compared case-insensitively, so "com3" matches "COM3",
                                // but the port is created with strComPort as given. If no name
                                // matches, the property returns null.
                                if (strComPort.ToLower() == port.ToLower())
                                {
                                    _Serialport = new SerialPort( strComPort, 19200, Parity.None, 8, StopBits.One );
                                    _Serialport.Handshake = Handshake.None;
                                    _Serialport.Open();
                                    // RTS is raised after opening, which is its idle state between
                                    // sends.
                                    if ( bUseRequestToSend )
                                    {
                                        _Serialport.RtsEnable = true;
                                    }
                                    break;
                                }
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
                catch (Exception)
                { 
                }
                return _Serialport;
            }
        }

        List<byte[]> lsLastMessagesSent = new List<byte[]>();
        /// <summary>
        /// Cleared by each Send and grown by each GetLastReceivedMessage call that finds pending
        /// bytes.
        /// </summary>
        List<byte> lsLastReceivedBytesSinceLastSent = new List<byte>();

        /// <summary>
        /// Initializes a new instance of the <see cref="SerialDevice"/> class.
        /// </summary>
        /// <param name="comPort">The COM port.</param>
        /// <param name="useRequestToSend">Whether the request to send line is used.</param>
        public SerialDevice(string comPort, bool useRequestToSend)
        {
            this.strComPort = comPort;
            bUseRequestToSend = useRequestToSend;
            try
            {
                // Reading the property here performs the first open attempt, and the trace
                // category records whether it succeeded.
                if (Serialport != null)
                {
                    Trace.WriteLine( strComPort, ApplicationModes.CommConOk.ToString() );
                }
                else
                {
                    Trace.WriteLine( strComPort, ApplicationModes.CommConError.ToString() );
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Occurs when [data received].
        /// </summary>
        public override event EventHandler<iSerialDevice.ByteEventArg> DataReceived
        {
            // Synchronized makes add and remove lock on this instance, so concurrent subscriptions
            // do not lose handlers.
            [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.Synchronized )]
            add
            {
                dataReceivedHandler += value;
            }
            [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.Synchronized )]
            remove
            {
                dataReceivedHandler -= value;
            }
        }

        /// <summary>
        /// Gets the last received message.
        /// </summary>
        /// <returns>Byte array. When no message was send then the code will return an empty byte array</returns>
        public override byte[] GetLastReceivedMessage()
        {
            try
            {
                if (Serialport.BytesToRead > 0)
                {
                    byte[] buffer = new byte[Serialport.BytesToRead];

                    Serialport.Read( buffer, 0, buffer.Length );

                    lsLastReceivedBytesSinceLastSent.AddRange( buffer );
                    string strBytes = string.Empty;
                    foreach ( byte b in buffer )
                    {
                        strBytes += b.ToString( "X2" ) + " ";
                    }
                    if ( dataReceivedHandler != null )
                    {
                        // The event carries only this read's bytes while the return value holds
                        // everything since the last send. For example, after a send, a read of 5
                        // bytes returns 5 and a later read of 3 more returns 8, while the two
                        // events carry 5 and 3.
                        dataReceivedHandler( this, new ByteEventArg( buffer ) );
                    }

                    return lsLastReceivedBytesSinceLastSent.ToArray();
                }
                // With no pending input the result is empty even when bytes were gathered earlier,
                // so callers see gathered data only on the call that adds to it.
                return new byte[] { };
            }
            catch (Exception)
            { 
            }
            return new byte[] { };
        }

        /// <summary>
        /// Sends the specified message. Do not forget to close the connection after using. Call Serialdevice.Close
        /// </summary>
        /// <param name="message">The message.</param>
        public override void Send( byte[] message )
        {
            try
            {
                // Clearing first ensures the next read returns only bytes that arrive after this
                // message.
                lsLastReceivedBytesSinceLastSent.Clear();
                // RTS is held low for the write and raised again afterwards, matching the raised
                // idle state set when the port is opened.
                if ( bUseRequestToSend )
                {
                    this.Serialport.RtsEnable = false;
                }
                this.Serialport.Write( message, 0, message.Length );
                if ( bUseRequestToSend )
                {
                    this.Serialport.RtsEnable = true;
                }
                // Only the most recent single message is kept in LastMessagesSent.
                lsLastMessagesSent.Clear();
                lsLastMessagesSent.Add( message );
            }
            catch(Exception)
            { 
            }
        }

        /// <summary>
        /// Sends list of messages.
        /// </summary>
        /// <param name="messages">The messages.</param>
        /// <param name="delayBetweenMessageInMilliseconds">The delay between message in milliseconds.</param>
        public override void Send( List<byte[]> messages, int delayBetweenMessageInMilliseconds )
        {
            try
            {
                // The delay is applied once before the batch, once after each message and once at
                // the end. For example, 3 messages with 50 ms give 5 sleeps, at least 250 ms.
                Common.General.Sleep( delayBetweenMessageInMilliseconds );
                lsLastReceivedBytesSinceLastSent.Clear();
                lsLastMessagesSent.Clear();
                if ( bUseRequestToSend )
                {
                    this.Serialport.RtsEnable = false;
                }
                foreach ( byte[] message in messages )
                {
                    // Each message is recorded before it is written, so the list keeps the
                    // messages of this batch up to the one being written, even if a write throws.
                    lsLastMessagesSent.Add( message );
                    this.Serialport.Write( message, 0, message.Length );
                    Common.General.Sleep( delayBetweenMessageInMilliseconds );
                }
                if ( bUseRequestToSend )
                {
                    this.Serialport.RtsEnable = true;
                }
                Common.General.Sleep( delayBetweenMessageInMilliseconds );
            }
            catch (Exception)
            { 
            }
        }

        /// <summary>
        /// Closes this instance.
        /// </summary>
        public override void Close()
        {
            // Reading Serialport here can reopen the port just before closing it. Setting the
            // field to null makes the next access search the port names again.
            if (Serialport != null)
            {
                Serialport.Close();
                _Serialport = null;
            }
            Trace.WriteLine( strComPort, ApplicationModes.Closing.ToString() );
        }

        /// <summary>
        /// Gets all COM ports.
        /// </summary>
        /// <returns></returns>
        public static IEnumerable<string> GetAllComPorts()
        {
            // Returns the port names reported by the operating system, for example "COM1".
            return SerialPort.GetPortNames();
        }
    }
}
