/*
 * Runs a UniCom connection over a serial port. One constructor opens the port itself and sends a
 * connection-setup request; the other takes a SerialPortMonitor and waits for the peer's request.
 * All later protocol work happens in MainThread. It wakes when a datagram arrives or a message is
 * queued, or about every 2 seconds, then handles timeouts, one received datagram, and sending.
 * Messages go out one datagram at a time, each awaiting its acknowledgement. CloseConnection sends
 * a close datagram, reports the outcome to UniCom and stops the port and the thread.
 */
using System;
using System.Threading;
using UniCom.Datagram;


namespace UniCom
{
    /// <summary>
    /// Summary description for SerialConnection.
    /// </summary>
    internal class SerialConnection:Connection
    {
        private SerialCommunicator serialCommunicator;
        private Thread thrMain;
        private Semaphore semMain;
        /// <summary>
        /// Holds a dequeued datagram between the queue check and its handling in MainThread, and is
        /// cleared after each one.
        /// </summary>
        ReceivedDatagramPacket rdpReceivedDatagram=null;
        /// <summary>
        /// Synchronized because OnDatagramReceived enqueues on the serial receive side while
        /// MainThread dequeues.
        /// </summary>
        System.Collections.Queue quReceivedDatagrams=System.Collections.Queue.Synchronized(new System.Collections.Queue());
 
        //==================================================================
        // Serial Port  client connection
        // client  serial Port<--->Application(UniCom)
        //==================================================================
        public SerialConnection( UniCom uc, Settings st):base(uc,st)
        {
            
            serialCommunicator= new SerialCommunicator(st,this);
            // Starts with no ticket; the cap of 9999 lets each received datagram and each queued
            // message leave its own wake-up.
            semMain= new Semaphore(0, 9999);

            // This side initiates: remoteHostHasSetup false enables the setup retries and the TTL
            // close in MainThread.
            remoteHostHasSetup=false;
            // If the port is unavailable or fails to open, the failure is reported and no main
            // thread is started.
            if(serialCommunicator.IsPortAvailable(st.SerialComPort)!=global::UniCom.Serial.PortStatus.available)
            {
                unicom.AppendToLogFile("Serial Port not available");
                unicom.OnConnectionEstablishedFailed(this);	//Callback function
                return;
            }
            // Log prefix for every later entry of this connection.
            remoteEndPoint = "Serial port: "+st.SerialComPort+"\t\t";

            try
            {
                if(serialCommunicator.Open()==false)
                {
                    unicom.AppendToLogFile(remoteEndPoint+"Error opening port");
                    unicom.OnConnectionEstablishedFailed(this);	//Callback function
                }
                else
                {
                    unicom.AppendToLogFile(remoteEndPoint+"Port opened");
                    //start main thread
                    thrMain=new Thread(new ThreadStart (this.MainThread));
                    thrMain.Start();

                    //send connectionsetup request to remote host
                    SendDatagramPacket sdpDatagram= new SendDatagramPacket(null, stSettings, null, MessageTypes.CONNECTION_SETUP_REQUEST,0, true);
                    byte[] datagram = sdpDatagram.GetDatagram();
                    serialCommunicator.Send(datagram);
                    ChangeModus(ConnectionModi.CREATING_UNICOM_CONNECTION);
                }
            }
            catch(Exception ex)
            {
                unicom.AppendToLogFile(remoteEndPoint+"Error opening port: "+ex.Message);

                unicom.OnConnectionEstablishedFailed(this);	//Callback function
                return;

            }
        
        }



        //==================================================================
        // constructor
        //==================================================================
        public SerialConnection( UniCom uc, Settings st, SerialPortMonitor sp):base(uc,st )
        {
            // Used when a SerialPortMonitor already owns the port. The peer initiates, so this
            // side only waits for its setup request, and no port is opened here.
            semMain= new Semaphore(0, 9999);
            remoteHostHasSetup=true;
            serialCommunicator= sp;   
            remoteEndPoint = "Serial port: "+st.SerialComPort+"\t\t";
            ChangeModus(ConnectionModi.WAITING_FOR_UNICOM_CONNECTION_SETUP_MESSAGE);

            //start main thread
            thrMain=new Thread(new ThreadStart (this.MainThread));
            thrMain.Start();

        }   //SerialConnection

