/*
 * Wraps TCP/IP, RAS and serial connections behind one COM-visible component that an application
 * drives with queued commands and hears from through events. Public methods such as SetSettings,
 * CreateConnection and Disconnect only enqueue a Task and release semTask. The single TaskThread
 * then dequeues the tasks in order and does the work, so SetSettings followed at once by
 * CreateConnection runs in that order. Connection objects report back through the internal On...
 * methods, which keep htConnections current and forward each report to the application's
 * iUniComEvents handlers, logging instead when a handler is missing.
 */
using System;
using System.Collections;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Runtime.Serialization.Formatters.Soap;

namespace UniCom
{
	
	/// <summary>
	/// AutoDual exposes the class to COM under the ProgId, and ComSourceInterfaces lets COM clients
	/// receive the iUniComEvents methods as events.
	/// </summary>
	[ClassInterface(ClassInterfaceType.AutoDual), ComSourceInterfaces(typeof(iUniComEvents))]
    [ProgId("UniCom.UniCom")]
	public class UniCom
	{
		#region EventDeclaration
        /// <summary>
        /// When the parameterless constructor is used these private events stay null. Invoking one
        /// then throws, and the surrounding catch logs that the application does not handle the
        /// event.
        /// </summary>
        private event OnUniComMessageReceived OnUCMessageReceived;
		private event OnUniComMessageSent OnUCMessageSent;
		private event OnUniComMessageSentFailed OnUCMessageSentFailed;
		private event OnUniComConnectionEstablished OnUCConnectionEstablished;
		private event OnUniComConnectionEstablishedFailed OnUCConnectionEstablishedFailed;
		private event OnUniComClientConnected OnUCClientConnected;
		private event OnUniComConnectionLost OnUCConnectionLost;
		private event OnUniComError OnUCError;
		#endregion

		#region Member declarations
		/// <summary>
		/// Holds the last connection created locally or from an accepted socket; each new one
		/// overwrites it.
		/// </summary>
		private Connection conLocalSetup = null;
		private Hashtable htConnections;//key is connection id (int), value is connection object (Connection)
		/// <summary>
		/// Settings in force for new tasks. It is null until a SET_SETTINGS task has run, and tasks
		/// that need it report NO_SETTINGS_SET before then.
		/// </summary>
		private Settings stCurrent = null;
		private PortMonitor portmonitor; 
		private iUniComEvents appUsingUniCom;
		/// <summary>
		/// Counts queued tasks: every enqueue into quTask is followed by one Release, and
		/// TaskThread calls Acquire before each Dequeue.
		/// </summary>
		private Semaphore semTask;
		/// <summary>
		/// The synchronized wrapper is needed because public methods enqueue on caller threads
		/// while TaskThread dequeues.
		/// </summary>
		private Queue quTask;
		private System.Threading.Thread thrTask;
		/// <summary>
		/// Created once by the first SET_SETTINGS with a usable log path; while it is null,
		/// AppendToLogFile writes nothing.
		/// </summary>
		private Log log;
		private SerialPortMonitor serialPortMonitor = null;
		
		#endregion

		#region Constructors

		/// <summary>
		/// Starts the task thread at once, so the queue is served before any public method is
		/// called; the events remain unsubscribed.
		/// </summary>
		public UniCom()
		{
			serialPortMonitor = new SerialPortMonitor(this);
			htConnections = new Hashtable();
			portmonitor = new PortMonitor(this);
			semTask = new Semaphore(0, 9999999);
			quTask = Queue.Synchronized(new Queue());
			thrTask = new System.Threading.Thread(new System.Threading.ThreadStart(this.TaskThread));
			thrTask.Start();
		}

        /// <summary>
        /// Runs the parameterless constructor first, then subscribes each of the application's
        /// handlers to the matching private event.
        /// </summary>
        public UniCom(iUniComEvents app) : this()
		{
			appUsingUniCom = app;
            this.OnUCMessageReceived += new OnUniComMessageReceived(this.appUsingUniCom.OnUCMessageReceived);
			this.OnUCMessageSent += new OnUniComMessageSent(this.appUsingUniCom.OnUCMessageSent);
			this.OnUCMessageSentFailed += new OnUniComMessageSentFailed(this.appUsingUniCom.OnUCMessageSentFailed);
			this.OnUCConnectionEstablished += new OnUniComConnectionEstablished(this.appUsingUniCom.OnUCConnectionEstablished);
			this.OnUCConnectionEstablishedFailed += new OnUniComConnectionEstablishedFailed(this.appUsingUniCom.OnUCConnectionEstablishedFailed);
			this.OnUCClientConnected += new OnUniComClientConnected(this.appUsingUniCom.OnUCClientConnected);
			this.OnUCConnectionLost += new OnUniComConnectionLost(this.appUsingUniCom.OnUCConnectionLost);
			this.OnUCError += new OnUniComError(this.appUsingUniCom.OnUCError);
		}

