/*
 * Sets up a dial-up RAS link and then runs the TCP/IP connection over it. The constructor writes a
 * phonebook entry with a random name and dials it asynchronously on one thread. A second
 * controller thread checks the connection mode once a second, redials after a timeout, and removes
 * the entry and the link once the mode reaches DISCONNECTING or DISCONNECTED. RAS reports progress
 * through OnDialNotify1. On RASCS_Connected, OnRasConnectionEstablished reads the server's IP
 * address from the PPP projection, stores it in the settings and starts the main thread. Failures
 * on every path raise onCloseConnection, which is wired to CloseConnection.
 */
using System;
using System.Threading;
using System.Net.Sockets;
using System.Collections;
using System.Runtime.InteropServices;
using UniCom.Datagram;
using UniCom.RAS;



namespace UniCom
{
    /// <summary>
    /// Zusammenfassung für RasConnection.
    /// </summary>
    internal class RasConnection:TCPIPConnection
    {   
       //--------------------------------------------------------------
        // Konstruktor
        //--------------------------------------------------------------
        internal RasConnection(UniCom unicom, Settings stSettings):base(unicom, stSettings)
        {
            // The entry name is "UniCom " plus a whole number from 0 to 99999; for NextDouble
            // 0.123456 it becomes "UniCom 12345". The "UniCom" prefix is what
            // OnRasConnectionEstablished uses to find and delete the entries of other instances.
            rasEntryName= "UniCom "+(int)(new Random().NextDouble()*100000);
            // Starts with no ticket; OnRasConnectionEstablished releases one when the link is up.
            semRasConnectionSetup = new Semaphore(0);
            remoteEndPoint = "RH: Creating RAS connection:";
            // Pads the log prefix so columns line up: a prefix shorter than 24 characters gets two
            // tabs and a longer one gets one tab. This 28-character text gets one tab.
            remoteEndPoint+= (remoteEndPoint.Length<24)?"\t\t":"\t";
            // Kept in a field so the callback delegate stays reachable while native RAS code calls
            // it during the asynchronous dial.
            DialNotifyDelegate=new RasDialFunc1(this.OnDialNotify1);

            // Registered before either thread starts, because both threads and the dial callback
            // raise onCloseConnection on failure, and raising an event that has no handler would
            // throw.
            onCloseConnection += new OnCloseConnection(CloseConnection);

            //Create RAS connection
            thrCreateRasConnection = new Thread(new ThreadStart(this.CreateRasConnectionThread));
            thrCreateRasConnection.Start();

            // RAS-Controller
            Thread thrRASController = new Thread(new ThreadStart(this.RASControllerThread));
            // Not kept in a field; the controller ends itself by returning once the connection
            // reaches a disconnecting mode.
            thrRASController.Start();    
 
        }   //Konstruktor


        //--------------------------------------------------------------
        // Destructor
        //--------------------------------------------------------------
        ~RasConnection()
        {            
            // Hangs up a link that was never closed through the controller thread, so the dial-up
            // line is not left open.
            if(hrasconn!=IntPtr.Zero)
            {
                Ras.RasHangUp(hrasconn);
                hrasconn=IntPtr.Zero;
            }
        }   //Destructor


        //--------------------------------------------------------------
        // Protected members
        //--------------------------------------------------------------
        protected IntPtr hrasconn=IntPtr.Zero;
        protected event OnCloseConnection onCloseConnection;

        
        //--------------------------------------------------------------
        // Private members
        //--------------------------------------------------------------
         private RasEntry reRasEntry;
        private Thread thrCreateRasConnection;
        private RasDialFunc1 DialNotifyDelegate;
        private Semaphore semRasConnectionSetup;
        private string rasEntryName;
        private int redials=0;
        private int rasModusTime=0;

