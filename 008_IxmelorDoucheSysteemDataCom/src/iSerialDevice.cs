using System;
using System.Collections.Generic;

namespace Ixmelor.DoucheSysteem.DataCom
{
    /// <summary>
    /// Serial device interface (real or simulator)
    /// </summary>
    /// <seealso cref="Ixmelor.DoucheSysteem.DataCom.SerialPortSimulator" />
    /// <seealso cref="Ixmelor.DoucheSysteem.DataCom.SerialDevice" />
    public abstract class iSerialDevice
    {
        /// <summary>
        /// Serial device event argument class
        /// </summary>
        /// <seealso cref="System.EventArgs" />
        public class ByteEventArg : EventArgs
        {
            /// <summary>
            /// Holds the array reference passed to the constructor as is, so a handler sees the
            /// same buffer the device raised the event with.
            /// </summary>
            byte[] bReceived;

            /// <summary>
            /// Gets the received bytes.
            /// </summary>
            /// <value>
            /// The received bytes.
            /// </value>
            public byte[] Received
            {
                get
                {
                    return bReceived;
                }
            }

            /// <summary>
            /// Initializes a new instance of the <see cref="ByteEventArg"/> class.
            /// </summary>
            /// <param name="receivedBytes">The received bytes.</param>
            public ByteEventArg( byte[] receivedBytes )
            {
                // No copy and no null check; a null argument gives a Received of null.
                bReceived = receivedBytes;
            }
        }

        /// <summary>
        /// Occurs when [data received] from the serial device.
        /// </summary>
        public abstract event EventHandler<ByteEventArg> DataReceived;

        /// <summary>
        /// Gets the last received message.
        /// </summary>
        /// <returns>Byte array. When no message was send then the code will return an empty byte array</returns>
        public abstract byte[] GetLastReceivedMessage();

        /// <summary>
        /// Sends the specified message to the serial device.
        /// </summary>
        /// <param name="message">The message.</param>
        public abstract void Send( byte[] message );

        /// <summary>
        /// Closes active serial device
        /// </summary>
        public abstract void Close();

        /// <summary>
        /// Sends list of messages.
        /// </summary>
        /// <param name="messages">The messages.</param>
        /// <param name="delayBetweenMessageInMilliseconds">The delay between message in milliseconds.</param>
        public abstract void Send( List<byte[]> messages, int delayBetweenMessageInMilliseconds );
    }
}
