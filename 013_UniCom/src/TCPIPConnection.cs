/*
 * Runs one TCP link between UniCom and a remote host, either dialling out when no socket is given
 * or serving a socket that was already accepted. One worker thread, MainThread, waits on semMain;
 * the socket callbacks for connect, send and receive each release it so that the loop wakes. On
 * each wake the loop runs a timer tick, parses buffered bytes into datagrams, and moves queued
 * messages out one datagram at a time, waiting for each acknowledgement. Failures go through
 * onReconnect, and endings go through onCloseConnection. Both events are bound to Reconnect and
 * CloseConnection in the constructor and share cmModus, ttl and modusTime.
 */
using System;
using System.Threading;
using System.Net.Sockets;
using UniCom.Datagram;

namespace UniCom
{
	/// <summary>
	/// The TCPIPConnection class describes a TCPIPConnection between UniCom and a device.
	/// A connection class binds a network connection and a device to UniCom.
	/// </summary>
	internal class TCPIPConnection : Connection
	{
		/// <summary>
		/// Event called if the connection must be closed.
		/// </summary>
		protected event OnCloseConnection onCloseConnection;

		/// <summary>
		/// The event for reconnecting.
		/// </summary>
		protected event OnReconnect onReconnect;
		/// <summary>
		/// Network connection to the remote host.
		/// </summary>
		internal Socket sockRemoteHost;

		/// <summary>
		/// the worker thread to send messages.
		/// </summary>
		protected Thread thrMain;

		/// <summary>
		/// Semaphore to monitor network tasks.
		/// </summary>
		protected Semaphore semMain;

		/// <summary>
		/// Number of bytes in buffer waiting to be parsed. OnDataReceived adds to it, and
		/// MainThread resets or shrinks it as datagrams are consumed.
		/// </summary>
		protected int size = 0;

		/// <summary>
		/// Remote end point of this connection.
		/// </summary>
		internal string RemoteIpAddress
		{
			get
			{
				// The value is the log prefix built in MainThread, such as "RH: " plus the
				// endpoint and one or two tabs, not a bare address.
				return this.remoteEndPoint;
			}
		}

		/// <summary>
		/// Tries to reconnect after the network connection to the remote host was lost.
		/// </summary>
		private void Reconnect()
		{			
			// A remote host that does not use UniCom is never reconnected; the link is closed at
			// once.
			if (this.rhRemoteHost != null && !this.rhRemoteHost.UsingUniCom)
			{
				this.onCloseConnection();
				return;
			}

			// A close already in progress wins over a reconnect, so CloseConnection can report the
			// old mode.
			if (this.cmModus == ConnectionModi.DISCONNECTING || 
				this.cmModus == ConnectionModi.CLOSING_RAS_CONNECTION)
			{
				this.onCloseConnection();
				return;
			}

			// A reconnect is already running or the link is down. Returning here keeps several
			// failing callbacks from each starting a new worker thread.
			if (this.cmModus == ConnectionModi.RECONNECTING
				|| this.cmModus == ConnectionModi.DISCONNECTED
				|| this.cmModus == ConnectionModi.WAITING_FOR_CLIENT_RECONNECT
				|| this.cmModus == ConnectionModi.RECONNECTING_CREATING_NETWORK_CONNECTION
				|| this.cmModus == ConnectionModi.RECONNECTING_CREATING_UNICOM_CONNECTION
				|| this.cmModus == ConnectionModi.DISCONNECTED_AND_RECONNECTED_BY_CLIENT)
			{
				return;
			}

			try
			{
				// The worker is stopped unless Reconnect runs on it, for example from the
				// alive-reply timeout, which returns by itself afterwards.
				if (this.thrMain != null && this.thrMain != Thread.CurrentThread)
				{
					this.thrMain.Abort();
				}
			}
			catch (Exception)
			{
			}
			this.ChangeModus(ConnectionModi.RECONNECTING);
			try
			{
				// The old socket is discarded. A null socket is what makes the new MainThread dial
				// instead of waiting on an accepted connection.
				this.sockRemoteHost.Close();
				this.sockRemoteHost = null;
			}
			catch (Exception)
			{
				this.sockRemoteHost = null;
			}

			// On the accepting side this host cannot dial back. It waits four seconds for the
			// client to reconnect on a new socket, then closes this object.
			if (this.remoteHostHasSetup)
			{
				this.unicom.AppendToLogFile(this.remoteEndPoint + "Waiting for client reconnect");
				this.ChangeModus(ConnectionModi.WAITING_FOR_CLIENT_RECONNECT);
				Thread.Sleep(4000);
				this.onCloseConnection();
				return;
			}

			// Clearing rhRemoteHost stops the send path until the reconnection handshake sets it
			// again. The new thread sees RECONNECTING and sends RECONNECTION_SETUP_REQUEST with
			// remoteConnectionID once the connection is made.
			this.rhRemoteHost = null;
			this.unicom.AppendToLogFile(this.remoteEndPoint + "Connection lost, trying to reconnect");
			this.thrMain = new System.Threading.Thread(new ThreadStart(this.MainThread));
			this.thrMain.Start();
		}