        private void CreateRasConnectionThread()
        {
            // On a redial, the previous link is hung up and its entry deleted before a fresh entry
            // is written under the same name.
            if(hrasconn!=IntPtr.Zero)
            {
                Ras.RasHangUp(hrasconn);
                hrasconn=IntPtr.Zero;
            }

            try
            {
                // Deleting fails when the entry does not exist yet, as on the first dial; that
                // failure is ignored.
                RasEntry.DeleteEntry(rasEntryName); 
            }
            catch(Exception){}

            Thread.CurrentThread.Priority=ThreadPriority.BelowNormal;
            // Entering CREATING_RAS_CONNECTION makes the controller thread count its dial timeout.
            ChangeModus(ConnectionModi.CREATING_RAS_CONNECTION);
            reRasEntry=new RasEntry(rasEntryName, stSettings.RASLocalPhoneNumber , stSettings.RASDeviceType , stSettings.RASDeviceName );
            reRasEntry.NetProtocols = EntryProtocols.RASNP_Ip;
            reRasEntry.Options=(EntryOptions)stSettings.RASOptions;
            // TTL from the settings becomes the entry's idle-disconnect time in seconds.
            reRasEntry.IdleDisconnectSeconds=stSettings.TTL;
            // Alternate phone numbers are added only when the settings list any.
            if(stSettings.rasAlternateTelephonenumber.Count>0)
            {
                ArrayList alternateNumbers=reRasEntry.AlternateNumbers;
                alternateNumbers.AddRange(stSettings.rasAlternateTelephonenumber);
            }

            RasEntry.SetEntry(reRasEntry);            
            try
            {


                RASDIALPARAMS rdpParams = new RASDIALPARAMS(); 
                rdpParams.szEntryName=rasEntryName;
                rdpParams.szDomain=stSettings.RASDomain;
                rdpParams.szUserName=stSettings.RASUserName;
                rdpParams.szPassword=stSettings.RASPassword;

                // RasDial expects the handle variable to be zero in order to start a new
                // connection; it writes the new handle into hrasconn.
                hrasconn=(IntPtr)0;
                // With notifier type 1 and a callback, RasDial returns at once and reports
                // progress through OnDialNotify1. A nonzero immediate error goes to RasCheck. A
                // RasException from this block removes the entry, logs the message and closes the
                // connection.
                uint error=Ras.RasDial(null, null,rdpParams,1,DialNotifyDelegate, ref hrasconn );
                Ras.RasCheck(error);
            }
            catch(RasException re)
            {
                RasEntry.DeleteEntry(rasEntryName);
                unicom.AppendToLogFile(remoteEndPoint+"Ras exception: "+re.Message);
                onCloseConnection();
                return;
            }
        }

        private void RASControllerThread()
        {
            try
            {
                while(true)
                {
                    // rasModusTime counts the seconds of this loop. It is reset on each redial and
                    // whenever OnDialNotify1 reports RASCS_ConnectDevice.
                    switch (cmModus)
                    {
                        case ConnectionModi.CREATING_RAS_CONNECTION:
                            // After more than 80 seconds in CREATING_RAS_CONNECTION, a new dial
                            // thread starts while redials remain. With RASRedials 2 the number is
                            // dialed three times in all before the connection closes.
                            if(rasModusTime>80)
                            {
                                if(redials<stSettings.RASRedials)
                                {
                                    redials++;
                                    rasModusTime=0;
                                    unicom.AppendToLogFile(remoteEndPoint+ "Retrying to connect using RAS. Retry "+redials);
                                    new Thread(new ThreadStart(this.CreateRasConnectionThread)).Start();
                                }
                                else
                                {
                                    onCloseConnection();
                                }

                            }
                            break;
                        // Both disconnecting modes end the controller: the entry and the link are
                        // removed, RAS_DISCONNECTED is set, and the thread returns.
                        case ConnectionModi.DISCONNECTING:    
                        case ConnectionModi.DISCONNECTED:
                        {
                            try
                            {
                                RasEntry.DeleteEntry(rasEntryName); 
                            }
                            catch(Exception)
                            {
                               
                            }

                            if(hrasconn!=IntPtr.Zero)
                            {
                                Ras.RasHangUp(hrasconn);
                                hrasconn=IntPtr.Zero;
                                unicom.AppendToLogFile(remoteEndPoint+ "RAS closed");
                            }
                            ChangeModus(ConnectionModi.RAS_DISCONNECTED);
                            return;
                        }
                    }
                    Thread.Sleep(1000);
                    rasModusTime++;
                }
                
            }
            catch(Exception) {}
        }