		/// <summary>
		/// The finalizer runs Close, which aborts the task thread and closes every connection still
		/// stored in htConnections.
		/// </summary>
		~UniCom()
		{			
			this.Close();
		}

		#endregion

		#region Events

		//methods for handling events that are raised in the connection classes (SerialConnection,TCPIPConnection,RasConnection)
		
		internal void OnClientConnect(Socket socket)
		{
			// The accepted socket gets a TCPIPConnection with the current settings. It is not put
			// in htConnections here; entries are added only by CREATE_CONNECTION,
			// OnConnectionEstablished, OnClientConnected and OnClientReconnected.
			conLocalSetup = new TCPIPConnection(this,socket,stCurrent);
		}

		internal void OnUniComMessageReceived(Connection s, byte[] data)
		{
			try
			{
				// Received messages are built with messageID 0, so the application cannot match
				// them to sender-side ids. The UniComMessage constructor copies the data.
				this.OnUCMessageReceived(s.connectionID,new UniComMessage(data,0));
			}
			catch (Exception)
			{
				this.AppendToLogFile("Error raising event to application: OnUCUniComMessageReceived. Application does not handle OnUCUniComMessageReceived Event.");
			}
		}

		internal void OnUniComMessageSent(Connection s, int messageID)
		{
			try
			{
				this.OnUCMessageSent(s.connectionID,messageID);
				// Forces a garbage collection after each sent notification, but only when the
				// handler did not throw.
				System.GC.Collect();
			}
			catch (Exception)
			{
				this.AppendToLogFile("Error raising event to application: OnUniComMessageSent. Application does not handle OnUCUniComMessageSent Event.");			
			}
		}

		internal void OnUniComMessageSentFailed(Connection s, UniComMessage m)
		{
			try
			{
				// Logged before the event is raised, so the failure is recorded even when no
				// handler is attached.
				this.AppendToLogFile(s.RemoteEndPoint+"Message failed to send");
				this.OnUCMessageSentFailed(s.connectionID,m.messageID);
			}
			catch (Exception)
			{
				this.AppendToLogFile("Error raising event to application: OnUniComMessageSentFailed. Application does not handle OnUCUniComMessageSentFailed Event.");			
			}
		}

		internal void OnConnectionEstablished(Connection s)
		{
			try
			{
				// Adds the connection only when it is absent, so one already stored by
				// CREATE_CONNECTION keeps its entry and the event is still raised.
				if (!htConnections.ContainsKey(s.connectionID))
				{
					htConnections.Add(s.connectionID,s);
				}
				this.OnUCConnectionEstablished(s.connectionID);
			}
			catch (System.ArgumentException)
			{ }
			catch (Exception e)
			{
				this.AppendToLogFile("Error raising event to application: OnUCConnectionEstablished. Application does not handle OnUCConnectionEstablished Event: " + e.Message);			
			}
		}

		internal void OnConnectionEstablishedFailed(Connection s)
		{
			try
			{
				if (s!=null && htConnections.ContainsKey(s.connectionID))
				{
					htConnections.Remove(s.connectionID);
				}
				// The failure event carries no id, so the application cannot tell which attempt
				// failed. The entry is dropped first, so SendMessage rejects that id from then on.
				this.OnUCConnectionEstablishedFailed();
			}
			catch (Exception)
			{
				this.AppendToLogFile("Error raising event to application: OnUCConnectionEstablishedFailed. Application does not handle OnUCConnectionEstablishedFailed Event.");			
			}
		}

        
		/// <summary>
		/// Accepts a client reconnecting with a previous connection id only when that id is stored,
		/// the new socket comes from the same remote IP and the old connection is in
		/// WAITING_FOR_CLIENT_RECONNECT. Otherwise the new socket is closed.
		/// </summary>
		internal void OnClientReconnected(TCPIPConnection s, int conID)
		{
			if (htConnections.ContainsKey(conID))
			{
				TCPIPConnection old = (TCPIPConnection)htConnections[conID];
				if (!old.rhRemoteHost.IPRemote.Equals(s.rhRemoteHost.IPRemote) || old.ConnectionModus != ConnectionModi.WAITING_FOR_CLIENT_RECONNECT)
				{
					this.AppendToLogFile(s.RemoteEndPoint  + "Client reconnection failed, invalid ipaddress or connection was not waiting for reconnect");
					s.CloseConnection();
				}
				else
				{
					// Swaps the new connection in under the old id, so the application keeps using
					// the id it already knows.
					htConnections.Remove(conID);
					htConnections.Add(conID,s);		
					
					s.connectionID = old.connectionID;
	
					old.ChangeModus(ConnectionModi.DISCONNECTED_AND_RECONNECTED_BY_CLIENT);

					// Handing over the old queue and message managers lets messages pending on the
					// old link continue on the new one.
					s.quMessages = old.quMessages;
					s.sdmSendMessageManager = old.sdmSendMessageManager;
					s.rmmReceivedMessageManager = old.rmmReceivedMessageManager;

					this.AppendToLogFile(s.RemoteEndPoint + "Client reconnection successfull");
				}				
			}
			else
			{
				this.AppendToLogFile(s.RemoteEndPoint + "Client reconnection failed, reconnection ID is invalid: " + conID);
				s.CloseConnection();
			}
		}