        //==================================================================
        //=  Main-Thread
        //==================================================================
        private void MainThread()
        {

            // sdmSendMessageManager is null whenever no message is being sent; only then does the
            // send section start a new one from quMessages.
            sdmSendMessageManager=null;
            rmmReceivedMessageManager=new ReceivedMessageManager();
            
            // Id of the last data datagram to acknowledge. Before any data arrives, -1 becomes 255
            // when cast to byte for the ACK.
            int nAck=-1;
            int lastModusTimer=0;

            SendDatagramPacket sdpSendDatagramPacket=null;
            byte[] buf;
            
            bool aqquired;
            int sendretries=0;
            // Time of the next timer tick, about every 2 seconds; ttl and modusTime count these
            // ticks.
            DateTime dtNextTimerEvent=DateTime.Now.Add(new TimeSpan(0,0,0,2));
            try
            {
                while(true)
                {
                    // A tick happens on a 2-second timeout. It also happens when steady wake-ups
                    // keep the timeout from expiring but the tick time has passed.
                    aqquired=semMain.Acquire(2000);
                    if(aqquired==false||DateTime.Now.CompareTo(dtNextTimerEvent)>=0)
                    {
                        dtNextTimerEvent=DateTime.Now.Add(new TimeSpan(0,0,0,2));
                        ttl++;
                        modusTime++;

                        // With AliveCyclusTime 10 the divisor is 10/2+1=6, so an alive request
                        // goes out at ttl 5, 11, 17 and so on while idle with a known peer.
                        if(rhRemoteHost!=null && (ttl+1)%(stSettings.AliveCyclusTime/2+1)==0 && cmModus==ConnectionModi.IDLE)
                            //if there is no activity for 0.5*Alive cycle time the client sends an alive request
                        {
                            ChangeModus(ConnectionModi.WAITING_FOR_ALIVE_REPLY);
                            SendDatagramPacket sdpAlive= new SendDatagramPacket(null, stSettings, rhRemoteHost, MessageTypes.CONNECTION_IS_ALIVE_REQUEST,0, true);
                            buf= sdpAlive.GetDatagram();
                            serialCommunicator.Send(buf);
                        }

                        // Only the initiating side closes on TTL. Because ttl counts 2-second
                        // ticks, TTL 60 closes after 31 idle ticks, about 62 seconds. ttl is reset
                        // when a message has been sent completely.
                        if(!remoteHostHasSetup && ttl>(stSettings.TTL/2) && cmModus==ConnectionModi.IDLE)	
                        {
      
                            unicom.AppendToLogFile(remoteEndPoint+"TTL expired");
                            CloseConnection();
                            return;
                        }
                        switch (cmModus)
                        {
                            case ConnectionModi.CREATING_NETWORK_CONNECTION:
                            case ConnectionModi.RECONNECTING_CREATING_NETWORK_CONNECTION:
                            {
                                // More than 3 ticks, about 8 seconds, in a network-creation mode
                                // closes the connection.
                                if(modusTime>3) 
                                {
                                    CloseConnection();
                                    return;
                                }
                                break;

                            }
                            case ConnectionModi.WAITING_FOR_UNICOM_CONNECTION_SETUP_MESSAGE:
                            {

                                if(modusTime>3) 
                                {
                                    //Kein ConnectionSetup-Request
                                    unicom.AppendToLogFile(remoteEndPoint+"No UniCom connection setup request received from remote host");
                                    CloseConnection();
                                    return;
                                }
                                break;
                            }
                            case ConnectionModi.CREATING_UNICOM_CONNECTION:
                            {   
                                // A setup request is resent at most once per modusTime value, and
                                // only by the initiating side; more than 3 ticks without a reply
                                // closes the connection.
                                if( lastModusTimer!=modusTime && 
                                    modusTime!=0 && (modusTime%1)==0
                                    && remoteHostHasSetup==false
                                    )
                                {
                                    lastModusTimer=modusTime;
                                    unicom.AppendToLogFile(remoteEndPoint+"Retry to set up UniCom connection with remote host");
                                    SendDatagramPacket sdpRequest=
                                        new SendDatagramPacket(
                                        null, 
                                        stSettings,
                                        null, 
                                        MessageTypes.CONNECTION_SETUP_REQUEST,0, true);
                                    byte[] request = sdpRequest.GetDatagram();
                                    serialCommunicator.Send(request);  
                                }

                                if(modusTime>3) 
                                {
                                    //Kein ConnectionSetup-Reply
                                    unicom.AppendToLogFile(remoteEndPoint+"No UniCom connection setup reply received from client");
                                    CloseConnection();
                                    return;
                                }
                                break;
                            }

                            case ConnectionModi.WAITING_FOR_ALIVE_REPLY:
                                // More than one tick without an alive reply closes the connection,
                                // but only for a peer that reported using UniCom.
                                if(modusTime>1 && rhRemoteHost.UsingUniCom==true )
                                {
                                    thrMain=null;
                                    unicom.AppendToLogFile(remoteEndPoint+"Alive reply time out, connection closing");
                                    CloseConnection();
                                    return;
                                }
                                break;
                            case ConnectionModi.WAITING_FOR_ACK:
                            {                            
                                if(modusTime>2)
                                {
                                    // Resends the current datagram every few ticks until
                                    // SendRetries is used up for it, then closes the connection.
                                    if(sendretries>=stSettings.SendRetries) //maximum retries is reached 
                                    {
                                        unicom.AppendToLogFile(remoteEndPoint+"No send retries more to go");
                                        CloseConnection();	// die Verbindung schließen
                                        return;
                                    }

                                    // Zeroing modusTime restarts the wait. With SendRetries 3 a
                                    // datagram is resent up to three times, and the fourth timeout
                                    // closes the connection.
                                    modusTime=0;
                                    sendretries++;
                                    ChangeModus(ConnectionModi.WAITING_FOR_ACK);
                                    unicom.AppendToLogFile(remoteEndPoint+
                                        "Retry to send datagram to remote host (sequence "+
                                        (sdmSendMessageManager.Current.SequenceNumber+1)+" of "+
                                        sdmSendMessageManager.TotalDatagrams+")"); 

                                    // Resends the datagram in sdmSendMessageManager.Current; the
                                    // log counts sequence numbers from 1.
                                    serialCommunicator.Send(sdmSendMessageManager.Current.GetDatagram());
                                                              
                                }
                                break;
                            }
                        }//ENDE switch
                    }

                    //Datagram received;
                    if(quReceivedDatagrams.Count>0)
                        rdpReceivedDatagram=(ReceivedDatagramPacket)quReceivedDatagrams.Dequeue();

                    // Message types this switch does not list are ignored.
                    if(rdpReceivedDatagram!=null)
                    {
                        switch(rdpReceivedDatagram.MessageType)
                        {
                            case MessageTypes.CONNECTION_SETUP_REQUEST:	//Client is trying to set up a connection 
                            {
                                // A setup request from the peer builds the RemoteHost from its
                                // flags, answers with a setup reply and reports the client. Once
                                // the mode is IDLE, the send section can run.
                                rhRemoteHost=new RemoteHost(
                                                        rdpReceivedDatagram,
                                                        null, true);
                                try
                                {
                                    SendDatagramPacket  sdpSendDatagram = new SendDatagramPacket(
                                                                                        stSettings,
                                                                                        rhRemoteHost,
                                                                                        MessageTypes.CONNECTION_SETUP_REPLY);
                                    serialCommunicator.Send(sdpSendDatagram.GetDatagram());
                                    unicom.AppendToLogFile(remoteEndPoint+"Client setup UniCom connection.");
                                    unicom.OnClientConnected(this);	//Callback function                                
                                    ChangeModus(ConnectionModi.IDLE);
                                }
                                catch(Exception ex)
                                {
                                    unicom.AppendToLogFile(remoteEndPoint+"Error client connecting to remote host"+ex.Message);
                                }
                                break;
                            }
               
                            case MessageTypes.CONNECTION_SETUP_REPLY:	//Server has accepted client's connection setup request
                            {
                                // The peer's reply completes a setup started here; the connection
                                // becomes IDLE and UniCom is told it is established.
                                rhRemoteHost=new RemoteHost(
                                                        rdpReceivedDatagram,
                                                        null, false);
                                             
                                unicom.AppendToLogFile(remoteEndPoint+"UniCom connection Established.");
                                unicom.OnConnectionEstablished(this);	//Callback function                            
                                ChangeModus(ConnectionModi.IDLE);

                                break;
                            }

                            case MessageTypes.DATA:			//Daten wurden empfangen
                            {
                                
                                try
                                {
                                    // Data datagrams go to the reassembler, and once the whole
                                    // message is in, it is passed to UniCom.
                                    rmmReceivedMessageManager.SetNextDatagram(rdpReceivedDatagram);
                                    if(rmmReceivedMessageManager.MessageIsComplete())
                                    {
                                        //Message successfully received;
                                        byte[] message=rmmReceivedMessageManager.GetData();
                                        unicom.OnUniComMessageReceived(this, message);
                                        unicom.AppendToLogFile(remoteEndPoint+"Message received. "+message.Length+" bytes.");
                                    }
                                    nAck= rdpReceivedDatagram.DatagramID;
                                }
                                catch(Exception ){}
                                
                                // An acknowledgement is sent even when handling threw; it then
                                // carries the previous nAck value instead of this datagram's id.
                                SendDatagramPacket sdpAck= new SendDatagramPacket( null, stSettings, rhRemoteHost, 
                                    MessageTypes.ACKNOWLEDGEMENT,0, true);
                                sdpAck.SetDataGramID((byte)nAck); 
                                buf= sdpAck.GetDatagram();
                                serialCommunicator.Send(buf);
                                break;
                            }
                            case MessageTypes.ACKNOWLEDGEMENT:     //ACK
                            {
                                // An ACK whose id differs from the datagram in flight is not
                                // recorded; an ACK with that id is sent back instead.
                                if(sdpSendDatagramPacket!=null && sdpSendDatagramPacket.DatagramID!=rdpReceivedDatagram.DatagramID)
                                {
                                    SendDatagramPacket sdpAck= new SendDatagramPacket( null, stSettings, rhRemoteHost, 
                                        MessageTypes.ACKNOWLEDGEMENT,0, true);
                                    sdpAck.SetDataGramID(rdpReceivedDatagram.DatagramID); 
                                    buf= sdpAck.GetDatagram();
                                    serialCommunicator.Send(buf);
                                    break;
                                }
                                // Recorded for the send section below, which moves on only when
                                // this id matches the datagram in flight.
                                receivedACKDatagramID=rdpReceivedDatagram.DatagramID;
                                break;
                            }

                            case MessageTypes.CLOSE_CONNECTION:  //close connection
                                if(remoteHostHasSetup==false)					
                                {
                                    CloseConnection();
                                    return;
                                }
                                else
                                {
                                    CloseConnection();
                                    return;
                                }
                    
                        
                            case MessageTypes.CONNECTION_IS_ALIVE_REPLY:
                                ChangeModus(ConnectionModi.IDLE);
                                break;

                            
                            // Answers the peer's alive request without changing the mode.
                            case MessageTypes.CONNECTION_IS_ALIVE_REQUEST: //Datagramm received with message:Is connection alive
                                SendDatagramPacket sdpAICR= new SendDatagramPacket(
                                                                                stSettings,
                                                                                rhRemoteHost, 
                                                                                MessageTypes.CONNECTION_IS_ALIVE_REPLY);
                                serialCommunicator.Send(sdpAICR.GetDatagram());
                                break;
                  
                        }
                        // One received datagram is handled per wake-up; the next waits in the queue.
                        rdpReceivedDatagram=null;
                    }	//Datagram received

                    //Ready to send datagrams
                    if(rhRemoteHost!=null && 
                        (cmModus==ConnectionModi.IDLE || cmModus==ConnectionModi.WAITING_FOR_ACK))
                    {
                        // Sending runs only with a known peer in IDLE or WAITING_FOR_ACK. When the
                        // ACK matches the datagram in flight, the next datagram is sent and
                        // awaited. A null from GetNextDatagram means the whole message got
                        // through.
                        if(sdpSendDatagramPacket!=null && sdpSendDatagramPacket.DatagramID==receivedACKDatagramID)	//ACK received
                        {
                            ChangeModus(ConnectionModi.IDLE);
                            sendretries=0;
                            if((sdpSendDatagramPacket=sdmSendMessageManager.GetNextDatagram())==null)	//message successfully sent
                            {
                                // The message is removed from quMessages only after it is
                                // reported. Until then it stays queued, so OnConnectionLost still
                                // receives it if the link fails midway.
                                ttl=0;
                                ChangeModus(ConnectionModi.IDLE);
                                unicom.AppendToLogFile(remoteEndPoint+
                                    "Message("+((UniComMessage)quMessages.Peek()).messageID+
                                    ") sent. "+((UniComMessage)quMessages.Peek()).data.Length+" bytes.");						
                                    
                                unicom.OnUniComMessageSent(this, ((UniComMessage)quMessages.Peek()).messageID);
                                quMessages.Dequeue();
                                sdmSendMessageManager=null;
                            }
                            else
                            {
                                if(stSettings.DebugMode)
                                unicom.AppendToLogFile(remoteEndPoint+
                                    "Sending datagram to remote host (sequence "+
                                    (sdpSendDatagramPacket.SequenceNumber+1)+" of "+
                                    sdmSendMessageManager.TotalDatagrams+")"); 
                                serialCommunicator.Send(sdpSendDatagramPacket.GetDatagram());
                                ChangeModus(ConnectionModi.WAITING_FOR_ACK);
                            }
                        }


                        // A new message starts only when none is in progress. It is peeked rather
                        // than dequeued, split up by SendMessageManager, and its first datagram is
                        // sent.
                        if(sdmSendMessageManager==null && quMessages.Count>0)		//starting to send the next datagram
                        {
                            sdmSendMessageManager = new SendMessageManager(((UniComMessage)quMessages.Peek()).Data, stSettings, rhRemoteHost, true);
                            sdpSendDatagramPacket = sdmSendMessageManager.GetNextDatagram();
                            if(stSettings.DebugMode)
                                unicom.AppendToLogFile(remoteEndPoint+
                                "Sending datagram to remote host (sequence "+
                                (sdpSendDatagramPacket.SequenceNumber+1)+" of "+
                                sdmSendMessageManager.TotalDatagrams+")"); 
                            serialCommunicator.Send(sdpSendDatagramPacket.GetDatagram());

                            ChangeModus(ConnectionModi.WAITING_FOR_ACK);
                        }
                      
                        // If a manager exists but no datagram is in flight, its current datagram
                        // is sent again.
                        if(sdpSendDatagramPacket==null && sdmSendMessageManager!=null)			
                        {
                            if(sdmSendMessageManager!=null)
                            if((sdpSendDatagramPacket=sdmSendMessageManager.Current)!=null) //restart sending the last datagram
                            {
                                if(stSettings.DebugMode)
                                    unicom.AppendToLogFile(remoteEndPoint+
                                    "Restarting sending datagram to remote host (sequence "+
                                    (sdpSendDatagramPacket.SequenceNumber+1)+" of "+
                                    sdmSendMessageManager.TotalDatagrams+")"); 
                                serialCommunicator.Send(sdpSendDatagramPacket.GetDatagram());
                                ChangeModus(ConnectionModi.WAITING_FOR_ACK);
                            }
                        }

                    }	
                }//while//
      
            }   //try
            catch(ThreadAbortException ) {}
            catch(Exception )
            {
                // Any other exception in the loop closes the connection; the abort from
                // CloseConnection is caught separately and does not lead here.
                CloseConnection();
            }
        
        }	//Main-Thread


