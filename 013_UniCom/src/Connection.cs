using System.Collections;
using System.Threading;
using UniCom.Datagram;

namespace UniCom
{
	/// <summary>
	/// Base of TCPIPConnection and SerialConnection: the settings, id, mode and queues of one
	/// connection between UniCom and a remote host.
	/// </summary>
	internal abstract class Connection
	{
		private static int lastConnectionID = 0;

		internal int connectionID;
		protected UniCom unicom;
		internal Settings stSettings;
		internal RemoteHost rhRemoteHost = null;
		/// <summary>true when this side answered the connection setup (server side).</summary>
		protected bool remoteHostHasSetup = false;
		protected ConnectionModi cmModus = ConnectionModi.CREATE_CONNECTION;
		/// <summary>Both count the 2-second ticks of the main thread.</summary>
		protected int modusTime = 0;
		protected int ttl = 0;
		protected string remoteEndPoint = "";
		/// <summary>Messages to send; the head stays until it is fully acknowledged.</summary>
		internal Queue quMessages;
		internal SendMessageManager sdmSendMessageManager = null;
		internal ReceivedMessageManager rmmReceivedMessageManager;
		/// <summary>-1 until the first acknowledgement, so datagram id 0 is not taken as acknowledged.</summary>
		protected int receivedACKDatagramID = -1;

		protected Connection(UniCom unicom, Settings stSettings)
		{
			this.unicom = unicom;
			this.stSettings = stSettings;
			connectionID = Interlocked.Increment(ref lastConnectionID);
			quMessages = Queue.Synchronized(new Queue());
			rmmReceivedMessageManager = new ReceivedMessageManager();
		}

		internal bool RemoteHostHasSetup
		{
			get { return remoteHostHasSetup; }
		}

		internal string RemoteEndPoint
		{
			get { return remoteEndPoint; }
		}

		/// <summary>Sets the mode and starts its time again, also when the mode stays the same.</summary>
		internal void ChangeModus(ConnectionModi m)
		{
			cmModus = m;
			modusTime = 0;
		}

		public abstract void SendMessage(UniComMessage m);

		public abstract void CloseConnection();
	}
}