        private void OnRasConnectionEstablished()
        {
            // Removes the phonebook entries of other instances, recognised by the "UniCom" prefix,
            // and leaves this connection's own entry in place.
            string[] rasEntries = RasEntry.GetEntryNames();
            for(int i=0;i<rasEntries.Length;i++)
            {
                if(rasEntries[i]!=rasEntryName&&rasEntries[i].StartsWith("UniCom") )
                {
                    RasEntry.DeleteEntry(rasEntries[i]);
                }
            }

            // The release comes before the switch to CREATE_CONNECTION, so a thread waiting on the
            // setup semaphore is let through as the dial completes.
            semRasConnectionSetup.Release();
            ChangeModus(ConnectionModi.CREATE_CONNECTION);
            
            RASPPPIP pppip= new RASPPPIP();
            // The size goes both into the structure's dwSize field and into the buffer-size
            // argument, because the projection call reads both.
            pppip.dwSize=Marshal.SizeOf(typeof(RASPPPIP));
            int lseIP=Marshal.SizeOf(typeof(RASPPPIP));
            Ras.RasCheck(Ras.RasGetProjectionInfo(hrasconn,32801,ref pppip,ref lseIP));
            
            // The server's address on the PPP link is stored as the remote address in the
            // settings, and the log prefix is then rebuilt from that address and the remote port.
            stSettings.SetRemoteIPAddress(pppip.szServerIpAddress);

            unicom.AppendToLogFile(remoteEndPoint+ "Ras connection created");
            remoteEndPoint= "RH: "+stSettings.RemoteIPAddress.ToString()+":"+stSettings.RemotePort+"(RAS)";
            remoteEndPoint+= (remoteEndPoint.Length<24)?"\t\t":"\t";

            //Main-Thread                                                                                                         
            thrMain=new Thread(new ThreadStart (this.MainThread));
            thrMain.Start();//Main-Thread
           

        }
        //=================================================================================
        // function name    :   OnDialNotify1
        // description      :   Ras callback function
        // parameters       :   hrasconn
        //                  :   unMsg
        //                  :   rascs
        //                  :   dwError
        //                  :   dwExtendedError
        // return           :   VOID
        //=================================================================================
        private void OnDialNotify1(IntPtr hrasconn, uint unMsg, RasConnectionStates rascs, uint dwError, uint dwExtendedError)
        {
            string strRasConnectionState="";
            // Errors fall into three groups. A busy port or no answer is retried by the controller
            // thread while redials remain. Authentication and account failures close the
            // connection at once. Any other code is only logged.
            if(dwError!=0)
            {
                strRasConnectionState = "Ras error: "+RasException.Code2RasErrorMessage(dwError);
                switch(dwError)
                {
                    case (uint)Ras.Error.ERROR_PORT_NOT_AVAILABLE:	// 633
                    case (uint)Ras.Error.ERROR_NO_ANSWER:	//676
                    {
                        // Nothing is redialed here; the controller thread starts the next dial
                        // when its timeout runs out.
                        if(redials<stSettings.RASRedials)
                            unicom.AppendToLogFile(remoteEndPoint+strRasConnectionState+ " Trying to reconnect.");
                        else
                        {
                            unicom.AppendToLogFile(remoteEndPoint+strRasConnectionState+ " Creating RAS connection failed.");
                            onCloseConnection();
                        }
                        break;
                    }
                    
                    
                    case (uint)Ras.Error.ERROR_AUTHENTICATION_FAILURE		:	// 646
                    case (uint)Ras.Error.ERROR_PASSWORD_EXPIRED		:		// 647
                    case (uint)Ras.Error.ERROR_NO_DIALIN_PRIVILEGE	:		//648
                    case (uint)Ras.Error.ERROR_ACCT_DISABLED		:		// 649
                    case (uint)Ras.Error.ERROR_REMOTE_DISCONNECTION	:		//691
                    {
                        unicom.AppendToLogFile(remoteEndPoint+strRasConnectionState+ " Creating RAS connection failed.");
                        onCloseConnection();
                        break;
                    }

                    default:
                    {
                        unicom.AppendToLogFile(remoteEndPoint+strRasConnectionState+ " ("+dwError+")");
                        break;
                    }
                }
            }
            else
            {
                strRasConnectionState=rascs.ToString();
                unicom.AppendToLogFile(remoteEndPoint+ "Ras state: "+strRasConnectionState);            
            }
            // This switch also runs for error reports, keyed on the state passed with them.
            switch(rascs)
            {
                case RasConnectionStates.RASCS_Connected:
                {
                    OnRasConnectionEstablished();         
                    break;
                } 

                case RasConnectionStates.RASCS_ConnectDevice:
                {
                    // Restarts the controller's 80-second dial timeout each time a device
                    // connects.
                    rasModusTime=0;
                    break;
                }

                case RasConnectionStates.RASCS_Disconnected:
                {
                    // A link that drops after connecting closes the connection through the same
                    // event.
                    onCloseConnection();     
                    break;
                }
            }

        }



    }   //class
}   //namespace