		internal void OnClientConnected(Connection s)
		{
			try
			{
				// Hashtable.Add throws ArgumentException on a duplicate id. That exception is
				// swallowed, and OnUCClientConnected is then not raised for it.
				htConnections.Add(s.connectionID, s);
				OnUCClientConnected(s.connectionID);
			}
			catch (System.ArgumentException)
			{ }			
			catch (Exception)
			{
				this.AppendToLogFile("Error raising event to application: OnUCClientConnected. Application does not handle OnUCClientConnected Event.");			
			}
		}

		/// <summary>
		/// Ignored for ids that are no longer stored, so a second loss report for the same
		/// connection raises nothing.
		/// </summary>
		internal void OnConnectionLost(Connection s, Queue messagesToSend)
		{
			if (htConnections.ContainsKey(s.connectionID))
			{
				if (this.OnUCConnectionLost != null)
				{
					this.OnUCConnectionLost(s.connectionID);
				}

				try
				{
					UniComMessage m;
					try
					{
						// Each message left unsent is reported through OnUniComMessageSentFailed,
						// so three queued messages give three failure events. The loop stops when
						// Dequeue throws on the emptied queue, and the inner catch absorbs that so
						// the entry is still removed.
						while ((m = (UniComMessage)messagesToSend.Dequeue()) !=null)
						{
							this.OnUniComMessageSentFailed(s,m);
						}				
					}
					catch (Exception)
					{}
					// Removal comes last, so the id still resolves in SendMessage while the
					// failure events above run.
					if (htConnections.ContainsKey(s.connectionID))
					{
						htConnections.Remove(s.connectionID);
					}
				}
				catch (System.ArgumentException)
				{ }	
				catch (Exception)
				{
					this.AppendToLogFile("Error raising event to application: OnUCConnectionLost. Application does not handle OnUCConnectionLost Event.");			
				}
			}
		}

		internal void OnError(UniComError ue)
		{
			try
			{
				// Every error is logged first, then passed to the application.
				this.AppendToLogFile(ue.ToString());
				this.OnUCError(ue);
			}
			catch (Exception)
			{
				this.AppendToLogFile("Error raising event to application: OnUCError. Application does not handle OnUCError Event.");			
			}
		}

		#endregion

		#region TaskThread