		/// <summary>
		/// Constructs a TCPIPConnection setting up a network connection making this the connecting host.
		/// </summary>
		/// <param name="unicom">the calling UniCom object.</param>
		/// <param name="stSettings">The settings for this TCPIPConnection.</param>
		protected TCPIPConnection(UniCom unicom, Settings stSettings)
			: base(unicom, stSettings)
		{
			// Routing close and reconnect through events lets the worker and the socket callbacks
			// use one entry point for each.
			this.onCloseConnection += new OnCloseConnection(this.CloseConnection);
			this.onReconnect += new OnReconnect(this.Reconnect);

			// Both checks only log a warning. Values out of range are still used as given.
			if (stSettings.TTL < 20)
			{
				unicom.AppendToLogFile("Warning: Time To Life (TTL) too low. TTL should be at least 20 seconds.");
			}
			if (stSettings.AliveCyclusTime < 5 || stSettings.AliveCyclusTime > 60)
			{
				unicom.AppendToLogFile("Warning: Alive Cyclus Time should be >= 5 or <= 60 ");
			}
			this.remoteHostHasSetup = false;

            this.semMain = new Semaphore(1, 9990000);
		}

		/// <summary>
		/// Creates a TCPIPConnection with a remote host, used in server mode.
		/// </summary>
		/// <param name="unicom">the calling UniCom object.</param>
		/// <param name="sockRemoteHost">the existing network connection to the remote host.</param>
		/// <param name="stSettings">The settings for this TCPIPConnection.</param>
		internal TCPIPConnection(UniCom unicom, Socket sockRemoteHost, Settings stSettings)
			: this(unicom, stSettings)
		{
			// With no socket, this object dials RemoteIPAddress and RemotePort from the settings.
			// With a socket, the remote host made the connection and must send the setup request.
			if (sockRemoteHost == null)
			{
				this.remoteHostHasSetup = false;
				this.ChangeModus(ConnectionModi.CREATE_CONNECTION);
			}
			else
			{
				this.remoteHostHasSetup = true;
			}

			this.sockRemoteHost = sockRemoteHost;

			// The worker starts at once, so the mode must be set before it reads cmModus.
			this.thrMain = new Thread(new ThreadStart(this.MainThread));
			this.thrMain.Start();
		}

		/// <summary>
		/// Gets the connection modus of this TCPIPConnection.
		/// </summary>
		internal ConnectionModi ConnectionModus
		{
			get
			{
				return this.cmModus;
			}
		}
        