        //==================================================================
        // Callback function            
        //==================================================================
        internal void OnDatagramReceived(ReceivedDatagramPacket rdp)
        {
            // Queued; MainThread handles it after the semaphore wakes it.
            quReceivedDatagrams.Enqueue(rdp);
            semMain.Release();

        }

        //==================================================================
        // interface
        //==================================================================
        public override void SendMessage(UniComMessage um)
        {
            // Messages are sent in queue order; the release wakes MainThread so sending can start
            // without waiting for the timer.
            quMessages.Enqueue(um);
            semMain.Release();
        }

        public override void CloseConnection()
        {
            // DISCONNECTING is set before anything else. A second call, from another thread or
            // from the callbacks below, sees it, restores the previous mode and returns.
            ConnectionModi modus=cmModus;
            ChangeModus(ConnectionModi.DISCONNECTING);
            if(modus==ConnectionModi.DISCONNECTING||modus==ConnectionModi.DISCONNECTED)
            {
                ChangeModus(modus);
                return;
            }
                
            try
            {
                // The close datagram is sent on a best-effort basis; a send failure does not stop
                // the shutdown.
                serialCommunicator.Send(new SendDatagramPacket(stSettings,
                                                        rhRemoteHost,
                                                        MessageTypes.CLOSE_CONNECTION).GetDatagram() );
              }
            catch (Exception ){}

            

            // The mode before the close decides which event is raised.
            switch (modus)
            {
                // A failed setup started here is reported as a failed connection, and a missing
                // setup request from the peer as an error. Any other mode is reported as a lost
                // connection, which hands back the unsent messages.
                case ConnectionModi.CREATING_UNICOM_CONNECTION:
                    //callback
                    unicom.OnConnectionEstablishedFailed(this); 
                    unicom.AppendToLogFile(remoteEndPoint+"Creating connection failed");
                    break;
                case ConnectionModi.WAITING_FOR_UNICOM_CONNECTION_SETUP_MESSAGE:
                    //callback
                    unicom.OnError(new UniComError(ErrorCodes.CLIENT_CONNECTION_SETUP_FAILED, "Client connection setup failed"));
                    break;
                default:
                        //callback connection is lost
                        unicom.OnConnectionLost(this, this.quMessages); // this.quMessages is used to return remnant messages
                        unicom.AppendToLogFile(remoteEndPoint+"Connection lost");
                        break;
            }




            
            // The type check is exact. A SerialPortMonitor passed in is not closed but told the
            // connection is lost; a communicator created here is closed.
            if(serialCommunicator.GetType() == typeof(SerialPortMonitor))
            {
                ((SerialPortMonitor)serialCommunicator).OnConnectionLost();
            }
            else
            {
                serialCommunicator.Close();
            }

            // DISCONNECTED is set before the abort, since aborting the calling thread would skip
            // any later line.
            ChangeModus(ConnectionModi.DISCONNECTED);
            try
            {
                // When called from MainThread itself, the abort ends that thread here, and
                // MainThread's handler for ThreadAbortException catches it.
                thrMain.Abort();
            }
            catch(Exception){}
        }



    }	//class
    
}	//namespace