		/// <summary>
		/// The single consumer of quTask, running at below-normal priority. Each pass acquires
		/// semTask, takes one Task and runs it, so tasks never overlap and run in enqueue order.
		/// </summary>
		private void TaskThread()
		{
			System.Threading.Thread.CurrentThread.Priority = System.Threading.ThreadPriority.BelowNormal;
			while (true)
			{
				try
				{
					semTask.Acquire();

					Task t = (Task)quTask.Dequeue();

					switch (t.taskID)
					{
						case Tasks.DISCONNECT:
							// parameter1 holds the boxed connection id set by Disconnect.
							int connectionID_d = (int)t.parameter1;
							if (htConnections.ContainsKey(connectionID_d))
							{								
								Connection c = (Connection)htConnections[connectionID_d];
								try
								{
                                    this.AppendToLogFile(c.RemoteEndPoint + "Closing connection");
									// Only asks the connection to close. The htConnections entry
									// stays until OnConnectionLost or
									// OnConnectionEstablishedFailed removes it.
									c.CloseConnection();
								}
								catch (Exception e)
								{
									this.AppendToLogFile(e.Message);
								}
							}
							else
							{
								this.OnError(new UniComError(ErrorCodes.INVALID_CONNECTION_ID,"Can't disconnect, invalid connectionID"));
							}						
							break;

						case Tasks.START_SERIAL_PORT_MONITOR:
							// Needs settings with a non-empty SerialComPort. Null settings and a
							// missing port give different error codes.
							if (stCurrent != null && stCurrent.SerialComPort != null && stCurrent.SerialComPort != "")
							{
								try
								{
									serialPortMonitor.StartPortMonitor(stCurrent);
								}
								catch (Exception e)
								{
									this.OnError(new UniComError(ErrorCodes.START_SERIAL_PORT_MONITOR_FAILED,e.Message));
								}
							}
							else if (stCurrent == null)
							{
								this.OnError(new UniComError(ErrorCodes.NO_SETTINGS_SET,"No settings set"));
							}
							else
							{
								this.OnError(new UniComError(ErrorCodes.NO_COM_PORT_SET,"No Com Port set"));
							}
							break;

						case Tasks.START_PORT_MONITOR:
							if (stCurrent != null)
							{
								// The port is read when the task runs, so it comes from the latest
								// SET_SETTINGS queued before this task.
								int monitorPort = stCurrent.LocalMonitorPort;
								try
								{
									portmonitor.StartPortMonitor(monitorPort);
									this.AppendToLogFile("Port monitor started: " + monitorPort);
								}
								catch (Exception e)
								{
									this.OnError(new UniComError(ErrorCodes.START_PORT_MONITOR_FAILED,"Starting port monitoring failed: " + e.Message));
								}
							}
							else
							{								
								this.OnError(new UniComError(ErrorCodes.NO_SETTINGS_SET,"No settings set or null refence set"));						
							}
							break;

						case Tasks.STOP_PORT_MONITORING:
							if (this.portmonitor.IsMonitoring)
							{
								this.portmonitor.StopPortMonitoring();
							}
							else
							{
								this.OnError(new UniComError(ErrorCodes.PORT_MONITOR_IS_NOT_MONITORING, "The port monitor is not monitoring a port"));
							}
							break;
							
						case Tasks.STOP_SERIAL_PORT_MONITOR:
							if (this.serialPortMonitor.IsMonitoring)
							{
									this.serialPortMonitor.StopPortMonitoring();
							}
							else
							{
								this.OnError(new UniComError(ErrorCodes.SERIAL_PORT_MONITOR_IS_NOT_MONITORING, "The serial port monitor is not monitoring a port"));
							}								
							break;
							
						case Tasks.SET_SETTINGS:
							Settings stSettings = null;
							// parameter1 is either a Settings object from SetSettings(Settings) or
							// a file name from SetSettings(string).
							if (t.parameter1.GetType() == typeof(Settings))
							{
								stSettings = (Settings)t.parameter1;
							}
							else
							{
								try
								{
									stSettings = new Settings((string)t.parameter1);	
									this.AppendToLogFile("Settings File loaded");
								}
								catch (System.Exception e)
								{
									this.OnError(new UniComError(ErrorCodes.ERROR_LOADING_SETTINGS_FILE,"Error loading settings file (" + t.parameter1  + "): " + e.Message));
								}
							}

							if (log == null)//if log is not already created because of a previous settings object
							{
								// The log is created from the first settings with a non-empty
								// LogPath and a LogDays of at least 1; later settings never
								// replace it.
								if (stSettings.LogPath == null || stSettings.LogDays < 1 || stSettings.LogPath == "")
								{
									this.OnError(new UniComError(ErrorCodes.LOG_PATH_OR_LOG_DAYS_INVALID,"Logpath not set or log days < 1"));
								}
								else
								{
									try
									{
										log = new Log(stSettings.LogPath,stSettings.LogDays);
									}
									catch (Exception)
									{
										this.OnError(new UniComError(ErrorCodes.LOG_PATH_OR_LOG_DAYS_INVALID,"Logpath is invalid"));
										log = null;
									}
								}
							}
							// Stores a clone rather than the caller's object, so changes the
							// caller makes after SetSettings do not reach stCurrent.
							stCurrent = stSettings.Clone();
							break;

						case Tasks.CREATE_CONNECTION:
							if (this.stCurrent == null)//no settings object is set
							{
								this.OnError(new UniComError(ErrorCodes.NO_SETTINGS_SET,"No settings set"));
							}
							else
							{
								switch (stCurrent.ConnectionType)
								{
									case ConnectionTypes.TCP_IP:
										// Requires RemotePort >= 1 and a non-null RemoteIPAddress.
										// The branches below report whichever is missing, checking
										// the port first.
										if (stCurrent.RemotePort >= 1 && stCurrent.RemoteIPAddress != null)
										{
											//first check if we already have a local connection setup with the same ip address and port in the htconnections hashtable
											System.Collections.ICollection icConnectionIDs=htConnections.Keys;
											// The keys are copied to an array so the loop walks a
											// fixed snapshot of ids.
											object[] connectionIDs = new object [icConnectionIDs.Count];
											icConnectionIDs.CopyTo(connectionIDs,0);
											bool blv_found = false;

											for (int i =0;i<connectionIDs.Length;i++)
											{
												Connection con = (Connection)htConnections[connectionIDs[i]];
												// Matches only connections with RemoteHostHasSetup
												// false and the same remote address and port; the
												// first match stops the scan.
												if (!con.RemoteHostHasSetup && 
													con.stSettings.RemoteIPAddress.Equals(stCurrent.RemoteIPAddress) && 
													con.stSettings.RemotePort == stCurrent.RemotePort)
												{
													// While rhRemoteHost is still null the request is
													// simply dropped. Otherwise the established event is
													// raised again with the existing id instead of
													// opening a duplicate.
													if (con.rhRemoteHost == null)
													{
														blv_found = true;
													}
													else
													{
														//let the application know that the connection to the remotehost is already established
														blv_found = true;
														this.OnUCConnectionEstablished((int)connectionIDs[i]);
													}
													break;
												}
											}
											
											if (!blv_found)
											{
												// Passed a null socket, unlike OnClientConnect,
												// which passes the accepted one. The id is stored at
												// once, so later CREATE_CONNECTION tasks find it as
												// a duplicate.
												conLocalSetup = new TCPIPConnection(this,null,stCurrent);
												try
												{
													htConnections.Add(conLocalSetup.connectionID,conLocalSetup);
												}
												catch (Exception)
												{}
											}
										}
										else if (stCurrent.RemotePort < 1)
										{
											this.OnError(new UniComError(ErrorCodes.NO_VALID_REMOTE_PORT,"No valid remote port set"));
										}
										else
										{
											this.OnError(new UniComError(ErrorCodes.NO_VALID_REMOTE_IPADDRESS,"No valid remote IPaddress set"));
										}
										break;

									case ConnectionTypes.RAS_AND_TCP_IP:
										// RAS needs a non-empty local phone number, a remote IP
										// address and a remote port >= 1, checked in that order.
										if (stCurrent.RASLocalPhoneNumber != null && stCurrent.RASLocalPhoneNumber != "")
										{
											if (stCurrent.RemoteIPAddress != null)
											{
												if (stCurrent.RemotePort >=1)
												{
													RasConnection rc = new RasConnection(this,stCurrent);
													htConnections.Add(rc.connectionID, rc);
												}
												else
												{
													this.OnError(new UniComError(ErrorCodes.NO_VALID_REMOTE_PORT,"No valid remote port set"));
												}
											}
											else
											{
												this.OnError(new UniComError(ErrorCodes.NO_VALID_REMOTE_IPADDRESS,"No valid remote IPaddress set"));									
											}
										}
										else
										{
											this.OnError(new UniComError(ErrorCodes.NOT_ENOUGH_RAS_SETTINGS_SET,"Not enough (RAS)settings set"));
										}
										break;

									case ConnectionTypes.SERIAL:
									if (stCurrent != null && stCurrent.SerialComPort != null && stCurrent.SerialComPort != "")
									{
										// Serial connections get their own clone of stCurrent,
										// whereas TCP/IP and RAS connections receive stCurrent
										// itself.
										SerialConnection sc = new SerialConnection(this,stCurrent.Clone());
										htConnections.Add(sc.connectionID,sc);
									}
									else
									{
										this.OnError(new UniComError(ErrorCodes.NO_COM_PORT_SET,"No settings set or null reference set or no Com Port set"));
									}
									break;
								}
							}
							break;	
					}
				}
				catch (System.Threading.ThreadAbortException )
				{
                    // Close aborts this thread, and the abort ends the loop.
                    AppendToLogFile("Task thread ended");
					break;
				}
				catch (Exception e)
				{
                    // Any other exception is logged, and the loop goes on to the next task.
                    AppendToLogFile("Task thread ended: " + e.Message);
				}
			}
		}
		#endregion