		/// <summary>
		/// Receive buffer. A receive fills at most half of it per call, and data left over after
		/// parsing stays at its start.
		/// </summary>
		protected byte[] buffer = new byte[17000];
		/// <summary>
		/// ID the remote host sent in its setup reply. It is sent back in
		/// RECONNECTION_SETUP_REQUEST so the other side can match the new socket to the old
		/// connection.
		/// </summary>
		protected string remoteConnectionID = "";
		/// <summary>
		/// The main thread in charge of outgoing messages.
		/// </summary>
		protected void MainThread()
		{
			// Worker loop for one socket. It either waits for a setup message on an accepted
			// socket or starts an asynchronous connect, then handles ticks, parsing and sending
			// until it returns or fails. Socket and disposed errors trigger a reconnect. Other
			// errors end the thread without one.
			Thread.CurrentThread.Priority = ThreadPriority.BelowNormal;
			if (this.sockRemoteHost != null)
			{
				if (this.sockRemoteHost.RemoteEndPoint != null)
				{
					this.remoteEndPoint = "RH: " + this.sockRemoteHost.RemoteEndPoint.ToString();
					// Pads the log prefix to a column: a prefix of 17 characters gets two tabs,
					// and one of 24 or more gets one.
					this.remoteEndPoint += this.remoteEndPoint.Length < 24 ? "\t\t" : "\t";
				}
				this.unicom.AppendToLogFile(this.remoteEndPoint + "Client setup network connection.");
				this.ChangeModus(ConnectionModi.WAITING_FOR_UNICOM_CONNECTION_SETUP_MESSAGE);
				this.unicom.AppendToLogFile(this.remoteEndPoint + "Waiting for UniCom connection setup request.");
			}
			else
			{
				this.rhRemoteHost = null;
				// An existing prefix is kept, so logs after a reconnect show the same endpoint.
				if (this.remoteEndPoint == null || this.remoteEndPoint == "")
				{
					this.remoteEndPoint = "RH: " + this.stSettings.RemoteIPAddress + ":" + this.stSettings.RemotePort;
					this.remoteEndPoint += this.remoteEndPoint.Length < 24 ? "\t\t" : "\t";
				}
				
				// RECONNECTING is set only by Reconnect, so this branch tells OnConnectionCreated
				// to send a reconnection request instead of a fresh setup request.
				if (this.cmModus == ConnectionModi.RECONNECTING)
				{
					this.ChangeModus(ConnectionModi.RECONNECTING_CREATING_NETWORK_CONNECTION);
					this.unicom.AppendToLogFile(this.remoteEndPoint + "Creating network connection to remote host. (Reconnecting)");
				}
				else
				{
					this.ChangeModus(ConnectionModi.CREATING_NETWORK_CONNECTION);
					this.unicom.AppendToLogFile(this.remoteEndPoint + "Creating network connection to remote host. ");
				}

				this.sockRemoteHost = new Socket(System.Net.Sockets.AddressFamily.InterNetwork,
					System.Net.Sockets.SocketType.Stream,
					System.Net.Sockets.ProtocolType.Tcp);
					
				// OnConnectionCreated completes the connect, sends the setup request and releases
				// semMain.
				System.Net.IPEndPoint iep = new System.Net.IPEndPoint(this.stSettings.RemoteIPAddress, 
					this.stSettings.RemotePort);

				//Begin the creating of a network TCPIPConnection
				this.sockRemoteHost.BeginConnect(iep, new AsyncCallback(this.OnConnectionCreated), 
					this.sockRemoteHost);
			}
			
			// Size of buffer when the last receive was started. Parsing and a new receive happen
			// only after size has changed from it, so a receive is not started twice for the same
			// data.
			int icheckBufferSize = -1;
			// Offset in buffer where the next receive writes, equal to the bytes kept from an
			// incomplete or leftover datagram.
			int sizeBeforeStart = 0;

			// Used to detect a DATA datagram sent again because our acknowledgement was lost.
			int lastReceivedDatagramID = -1;
			int lastChecked = 0;

			int retries = 0;

			// Datagram of the current message now awaiting an acknowledgement. It is local, so a
			// thread started by Reconnect begins with null and resumes from the send manager's
			// Current.
			SendDatagramPacket sendDatagram = null;

			DateTime sendTimer = DateTime.Now.Add(new TimeSpan(0, 0, 0, 2, 0));
			bool timedOut = false;

			try
			{
				while (true)
				{
					// Waits up to 2000 ms for a callback or SendMessage to release the semaphore.
					timedOut = this.semMain.Acquire(2000);

					// A timer tick runs when Acquire returns false or when two seconds have passed
					// since the last tick. ttl and modusTime count these ticks, not seconds.
					if(!timedOut || DateTime.Now.CompareTo(sendTimer) >= 0)
					{
						sendTimer = DateTime.Now.Add(new TimeSpan(0, 0, 0, 2, 0));
						
						this.ttl ++;
						this.modusTime ++;

						// if a remote host created this connection and TTL is in
						// the second half than send a alive request to remote host.
						if ((rhRemoteHost != null 
							&& ((this.ttl + 1) % ((stSettings.AliveCyclusTime / 2) + 1) == 0) 
							&& this.cmModus == ConnectionModi.IDLE))
						{
							this.ChangeModus(ConnectionModi.WAITING_FOR_ALIVE_REPLY);

							this.SendDatagram(new SendDatagramPacket(null, this.stSettings, this.rhRemoteHost,
								MessageTypes.CONNECTION_IS_ALIVE_REQUEST, 0, true).GetDatagram());
						}

						// if TTL is expired close connection
						if (!remoteHostHasSetup && ttl > (stSettings.TTL / 2) 
							&& this.cmModus == ConnectionModi.IDLE)
						{
							this.unicom.AppendToLogFile(this.remoteEndPoint + "TTL expired");
							this.onCloseConnection();
							return;
						}

						switch (this.cmModus)
						{
							case ConnectionModi.WAITING_FOR_ALIVE_REPLY:
								// More than one tick without CONNECTION_IS_ALIVE_REPLY counts as a
								// lost link. thrMain is cleared so Reconnect does not try to stop
								// this thread.
								if (modusTime > 1 
									&& this.rhRemoteHost.UsingUniCom)
								{
									this.thrMain = null;
									this.unicom.AppendToLogFile(this.remoteEndPoint + "Alive reply time out, connection closing");
									this.onReconnect();
									return;
								}
								break;
							case ConnectionModi.CREATING_NETWORK_CONNECTION:
							case ConnectionModi.RECONNECTING_CREATING_NETWORK_CONNECTION:
								// A network connect that is still pending after more than three
								// ticks is given up, and CloseConnection reports the failed setup.
								if (this.modusTime > 3)
								{
									this.onCloseConnection();
									return;
								}
								break;
							case ConnectionModi.WAITING_FOR_UNICOM_CONNECTION_SETUP_MESSAGE:
								if (this.modusTime > 3)
								{
									this.unicom.AppendToLogFile(this.remoteEndPoint + "No UniCom connection setup request received from remote host");
									this.onCloseConnection();
									return;
								}
								break;
							case ConnectionModi.CREATING_UNICOM_CONNECTION:
							case ConnectionModi.RECONNECTING_CREATING_UNICOM_CONNECTION:
								// lastChecked ensures the request is sent again at most once for
								// each modusTime value. Only the dialling side sends it, and the
								// reconnect variant carries remoteConnectionID.
								if ((lastChecked != this.modusTime) && (this.modusTime != 0) && (this.modusTime % 1 == 0) && !this.remoteHostHasSetup)
								{
									lastChecked = this.modusTime;
									this.unicom.AppendToLogFile(this.remoteEndPoint + "Retry to set up UniCom connection with remote host");
									if (this.cmModus == ConnectionModi.RECONNECTING_CREATING_UNICOM_CONNECTION)
									{
										this.SendDatagram(new SendDatagramPacket(this.unicom.ParseStringToUniChars(this.remoteConnectionID), this.stSettings, 
											null, MessageTypes.RECONNECTION_SETUP_REQUEST, 0, true).GetDatagram());
									}
									else
									{
										this.SendDatagram(new SendDatagramPacket(null, this.stSettings,
											null, MessageTypes.CONNECTION_SETUP_REQUEST, 0, true).GetDatagram());
									}
								}
								if (this.modusTime > 3)
								{
									this.unicom.AppendToLogFile(this.remoteEndPoint + "No UniCom connection setup reply received from client");
									this.onCloseConnection();
									return;
								}
								break;
							case ConnectionModi.WAITING_FOR_ACK:
								// After more than two ticks without an acknowledgement, the
								// current datagram is sent again. Once SendRetries resends have
								// failed, the link is treated as lost.
								if (this.modusTime > 2)
								{
									if (retries >= stSettings.SendRetries)
									{
										this.unicom.AppendToLogFile(this.remoteEndPoint + "No send retries more to go");
										this.onReconnect();
										return;
									}
									this.modusTime = 0;
									retries ++;
									this.ChangeModus(ConnectionModi.WAITING_FOR_ACK);
									this.unicom.AppendToLogFile(this.remoteEndPoint + 
										"Retry to send datagram to remote host (sequence " +
										(this.sdmSendMessageManager.Current.SequenceNumber + 1) +
										" of " + this.sdmSendMessageManager.TotalDatagrams + ")");
									this.SendDatagram(this.sdmSendMessageManager.Current.GetDatagram());
								}
								break;
						}
					}

					// Parsing and a new receive happen only while connected, when size has changed
					// since the last receive started, and not during a reconnect.
					if (this.sockRemoteHost != null && 
						this.sockRemoteHost.Connected && 
						this.size != icheckBufferSize &&
						this.cmModus != ConnectionModi.RECONNECTING)
					{
						try
						{
							ReceivedDatagramPacket recDatagram = null;
							// Parses as long as buffered bytes remain. Each pass yields one
							// datagram or leaves through a break or one of the catch blocks below.
							while (this.size > 0)
							{
								byte[] toCheck = new byte[this.size];
								Array.Copy(this.buffer, 0, toCheck, 0, this.size);
								try
								{
									// Success means the whole buffer was exactly one datagram, so
									// it is emptied.
									recDatagram = new ReceivedDatagramPacket(toCheck);
									
									this.size = 0;
									sizeBeforeStart = 0;
								}
								catch (Exceptions.DataContainsMoreDatagramsException ex)
								{
									// An announced first size that is zero or larger than the data
									// cannot be split, so everything buffered is dropped.
									if (ex.firstDatagramSize <= 0 || ex.firstDatagramSize > this.size)
									{
										this.size = 0;
										sizeBeforeStart = 0;
										break;
									}
									if (this.stSettings.DebugMode)
									{
										this.unicom.AppendToLogFile(this.remoteEndPoint + 
											"Received data contains more datagrams.");
									}
									// Splits off the first datagram and moves the rest to the
									// start of a new buffer. With size 300 and a first datagram of
									// 120, 120 bytes are parsed and 180 remain at offset 0 for the
									// next pass.
									toCheck = new byte[ex.firstDatagramSize];
									Array.Copy(this.buffer, 0, toCheck, 0, ex.firstDatagramSize);

									byte[] lastDat = new byte[this.buffer.Length];
									Array.Copy(this.buffer, ex.firstDatagramSize, lastDat, 0, this.size - ex.firstDatagramSize);
									this.buffer = lastDat;
									this.size -= ex.firstDatagramSize;
									sizeBeforeStart = this.size;
									
									recDatagram = new ReceivedDatagramPacket(toCheck);
								}

								if (this.stSettings.DebugMode)
								{
									this.unicom.AppendToLogFile(this.remoteEndPoint + 
										"Datagram received: " + recDatagram.MessageType.ToString() +
										" (sequence = " + (recDatagram.SequenceNumber + 1) + ")");
								}

								// if connection doesn't waits for connection setup or received datagram is a connection setup request or reconnect request...
								if (this.cmModus != ConnectionModi.WAITING_FOR_UNICOM_CONNECTION_SETUP_MESSAGE ||
									recDatagram.MessageType == MessageTypes.CONNECTION_SETUP_REQUEST ||
									recDatagram.MessageType == MessageTypes.RECONNECTION_SETUP_REQUEST)
								{

									// switch received datagram
									switch (recDatagram.MessageType)
									{
										case MessageTypes.CONNECTION_SETUP_REQUEST:
											if (!this.remoteHostHasSetup)
											{
												// continue goes to the next buffered datagram. A
												// setup request is accepted only on the side that
												// accepted the socket.
												continue;
											}
											// A repeated request gets the same reply without
											// creating a second RemoteHost or raising
											// OnClientConnected again.
											if (this.rhRemoteHost == null)
											{
												this.rhRemoteHost = new RemoteHost(recDatagram, sockRemoteHost, !this.remoteHostHasSetup);
                                                if (this.rhRemoteHost.UsingRAS)
												{
													this.remoteEndPoint = "RH: " + this.sockRemoteHost.RemoteEndPoint.ToString() + "(RAS)";
													this.remoteEndPoint += this.remoteEndPoint.Length < 24 ? "\t\t" : "\t";
												}
												this.unicom.AppendToLogFile(this.remoteEndPoint + "Client setup UniCom connection.");
												this.unicom.OnClientConnected(this);
												this.ChangeModus(ConnectionModi.IDLE);
											}
											else
											{
												this.unicom.AppendToLogFile(this.remoteEndPoint + "Client tries again to setup UniCom connection.");
											}

											// The reply carries this connection's ID as text,
											// which the client keeps as its remoteConnectionID.
											this.SendDatagram(new SendDatagramPacket(this.unicom.ParseStringToUniChars(this.connectionID.ToString()),
												this.stSettings, this.rhRemoteHost, MessageTypes.CONNECTION_SETUP_REPLY, 0, true).GetDatagram());

											break;
										case MessageTypes.CONNECTION_SETUP_REPLY:
											// Only the dialling side takes a setup reply, and only
											// the first one.
											if (this.remoteHostHasSetup || this.rhRemoteHost != null)
											{
												continue;
											}

											remoteConnectionID = this.unicom.ParseUniCharsToString(recDatagram.GetData());

											this.ChangeModus(ConnectionModi.IDLE);
											this.rhRemoteHost = new RemoteHost(recDatagram, this.sockRemoteHost, !this.remoteHostHasSetup);
											this.unicom.AppendToLogFile(this.remoteEndPoint + "UniCom connection Established.");
												
											this.unicom.OnConnectionEstablished(this);
											// Resetting ttl starts the idle timeout from when the
											// connection was established.
											this.ttl = 0;

											break;
										case MessageTypes.RECONNECTION_SETUP_REQUEST:
											// Same rules as a setup request, but the ID of the
											// earlier connection is read from the data and given
											// to OnClientReconnected.
											if (!this.remoteHostHasSetup)
											{
												continue;
											}
											if (this.rhRemoteHost == null)
											{
												this.rhRemoteHost = new RemoteHost(recDatagram, sockRemoteHost, !this.remoteHostHasSetup);
												if (this.rhRemoteHost.UsingRAS)
												{
													this.remoteEndPoint = "RH: " + this.sockRemoteHost.RemoteEndPoint.ToString() + "(RAS)";
													this.remoteEndPoint += this.remoteEndPoint.Length < 24 ? "\t\t" : "\t";
												}
												string idString = this.unicom.ParseUniCharsToString(recDatagram.GetData());
												this.unicom.AppendToLogFile(this.remoteEndPoint + "Client setup UniCom connection. (Reconnecting)");
												int newConnectionID = -1;
												try
												{
													// A non-numeric ID ends this connection, because it
													// cannot be matched to an earlier one.
													newConnectionID = int.Parse(idString);
												}
												catch (Exception)
												{
													this.unicom.AppendToLogFile(this.remoteEndPoint + "Reconnection failed, invalid connection ID (connection ID is not a number)");
													this.onCloseConnection();
													return;
												}
												this.unicom.OnClientReconnected(this, newConnectionID);

												this.ChangeModus(ConnectionModi.IDLE);

											}
											else
											{
												this.unicom.AppendToLogFile(this.remoteEndPoint + "Client tries again to setup UniCom connection. (Reconnection)");
											}
											
											this.SendDatagram(new SendDatagramPacket(this.unicom.ParseStringToUniChars(this.connectionID.ToString()),
												this.stSettings, this.rhRemoteHost, MessageTypes.RECONNECTION_SETUP_REPLY, 0, true).GetDatagram());

											break;
										case MessageTypes.RECONNECTION_SETUP_REPLY:
											// Accepted only by the dialling side while it waits
											// for a reconnection reply. Others are skipped.
											if (this.remoteHostHasSetup || this.cmModus != ConnectionModi.RECONNECTING_CREATING_UNICOM_CONNECTION)
											{
												continue;
											}
											remoteConnectionID = this.unicom.ParseUniCharsToString(recDatagram.GetData());

											this.ChangeModus(ConnectionModi.IDLE);
											this.rhRemoteHost = new RemoteHost(recDatagram, this.sockRemoteHost, !this.remoteHostHasSetup);
											this.unicom.AppendToLogFile(this.remoteEndPoint + "Reconnection Successfull.");

											break;
										case MessageTypes.ACKNOWLEDGEMENT:
											// The send path in this loop compares this ID with the
											// datagram it is waiting on.
											this.receivedACKDatagramID = recDatagram.DatagramID;
											this.ttl = 0;
											break;
										case MessageTypes.DATA:
											this.ttl = 0;
											// A repeated datagram ID is not stored again, but it
											// is still acknowledged below, so a peer whose
											// acknowledgement was lost stops resending.
											if (lastReceivedDatagramID != recDatagram.DatagramID)
											{
												this.rmmReceivedMessageManager.SetNextDatagram(recDatagram);
											}
											lastReceivedDatagramID = recDatagram.DatagramID;
											
											SendDatagramPacket ackDatagram = 
												new SendDatagramPacket(null, this.stSettings, this.rhRemoteHost, 
												MessageTypes.ACKNOWLEDGEMENT, 0, true);
											ackDatagram.SetDataGramID(recDatagram.DatagramID);
											this.SendDatagram(ackDatagram.GetDatagram());

											// The received-message manager collects datagrams
											// until the message is complete. Only then is the
											// whole payload handed to UniCom.
											if (this.rmmReceivedMessageManager.MessageIsComplete())
											{
												byte[] data = this.rmmReceivedMessageManager.GetData();
												this.unicom.AppendToLogFile(this.remoteEndPoint + 
													"Message received. " + data.Length + " bytes.");
												this.unicom.OnUniComMessageReceived(this, data);
											}
											
											break;

										case MessageTypes.CLOSE_CONNECTION:
											this.unicom.AppendToLogFile(this.remoteEndPoint + "Connection closed by remote host");
											this.onCloseConnection();
											return;
										case MessageTypes.CONNECTION_IS_ALIVE_REQUEST:
											this.SendDatagram(new SendDatagramPacket(null, this.stSettings, this.rhRemoteHost,
												MessageTypes.CONNECTION_IS_ALIVE_REPLY, 0, true).GetDatagram());
											break;
										case MessageTypes.CONNECTION_IS_ALIVE_REPLY:
											this.ChangeModus(ConnectionModi.IDLE);
											break;
										default:
											// An unexpected message type discards everything
											// buffered.
											this.size = 0;
											sizeBeforeStart = 0;
											break;
									}
								}
								else
								{
									if (this.stSettings.DebugMode)
									{
										this.unicom.AppendToLogFile(this.remoteEndPoint + 
											"Not connection setup request ucmMessage received. Setup request was expected");
									}
								}
							}
						}
						catch (Exceptions.MessageTypeException ex)
						{
							if (this.stSettings.DebugMode)
							{
								this.unicom.AppendToLogFile(this.remoteEndPoint + ex.Message);
							}
						}
						catch (Exceptions.CRCException ex)
						{
							// A CRC error discards the whole buffer, including any bytes that
							// followed.
							sizeBeforeStart = 0;
							this.size = 0;
							if (this.stSettings.DebugMode)
							{
								this.unicom.AppendToLogFile(this.remoteEndPoint + ex.Message);
							}
						}
						catch (Exceptions.DatagramNotCompleteException ex)
						{
							// An incomplete datagram stays in buffer, and the next receive appends
							// after it.
							sizeBeforeStart = this.size;
							if (this.stSettings.DebugMode)
							{
								this.unicom.AppendToLogFile(this.remoteEndPoint + ex.Message);
							}
						}
						catch (Exceptions.SequenceNumberException ex)
						{
							if (this.stSettings.DebugMode)
							{
								this.unicom.AppendToLogFile(this.remoteEndPoint + ex.Message);
							}
							// On a sequence error the last stored datagram is acknowledged again
							// so the peer can resend from the right place.
							if (this.rmmReceivedMessageManager.LastInserted != null)
							{
								SendDatagramPacket sendAck = 
									new SendDatagramPacket(null, this.stSettings, this.rhRemoteHost, 
									MessageTypes.ACKNOWLEDGEMENT, 0, true);
								sendAck.SetDataGramID(this.rmmReceivedMessageManager.LastInserted.DatagramID);	
								this.SendDatagram(sendAck.GetDatagram());
							}
						}
						// Each receive takes at most half the buffer and never runs past its end.
						// With 9000 bytes kept, it takes min(8500, 8000) = 8000 bytes.
						int receiveCount = Math.Min(this.buffer.Length / 2, this.buffer.Length - sizeBeforeStart);
						if (sizeBeforeStart < 0 || receiveCount <= 0)
						{
							this.size = 0;
							sizeBeforeStart = 0;
							receiveCount = this.buffer.Length / 2;
						}
						// Records the size at which this receive started. OnDataReceived changes
						// size, and that lets the next pass parse.
						icheckBufferSize = this.size;

						this.sockRemoteHost.BeginReceive(this.buffer, sizeBeforeStart, 
							receiveCount, SocketFlags.None, new AsyncCallback(this.OnDataReceived), 
							this.sockRemoteHost);
					}
					// If a remote host created this TCPIPConnection, all communication 
					// code is done here:
					if (this.rhRemoteHost != null 
						&& (this.cmModus == ConnectionModi.IDLE 
						|| this.cmModus == ConnectionModi.WAITING_FOR_ACK))
					{
						if (sendDatagram != null 
							&& sendDatagram.DatagramID == this.receivedACKDatagramID)
						{
							retries = 0;
							// The message leaves the queue only after its last datagram is
							// acknowledged. Until then it stays at the head and goes to
							// OnConnectionLost if the link closes.
							if ((sendDatagram = this.sdmSendMessageManager.GetNextDatagram()) == null)
							{
								this.ttl = 0;
								this.ChangeModus(ConnectionModi.IDLE);
								this.unicom.AppendToLogFile(this.remoteEndPoint + "Message(" + 
									((UniComMessage) this.quMessages.Peek()).messageID + ") sent. " + 
									((UniComMessage) this.quMessages.Peek()).data.Length + " bytes.");
								this.unicom.OnUniComMessageSent(this, ((UniComMessage) this.quMessages.Peek()).messageID);
								this.quMessages.Dequeue();
								this.sdmSendMessageManager = null;
							}
							else
							{
								if (this.stSettings.DebugMode)
								{
									this.unicom.AppendToLogFile(this.remoteEndPoint + 
										"Sending datagram to remote host (sequence " +
										(sendDatagram.SequenceNumber + 1) +
										" of " + this.sdmSendMessageManager.TotalDatagrams + ")");
								}
								this.SendDatagram(sendDatagram.GetDatagram());
								this.ChangeModus(ConnectionModi.WAITING_FOR_ACK);
							}
						}

						if (this.sdmSendMessageManager == null
							&& this.quMessages.Count > 0)
						{
							// The message at the head is split into datagrams by a new send
							// manager. It is only peeked here, for the reason given above.
							this.sdmSendMessageManager = 
								new SendMessageManager(((UniComMessage) this.quMessages.Peek()).Data, 
								this.stSettings, this.rhRemoteHost, false);

							sendDatagram = this.sdmSendMessageManager.GetNextDatagram();
							if (this.stSettings.DebugMode)
							{
								this.unicom.AppendToLogFile(this.remoteEndPoint + 
									"Sending datagram to remote host (sequence " +
									(sendDatagram.SequenceNumber + 1) +
									" of " + this.sdmSendMessageManager.TotalDatagrams + ")");
							}
							this.SendDatagram(sendDatagram.GetDatagram());
							this.ChangeModus(ConnectionModi.WAITING_FOR_ACK);
						}

						// After a restart by Reconnect the local sendDatagram is null while a
						// message is still in progress. Its current datagram is sent again.
						if (sendDatagram == null)
						{
							if (this.sdmSendMessageManager != null)
							{
								if (this.sdmSendMessageManager != null
									&& (sendDatagram = this.sdmSendMessageManager.Current) != null)
								{
									if (this.stSettings.DebugMode)
									{
										this.unicom.AppendToLogFile(this.remoteEndPoint + 
											"Restarting sending datagram to remote host (sequence " +
											(sendDatagram.SequenceNumber + 1) +
											" of " + this.sdmSendMessageManager.TotalDatagrams + ")");
									}
									this.SendDatagram(sendDatagram.GetDatagram());
									this.ChangeModus(ConnectionModi.WAITING_FOR_ACK);
								}
							}
						}
					}
				}
			}
			catch (SocketException)
			{
				if (this.stSettings.DebugMode)
				{
					this.unicom.AppendToLogFile(this.remoteEndPoint + "Main thread: Socket exception");
				}
				this.onReconnect();
			}
			catch (ObjectDisposedException)
			{
				if (this.stSettings.DebugMode)
				{
					this.unicom.AppendToLogFile(this.remoteEndPoint + "Main thread: Disposed exception");
				}
				this.onReconnect();
			}
			catch (System.Exception ex)
			{
				if(this.stSettings.DebugMode)
				{
					this.unicom.AppendToLogFile(this.remoteEndPoint + "Main thread: Exception " + ex.Message);
				}
			}
			// Clears thrMain only if no newer worker has replaced this thread.
			if (this.thrMain == Thread.CurrentThread)
			{
				this.thrMain = null;
			}
		}

