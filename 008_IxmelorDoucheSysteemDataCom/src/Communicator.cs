using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Diagnostics;
using System.Linq;
using Ixmelor.DoucheSysteem.Common;

namespace Ixmelor.DoucheSysteem.DataCom
{
    /// <summary>
    /// Message communicator. Send 8 char bytearray on serial communication channel. 
    /// First receive echo, the received 8 byte packet. The rest of the received buffer is
    /// ignored
    /// </summary>
    [DebuggerDisplay( "Packet" )]
    public class Communicator
    {
        /// <summary>
        /// The serial device serial port, or serial port simulator (no hardware)
        /// </summary>
        private iSerialDevice serialDevice;

        /// <summary>
        /// Gets a value indicating whether use simulator for the hamachine
        /// </summary>
        public bool UseSimulator
        {
            get
            {
                // Exact type match: a subclass of SerialPortSimulator reports false.
                if ( serialDevice.GetType() == typeof( SerialPortSimulator ) )
                {
                    return true;
                } 
                return false;
            }
        }

        /// <summary>
        /// Packet event argument definition
        /// </summary>
        /// <seealso cref="System.EventArgs" />
        public class PacketEventArgs : EventArgs
        {
            Packet packet;
            /// <summary>
            /// Gets the packet.
            /// </summary>
            /// <value>
            /// The packet.
            /// </value>
            public Packet Packet
            {
                get
                {
                    return packet;
                }
            }

            /// <summary>
            /// Internal so only this assembly creates packet events.
            /// </summary>
            internal PacketEventArgs( Packet packet )
            {
                this.packet = packet;
            }
        }

        /// <summary>
        /// Locking object to threadsafe
        /// </summary>
        private object objLock = "lockcomm";

        /// <summary>
        /// SerialComunicator constructor. The device should be initialized and operational when 
        /// insert in this constructor
        /// </summary>
        /// <param name="device">Serial device, o simulated device</param>
        public Communicator( iSerialDevice device )
        {
            // The device is used as given; no open or null check is done here, so a null device
            // fails on the first call.
            this.serialDevice = device;
        }

        /// <summary>
        /// Gets the last received message.
        /// </summary>
        /// <returns>
        /// Received packet. When a previus OR new message was received a <see cref="Packet"/> is returned. NOTE: can be null!
        /// </returns>
        public Packet GetLastReceivedMessage()
        {
            List<byte> bytes = new List<byte>( serialDevice.GetLastReceivedMessage() );
            if ( bytes.Count > 8 )
            {
                // Keeps only the newest 8 bytes of the buffer. For example, 11 received bytes drop
                // the first 3, so an echo followed by a reply yields the reply.
                bytes.RemoveRange( 0, bytes.Count - 8 );
            }
            // A reply is accepted only with exactly 8 bytes, a valid check per
            // Packet.IsValidMessage and an odd first (command) byte; anything else gives null.
            if ( bytes.Count == 8 && Packet.IsValidMessage( bytes.ToArray() ) && ( byte )( bytes[0] % 2 ) != 0 )
            {
                return new Packet( bytes.ToArray() );
            }
            return null;
        }

        /// <summary>
        /// Sends the specified packet.
        /// </summary>
        /// <param name="packet">The packet.</param>
        public void Send( Packet packet )
        {
            // A set CustomSendCrc replaces the computed Crc as the eighth byte, for example to
            // send a packet with a deliberately chosen check byte.
            if ( packet.CustomSendCrc != null )
            {
                // Byte order on the wire: command, LAN address, five data bytes, check byte.
                serialDevice.Send( new byte[] { ( byte )packet.Command, ( byte )packet.LanAddress, ( byte )packet.Data1, ( byte )packet.Data2, ( byte )packet.Data3, ( byte )packet.Data4, ( byte )packet.Data5, ( byte )( ( byte )packet.CustomSendCrc ) } );
            }
            else
            {
                serialDevice.Send( new byte[] { ( byte )packet.Command, ( byte )packet.LanAddress, ( byte )packet.Data1, ( byte )packet.Data2, ( byte )packet.Data3, ( byte )packet.Data4, ( byte )packet.Data5, ( byte )packet.Crc } );
            }
        }

        /// <summary>
        /// Closes the connection to the device, and will also close an active connection
        /// </summary>
        public void Close()
        {
            if ( serialDevice != null )
            {
                serialDevice.Close();
            }
        }

        /// <summary>
        /// Sends a message.
        /// </summary>
        /// <param name="message">The message.</param>
        public void SendMessage( byte[] message )
        {
            serialDevice.Send( message );
        }

        /// <summary>
        /// Sends a list of message.
        /// </summary>
        /// <param name="messages">The messages.</param>
        /// <param name="delayBetweenMessageInMilliseconds">The delay between message in milliseconds.</param>
        public void Send( List<byte[]> messages, int delayBetweenMessageInMilliseconds )
        {
            serialDevice.Send( messages, delayBetweenMessageInMilliseconds );
        }
    }
}