		#region taken from logclass
		internal void AppendToLogFile(string s)
		{
			if (log != null)
			{
				// Strips line feeds and carriage returns so each message stays on one log line;
				// "a\r\nb" is written as "ab".
				log.LogIntoFile(s.Replace((char)10 + "", "").Replace((char)13 + "",""));
			}
		}
		#endregion

		#region Public methods

		/// <summary>
		/// Aborts the task thread first so no queued task runs during shutdown, then closes every
		/// stored connection and ignores any failures.
		/// </summary>
		public void Close()
		{
			this.thrTask.Abort();

			// Keys and values are copied so the loops below work on a snapshot.
			System.Collections.ICollection icConnectionIDs=htConnections.Keys;
			System.Collections.ICollection icConnections=htConnections.Values;

			object[] connectionIDs = new object [icConnectionIDs.Count];
			object[] connections = new object [icConnections.Count];

			icConnections.CopyTo(connections,0);
			icConnectionIDs.CopyTo(connectionIDs,0);			

			for (int i =0;i<connectionIDs.Length;i++)
			{
				try
				{
					Connection c = (Connection)htConnections[connectionIDs[i]];
					c.CloseConnection();
				}
				catch (Exception)
				{}
			}

			bool blv_loopend = false;

			// Polls once per second until every RasConnection in the snapshot reports
			// RAS_DISCONNECTED; other connection types are not waited for.
			while (!blv_loopend)
			{
				blv_loopend = true;
				for (int i =0;i<connections.Length;i++)
				{ 
					if (connections[i].GetType() == typeof(RasConnection) && ((RasConnection)connections[i]).ConnectionModus != ConnectionModi.RAS_DISCONNECTED)
					{
						blv_loopend = false;
					}
				}
				if (!blv_loopend)
				{
					System.Threading.Thread.Sleep(1000);
				}
				
			}

			// The monitors are stopped only after the connections have been closed.
			serialPortMonitor.StopPortMonitoring();
			portmonitor.StopPortMonitoring();
		}