		/// <summary>
		/// Callback for BeginConnect. It completes the connect, sends the setup request or, when
		/// reconnecting, the reconnection request with remoteConnectionID, then releases semMain so
		/// the worker starts receiving. Any failure closes the connection, and CloseConnection
		/// reports it as a failed setup based on the mode.
		/// </summary>
		protected void OnConnectionCreated(IAsyncResult a)
		{
			try
			{
				this.sockRemoteHost.EndConnect(a);

				if (this.cmModus == ConnectionModi.RECONNECTING_CREATING_NETWORK_CONNECTION)
				{
					this.unicom.AppendToLogFile(this.remoteEndPoint + "Network connection created successfull. (Reconnecting)");
					this.SendDatagram(new SendDatagramPacket(this.unicom.ParseStringToUniChars(this.remoteConnectionID), 
						this.stSettings, null, MessageTypes.RECONNECTION_SETUP_REQUEST, 0, true).GetDatagram());
					this.ChangeModus(ConnectionModi.RECONNECTING_CREATING_UNICOM_CONNECTION);
					this.unicom.AppendToLogFile(this.remoteEndPoint + "Setting up UniCom connection. (Reconnecting)");
				}
				else
				{
					this.unicom.AppendToLogFile(this.remoteEndPoint + "Network connection created successfull. ");
					this.SendDatagram(new SendDatagramPacket(null, this.stSettings,
						null, MessageTypes.CONNECTION_SETUP_REQUEST, 0, true).GetDatagram());
					this.ChangeModus(ConnectionModi.CREATING_UNICOM_CONNECTION);
					this.unicom.AppendToLogFile(this.remoteEndPoint + "Setting up UniCom connection. ");
				}

				// Without this release the worker would not start its first receive until its wait
				// timed out.
				this.semMain.Release();
			}
			catch (System.Exception ex)
			{
				if (this.stSettings.DebugMode)
				{
					this.unicom.AppendToLogFile(this.remoteEndPoint + "Connection closed by OnConnectionCreated " + ex.Message);
				}
				this.onCloseConnection();
			}
		}
		
