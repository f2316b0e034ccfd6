namespace Ixmelor.DoucheSysteem.DataCom
{
    using System;
    using System.Collections.Generic;
    using System.Threading;

    /// <summary>
    /// Serial device simulator. Used for unit tests
    /// </summary>
    /// <seealso cref="Ixmelor.DoucheSysteem.DataCom.iSerialDevice" />
    public class SerialPortSimulator : iSerialDevice
    {
        /// <summary>
        /// Thread started in the constructor and stopped in Close; the simulator keeps one per
        /// instance.
        /// </summary>
        Thread thrSend;
        /// <summary>
        /// Locking object to threadsafe
        /// </summary>
        private object objLock = "lockserialDev";

        /// <summary>
        /// Counter for queue. This is the semaphor.
        /// </summary>
        private Semaphore semaphore = new Semaphore( 0, 1000000 );

        /// <summary>
        /// Byte queue.
        /// </summary>
        private Queue<byte> queue = new Queue<byte>();

        /// <summary>
        /// Starts empty so GetLastReceivedMessage returns an empty array before anything is sent.
        /// </summary>
        byte[] lastReceivedMessage = new byte[0];

        /// <summary>
        /// Data received
        /// </summary>
        event EventHandler<iSerialDevice.ByteEventArg> dataReceivedHandler;

        /// <summary>
        /// Initializes a new instance of the <see cref="SerialPortSimulator"/> class.
        /// </summary>
        public SerialPortSimulator()
        {
            // SendThread has an empty body, so this thread ends right after it starts.
            thrSend = new Thread( SendThread );
            thrSend.Start();
        }

        /// <summary>
        /// Occurs when [data received] is received.
        /// </summary>
        public override event EventHandler<iSerialDevice.ByteEventArg> DataReceived
        {
            // Synchronized locks the instance while subscribing, so concurrent add and remove
            // calls do not lose a handler.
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
            // Copies the stored message, then resets it, so each sent message is returned only
            // once; a second call returns an empty array.
            List<byte> retval = new List<byte>( lastReceivedMessage );
            lastReceivedMessage = new byte[] { };
            return retval.ToArray();
        }

        /// <summary>
        /// Closes the serial port simulator
        /// </summary>
        public override void Close()
        {
            if ( thrSend != null )
            {
                // Thread.Abort is only reached while thrSend is set; clearing it afterwards makes
                // a second Close a no-op.
                thrSend.Abort();
                thrSend = null;
            }
        }

        /// <summary>
        /// Send the specified message to the serail device simulator.
        /// </summary>
        /// <param name="message">The message.</param>
        public override void Send( byte[] message )
        {
            // With no subscriber the message is dropped and lastReceivedMessage is left unchanged,
            // so the echo only exists while someone listens.
            if ( dataReceivedHandler != null )
            {
                lastReceivedMessage = message;
                // The handler runs on the caller's thread, synchronously inside Send.
                dataReceivedHandler( this, new ByteEventArg( message ) );
            }
        }

        void SendThread()
        {
        }

        /// <summary>
        /// Sends the specified messages.
        /// </summary>
        /// <param name="messages">The messages.</param>
        /// <param name="delayBetweenMessageInMilliseconds">The delay between message in milliseconds.</param>
        public override void Send( List<byte[]> messages, int delayBetweenMessageInMilliseconds )
        {
            foreach ( byte[] message in messages )
            {
                Send( message );
            }
        }
    }
}