		/// <summary>
		/// Like the other queued commands, this returns at once, and any failure arrives later
		/// through OnUCError.
		/// </summary>
		public void StartPortMonitor()
		{
			quTask.Enqueue(new Task(null,null,Tasks.START_PORT_MONITOR));
			semTask.Release();
		}

		public void StartSerialPortMonitor()
		{
			quTask.Enqueue(new Task(null,null,Tasks.START_SERIAL_PORT_MONITOR));
			semTask.Release();
		}

		public void StopPortMonitor()
		{
			quTask.Enqueue(new Task(null,null,Tasks.STOP_PORT_MONITORING));
			semTask.Release();
		}

		public void StopSerialPortMonitor()
		{
			quTask.Enqueue(new Task(null,null,Tasks.STOP_SERIAL_PORT_MONITOR));
			semTask.Release();
		}

        public string GetRemoteIpAddress(int connectionId)
        {
            if (htConnections.ContainsKey(connectionId))
            {
                // Casts the stored connection to TCPIPConnection; an id that is not stored gives
                // an empty string.
                return ((TCPIPConnection)htConnections[connectionId]).RemoteIpAddress;
                
            }
            else
            {
                return "";
            }
        }

		/// <summary>
		/// Runs on the caller's thread rather than through the task queue. It returns the new
		/// message's id, or -1 after raising OnUCError when data exceeds 524280000 bytes or the id
		/// is not stored. Null data passes the size check and is sent as an empty message.
		/// </summary>
		public int SendMessage(int connectionID, byte[] data)
		{
			if (data != null && data.Length > 524280000)
			{
				this.OnError(new UniComError(ErrorCodes.MESSAGE_SIZE_TOO_LARGE,"The message size is too large. The maxsize is " + 524280000 + " bytes"));
				return -1;
			}

			if (htConnections.ContainsKey(connectionID))
			{
				UniComMessage m = new UniComMessage(data);
				Connection c = (Connection)htConnections[connectionID];
				c.SendMessage(m);
				return m.messageID;				
			}
			else
			{
				this.OnError(new UniComError(ErrorCodes.INVALID_CONNECTION_ID,"Invalid connectionID or connection is closed"));				
				return -1;
			}			
		}

		public void CreateConnection()
		{
			quTask.Enqueue(new Task(null,null,Tasks.CREATE_CONNECTION));
			semTask.Release();
		}
		
		/// <summary>
		/// The id travels in parameter1 and is checked only when the task runs, so an unknown id
		/// surfaces as an INVALID_CONNECTION_ID error event, not an exception.
		/// </summary>
		public void Disconnect(int connectionID)
		{
			quTask.Enqueue(new Task(connectionID,null,Tasks.DISCONNECT));
			semTask.Release();
		}
		
		/// <summary>
		/// The settings take effect when this task runs, before any task queued after it.
		/// </summary>
		public void SetSettings(Settings st)
		{
			quTask.Enqueue(new Task(st,null,Tasks.SET_SETTINGS));
			semTask.Release();
		}

		/// <summary>
		/// The file is loaded on the task thread, and a load failure is reported as
		/// ERROR_LOADING_SETTINGS_FILE.
		/// </summary>
		public void SetSettings(string fileName)
		{			
			quTask.Enqueue(new Task(fileName,null,Tasks.SET_SETTINGS));
			semTask.Release();
		}

		#endregion
		
		#region Helper methods
		/// <summary>
		/// Decodes UTF-16 little-endian bytes, and null or empty input gives an empty string.
		/// ParseStringToUniChars is its inverse: "AB" becomes 41 00 42 00.
		/// </summary>
		public string ParseUniCharsToString(byte[] data)
		{
			if (data == null || data.Length == 0)
			{
				return "";
			}											
			else
			{
				return System.Text.Encoding.Unicode.GetString(data);
			}
		}