		/// <summary>
		/// Callback for BeginSend. A failed send starts a reconnect.
		/// </summary>
		protected void OnDatagramSent(IAsyncResult a)
		{
			try
			{
				this.sockRemoteHost.EndSend(a);
			}
			catch (Exception)
			{
				this.unicom.AppendToLogFile(this.remoteEndPoint + "On Datagram send tries to reconnect");
				this.onReconnect();
			}

			// The semaphore is released whether or not the send succeeded, so the worker wakes to
			// check for acknowledgements.
			this.semMain.Release();
		}
				
		/// <summary>
		/// Callback for BeginReceive. It adds the bytes read to size and wakes the worker to parse
		/// them.
		/// </summary>
		protected void OnDataReceived(IAsyncResult a)
		{
			try
			{
				int iRead = this.sockRemoteHost.EndReceive(a);
				if (iRead == 0)
				{
					// Zero bytes read means the peer closed the socket. It is handled like any
					// receive error, through a reconnect.
					throw new Exception("Data with size = 0 received");
				}
				this.size += iRead;

				this.semMain.Release();
			}
			catch (Exception)
			{
				if (this.stSettings.DebugMode)
				{
					this.unicom.AppendToLogFile(this.remoteEndPoint + "OnDataReceived tries to reconnect");
				}
				this.onReconnect();
			}
		}

