/*
 * Turns the byte stream from a serial port into datagrams. CommBase hands over each received byte,
 * and OnRxChar collects the bytes in a fixed buffer. When the 13-byte header's length field shows
 * the datagram is complete, a copy is wrapped in a ReceivedDatagramPacket and passed to the owning
 * SerialConnection. CommSettings supplies the port, baud rate, handshake and framing from the
 * settings when CommBase opens the port.
 */
using System;
using UniCom.Serial;
using UniCom.Datagram;

namespace UniCom
{
	/// <summary>
	/// Comuincator class,
	/// UniCom<->Serial-port
	/// Implements the UniCom.Serialport.Serialport.
	/// </summary>
    //--------------------------------------------------------------
    // Constantes
    //--------------------------------------------------------------

	internal class SerialCommunicator: CommBase
	{
		public const int MAX_DATA_LENGTH = 50;
        //--------------------------------------------------------------
        // Protected members
        //-------------------------------------------------------------- 
		protected Settings stSettings;


        //--------------------------------------------------------------
        // Private members
        //--------------------------------------------------------------
        private SerialConnection serialConnection;
        private byte[] receiveBuffer;
        private int nextPosition=0;


		//==================================================================
		// Construktor
		//==================================================================
		public SerialCommunicator(Settings st, SerialConnection sc)
		{
		    this.serialConnection=sc;
            stSettings=st;
            // Room for a 13-byte header plus at most MAX_DATA_LENGTH data bytes, 63 bytes in all.
            receiveBuffer = new byte[MAX_DATA_LENGTH+13];
        }
        
        //==================================================================
        // CommunicatorBase-Callback function
        //==================================================================
        protected override CommBaseSettings CommSettings()
        {
            // Opening fails with an exception when no settings were supplied.
            if(stSettings==null) throw new Exception("No settings set");
        
            CommBaseSettings cbs=new CommBaseSettings();
            cbs.SetStandard(stSettings.SerialComPort,stSettings.SerialBaudRate,stSettings.SerialHandshake);
            cbs.dataBits = stSettings.SerialDataBits;
            cbs.parity = stSettings.SerialParity;
            cbs.stopBits = stSettings.SerialStopBits;

            return cbs;
        
        }
        

        //==================================================================
        // Communicatorbase-callback function
        //==================================================================
        protected virtual void OnDatagramReceived(ReceivedDatagramPacket rdp)
        {
            // Without an owning connection, received datagrams are dropped.
            if(serialConnection!=null)
            {
                serialConnection.OnDatagramReceived(rdp);
            }
            
        }


        //==============================================================
        // OnReceive
        // Callback function called by the commbase object
        //==============================================================
        protected override void OnRxChar(byte ch)
        {
            // When the buffer fills without a complete datagram, writing starts again at index 0
            // and the bytes collected so far are discarded.
            if(nextPosition>=receiveBuffer.Length) nextPosition=0;
            receiveBuffer[nextPosition]=ch;
            if(nextPosition+1<13)	//The Header of the datagram is 13 bytes long, 
            {                                 
                nextPosition++;                
                return;
            }

            // Bytes 7 and 8 hold the data length, high byte first. For 0x00 and 0x05 the datagram
            // is 5+13=18 bytes long and is dispatched when the 18th byte lands at index 17. A
            // length of zero completes on the 13th byte.
            if((ushort)(receiveBuffer[7]*256+receiveBuffer[8])+13==nextPosition+1) 
            //The lenght of the datagramm is calculated
            //and compared to the length of the buffered billow
            {
                try
                {
                   
                    byte[] newBuf= new byte[nextPosition+1];
                    Array.Copy(receiveBuffer,newBuf,nextPosition+1);
                    OnDatagramReceived(new ReceivedDatagramPacket(newBuf));
                    //Callback function, calling higher layer functions is done
                }
                catch(Exception ) {}
                // Errors in building the packet or in the receiver are swallowed. The index is
                // reset either way, so the next byte starts a new datagram.
                nextPosition=0;
                return;
            }
            else
            {
                nextPosition++;                
                return;

            }


        }   //OnReceive


	}	//class
}	//namespace