		public byte[] ParseStringToUniChars(string s)
		{
			if (s == null || s.Length == 0)
			{
				return new byte[0];
			}
			else
			{
				return System.Text.Encoding.Unicode.GetBytes(s);
			}			
		}

		/// <summary>
		/// Serializes with SoapFormatter into bytes that ParseBytesToObject turns back into an
		/// object. Both methods log and return null on any exception.
		/// </summary>
		public byte[] ParseObjectToBytes (object o)
		{
			try
			{
				System.IO.MemoryStream ms = new System.IO.MemoryStream();			
				SoapFormatter sf = new SoapFormatter();
				sf.Serialize(ms,o);						
				byte[] ret = ms.ToArray();
				ms.Close();
				return ret;	
			}
			catch (Exception e)
			{
				AppendToLogFile("Exception parsing object to bytes: " + e.Message);
				return null;
			}
		}

		public object ParseBytesToObject(byte[] bytes)
		{
			try
			{
				// A read-only stream over the whole array; the last argument makes its buffer
				// publicly visible.
				System.IO.MemoryStream ms = new System.IO.MemoryStream(bytes,0,bytes.Length,false,true);
				SoapFormatter sf = new SoapFormatter();
				object o = sf.Deserialize(ms);
				ms.Close();
				return o;
			}
			catch (Exception e)
			{
				AppendToLogFile("Exception parsing bytes to object: " + e.ToString());
				return null;
			}
		}
		#endregion
		
		#region Debug methods

        /// <summary>
        /// Closes the raw socket of a stored TCP/IP connection directly, without going through
        /// CloseConnection.
        /// </summary>
        public void Debug_CloseSocket(int id)
        {
            if (htConnections.ContainsKey(id))
            {
                ((TCPIPConnection)htConnections[id]).sockRemoteHost.Close();
            }
        }
        #endregion

    }

	#region Public classes&Enums