		/// <summary>
		/// Closes the TCPIPConnection.
		/// </summary>
		public override void CloseConnection()
		{
			// The old mode decides both whether to act and what to report. Setting DISCONNECTING
			// first makes a later Reconnect call close instead of reconnecting.
			ConnectionModi cbOldModus = this.cmModus;

			this.ChangeModus(ConnectionModi.DISCONNECTING);

			// if this TCPIPConnection was closed by our client, do nothing.
			if (
				cbOldModus == ConnectionModi.DISCONNECTING
				|| cbOldModus == ConnectionModi.DISCONNECTED
				|| cbOldModus == ConnectionModi.DISCONNECTED_AND_RECONNECTED_BY_CLIENT
				|| cbOldModus == ConnectionModi.RAS_DISCONNECTED)
			{
				this.ChangeModus(cbOldModus);
				return;
			}

			try
			{
				// The close notice and the socket close are both best effort, and their errors are
				// ignored.
				this.SendDatagram(new SendDatagramPacket(stSettings, this.rhRemoteHost, MessageTypes.CLOSE_CONNECTION).GetDatagram());
			}
			catch (Exception){}
			try
			{
				this.sockRemoteHost.Close();
			}
			catch (Exception){}
			
            bool connectionLost = true;
			// Failures during setup are reported as failed establishment or as a client setup
			// error. Any other mode means a working link was lost.
			switch (cbOldModus)
			{
				case ConnectionModi.CREATING_NETWORK_CONNECTION:
					this.unicom.AppendToLogFile(this.remoteEndPoint + "Failed to create network TCPIPConnection. ");
					this.unicom.OnConnectionEstablishedFailed(this);
                    connectionLost = false;
					break;
				case ConnectionModi.CREATING_UNICOM_CONNECTION:
					this.unicom.AppendToLogFile(this.remoteEndPoint + "Failed to create UniCom TCPIPConnection. ");
					this.unicom.OnConnectionEstablishedFailed(this);
                    connectionLost = false;
					break;
				case ConnectionModi.WAITING_FOR_UNICOM_CONNECTION_SETUP_MESSAGE:
					this.unicom.AppendToLogFile(this.remoteEndPoint + "Client failed to setup UniCom TCPIPConnection.");
					this.unicom.OnError(new UniComError(ErrorCodes.CLIENT_CONNECTION_SETUP_FAILED, "Client failed to setup UniCom TCPIPConnection."));
                    connectionLost = false;
					break;
				case ConnectionModi.CREATING_RAS_CONNECTION:
				case ConnectionModi.CREATING_RAS_CONNECTION_FAILED:
					this.unicom.AppendToLogFile(this.remoteEndPoint + "Failed to create RAS connection. ");
					this.unicom.OnConnectionEstablishedFailed(this);
                    connectionLost = false;
					break;
			}
            if (connectionLost)
            {
                this.unicom.AppendToLogFile(this.remoteEndPoint + "TCPIPConnection lost.");
                // Passes the message queue, including a message that was only partly sent, to
                // UniCom.
                this.unicom.OnConnectionLost(this, quMessages);
            }
			this.ChangeModus(ConnectionModi.DISCONNECTED);
			
			try
			{
				// Stops the worker. Errors are ignored, for example when no worker exists.
				this.thrMain.Abort();
			}
			catch (System.Exception)
			{}
		}