	//API consumer using this component should handle these events
	[GuidAttribute("2F4D24E5-DA01-4e64-AC86-A1A9715ED121")]
	[InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
	public interface iUniComEvents
	{
		/// <summary>
		/// The application implements these methods; the IDispatch interface type lets late-bound
		/// COM clients receive them as events of UniCom.
		/// </summary>
		void OnUCConnectionEstablished(int connectionID);
		void OnUCConnectionEstablishedFailed();
		void OnUCClientConnected(int connectionID);
		void OnUCMessageReceived(int connectionID, UniComMessage message);	
		void OnUCMessageSent(int connectionID, int messageID);
		void OnUCMessageSentFailed(int connectionID, int messageID);	
		void OnUCConnectionLost(int connectionID);
		void OnUCError(UniComError ue);		
	}

	//class that holds info about errors
	[ClassInterface(ClassInterfaceType.AutoDual)]
    [ProgId("UniCom.UniComError")]
	public class UniComError
	{
		/// <summary>
		/// Stored as the enum. ErrorCode exposes it as an int, so NO_SETTINGS_SET gives 3, and
		/// ToString gives "UniComError(NO_SETTINGS_SET): No settings set".
		/// </summary>
		readonly private ErrorCodes errorCode;
		readonly private string errorDescription;

		internal UniComError(ErrorCodes errorCode,string errorDesc)
		{
			this.errorCode = errorCode;
			errorDescription = errorDesc;
		}

		//read-only
		public int ErrorCode
		{
			get 
			{
				return (int)errorCode;
			}
		}

		public string ErrorDescription
		{
			get 
			{
				return errorDescription;
			}
		}

		public override string ToString()
		{
			return "UniComError(" + errorCode.ToString() + "): " + ErrorDescription;
		}
	}

	//class that holds message data
	[ClassInterface(ClassInterfaceType.AutoDual)]
    [ProgId("UniCom.UniComMessage")]
	public class UniComMessage
	{
		/// <summary>
		/// A shared counter for message ids that starts at 0 and rises once per constructed
		/// message, including received ones whose id is then overwritten.
		/// </summary>
		private static int nextUniComMessageID = 0;
		internal readonly int messageID;
		internal readonly byte[] data=new byte[0];

		/// <summary>
		/// Copies the input so later changes to the caller's array do not affect the message; null
		/// or empty input gives an empty array.
		/// </summary>
		internal UniComMessage(byte[] d)
		{
            if (d != null && d.Length > 0) {
                data = new byte[d.Length];
                Array.Copy(d, 0, data, 0, d.Length);
            } else {
                data = new byte[0];
            }
            messageID = nextUniComMessageID++;
		}

		//used on receiver site, where messageID is already known
		internal UniComMessage(byte[] d, int messageID) : this(d)
		{			
			// Replaces the id that the chained constructor took from the counter.
			this.messageID = messageID;
		}
		
		//read-only
		public byte[] Data
		{
			get 
			{
				// Returns the internal array itself, not a copy.
				return data;
			}
		}

		//read-only
		public int Length
		{
			get 
			{
				return data.Length;
			}
		}
	}

	#region Enums
    /// <summary>
    /// Values carried in Task.taskID, on which TaskThread switches.
    /// </summary>
    internal enum Tasks
	{
		START_PORT_MONITOR=0, 
		SEND_MESSAGE=1,
		CREATE_CONNECTION=2,
		CREATE_RAS_CONNECTION=3,
		CREATE_SERIAL_CONNECTION=4,
		DISCONNECT=5, 
		STOP_PORT_MONITORING=6,
		SET_SETTINGS=7,
		CLOSE=8,
		START_SERIAL_PORT_MONITOR=9,
		STOP_SERIAL_PORT_MONITOR=10
	}

	/// <summary>
	/// Connection states read through ConnectionModus and ChangeModus. OnClientReconnected requires
	/// WAITING_FOR_CLIENT_RECONNECT and sets DISCONNECTED_AND_RECONNECTED_BY_CLIENT, and Close
	/// waits for RAS_DISCONNECTED.
	/// </summary>
	internal enum ConnectionModi 
	{
		CREATE_CONNECTION,
		CREATING_NETWORK_CONNECTION,
		CREATING_UNICOM_CONNECTION,
		CREATING_RAS_CONNECTION,
		RAS_CONNECTION_CREATED,
		WAITING_FOR_ACK,
		WAITING_FOR_UNICOM_CONNECTION_SETUP_MESSAGE,
		IDLE,
		RECONNECTING,
		RECONNECTING_CREATING_NETWORK_CONNECTION,
		RECONNECTING_CREATING_UNICOM_CONNECTION,
		WAITING_FOR_CLIENT_RECONNECT,		
		DISCONNECTING,
		DISCONNECTED,
		DISCONNECTED_AND_RECONNECTED_BY_CLIENT,
		RAS_RECONNECTING,
		CLOSING_RAS_CONNECTION,
		WAITING_FOR_ALIVE_REPLY,
		CREATING_RAS_CONNECTION_FAILED,
		RAS_DISCONNECTED
	}

	/// <summary>
	/// These numbers reach the application through UniComError.ErrorCode, so existing members must
	/// keep their values.
	/// </summary>
	public enum ErrorCodes
	{
		CLIENT_CONNECTION_SETUP_FAILED=1,
		NOT_ENOUGH_SETTINGS_SET=2,
		NO_SETTINGS_SET=3,
		INVALID_CONNECTION_ID=4,
		START_PORT_MONITOR_FAILED=5,
		NO_VALID_REMOTE_IPADDRESS=6,
		NO_VALID_LOCAL_PORT=7,
		NO_VALID_REMOTE_PORT=8,
		NOT_ENOUGH_RAS_SETTINGS_SET=9,
		MESSAGE_SIZE_TOO_LARGE=10,
		LOG_PATH_OR_LOG_DAYS_INVALID=11,
		NO_COM_PORT_SET=12,
		ERROR_LOADING_SETTINGS_FILE=13,
		START_SERIAL_PORT_MONITOR_FAILED=14,
		SERIAL_PORT_MONITOR_IS_NOT_MONITORING=15,
		PORT_MONITOR_IS_NOT_MONITORING=16,
		CANNOT_STOP_SERIAL_PORT_MONITOR=17
	}

	/// <summary>
	/// Selects which branch CREATE_CONNECTION takes, read from stCurrent.ConnectionType.
	/// </summary>
	public enum ConnectionTypes
	{
		TCP_IP,
		RAS_AND_TCP_IP,
		SERIAL
	}
	#endregion

	#region Delegate types
	/// <summary>
	/// Signatures of the private events, matching the iUniComEvents methods one to one.
	/// </summary>
	internal delegate void OnUniComMessageReceived(int connectionID, UniComMessage message);
	internal delegate void OnUniComMessageSent(int connectionID, int messageID);
	internal delegate void OnUniComMessageSentFailed(int connectionID, int messageID);
	internal delegate void OnUniComConnectionEstablished(int connectionID); 
	internal delegate void OnUniComConnectionEstablishedFailed();
	internal delegate void OnUniComClientConnected(int connectionID);
	internal delegate void OnUniComConnectionLost(int connectionID);
	internal delegate void OnUniComError(UniComError ue);
	internal delegate void OnReconnect();
	internal delegate void OnCloseConnection();
	#endregion

	#endregion

}