		/// <summary>
		/// Starts an asynchronous send of one datagram. When mustBeSend is false nothing is sent.
		/// If BeginSend throws, a reconnect starts.
		/// </summary>
		internal void SendDatagram(byte [] dataToSend, bool mustBeSend)
		{
			if (mustBeSend)
			{
				try
				{
					this.sockRemoteHost.BeginSend(dataToSend, 0, dataToSend.Length, SocketFlags.None, 
						new AsyncCallback(this.OnDatagramSent), this.sockRemoteHost);
				}
				catch (System.Exception)
				{
					if (this.stSettings.DebugMode)
					{
						this.unicom.AppendToLogFile(this.remoteEndPoint + "SendDatagram error");
					}
					this.onReconnect();
				}
			}
		}

		protected void SendDatagram(byte [] dataToSend)
		{
			// Every outgoing datagram in this class goes through here with mustBeSend true.
			// OnDatagramSent then releases semMain once.
			this.SendDatagram(dataToSend, true);
		}

		/// <summary>
		/// Sends a UniCom ucmMessage to the remote host.
		/// </summary>
		/// <param name="m"> the UniCom ucmMessage containing the data.</param>
		public override void SendMessage(UniComMessage m)
		{
			// Queues the message for the worker and wakes it. Resetting ttl restarts the idle
			// timeout. While disconnecting or disconnected, the message is refused with an
			// INVALID_CONNECTION_ID error.
			if(this.cmModus != ConnectionModi.DISCONNECTING && 
				this.cmModus != ConnectionModi.DISCONNECTED)
			{
				this.ttl = 0;
				this.quMessages.Enqueue(m);
				this.semMain.Release();
			}
			else
			{
				this.unicom.OnError(new UniComError(ErrorCodes.INVALID_CONNECTION_ID, "TCPIPConnection lost"));
			}
		}
	}
}
