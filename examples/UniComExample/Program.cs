/*
 * Plays both ends of a UniCom link in one process. Each Program owns a UniCom and receives its
 * events through iUniComEvents, and ManualResetEvents let Main wait for those callbacks. Main
 * configures and starts the server, pauses, configures and connects the client, then sends one
 * text once the client reports a connection ID. It waits for the server's receive callback and
 * gives up after 20 seconds at either wait with exit code 1.
 */
using System;
using System.IO;
using System.Threading;

namespace UniComExample
{
	/// <summary>
	/// Runs a UniCom server and a UniCom client in one process, each from its ini file, sends one
	/// message from the client and prints what the server received.
	/// Usage: UniComExample.exe [tcp|ras|serial]
	/// </summary>
	class Program : UniCom.iUniComEvents
	{
		private string name;
		private UniCom.UniCom unicom;
		/// <summary>
		/// The ID stays -1 until OnUCConnectionEstablished reports the real one.
		/// </summary>
		private int connectionID = -1;
		private ManualResetEvent connected = new ManualResetEvent(false);
		private ManualResetEvent received = new ManualResetEvent(false);

		Program(string name)
		{
			this.name = name;
			unicom = new UniCom.UniCom(this);
		}

		static int Main(string[] args)
		{
			string mode = args.Length > 0 ? args[0] : "tcp";
			string dir = AppDomain.CurrentDomain.BaseDirectory;
			Program server = new Program("server"), client = new Program("client");
			try
			{
				// Serial mode reads serial_server.ini, and every other mode shares server.ini; the
				// client reads client_<mode>.ini, for instance client_ras.ini.
				server.unicom.SetSettings(Path.Combine(dir, mode == "serial" ? "serial_server.ini" : "server.ini"));
				if (mode == "serial") server.unicom.StartSerialPortMonitor(); else server.unicom.StartPortMonitor();
				// This leaves the server half a second to start its monitor before the client
				// connects.
				Thread.Sleep(500);
				client.unicom.SetSettings(Path.Combine(dir, "client_" + mode + ".ini"));
				client.unicom.CreateConnection();
				if (!client.connected.WaitOne(20000))
				{
					Console.WriteLine("client: no connection");
					return 1;
				}
				string text = "Hello from the UniCom client, " + DateTime.Now.ToString("HH:mm:ss");
				// The connection ID read here was stored by the callback before it set the event
				// that ended the wait above.
				client.unicom.SendMessage(client.connectionID, client.unicom.ParseStringToUniChars(text));
				if (!server.received.WaitOne(20000))
				{
					Console.WriteLine("server: nothing received");
					return 1;
				}
				return 0;
			}
			finally
			{
				// Both ends are closed in the finally block, so this also happens on the early
				// returns with exit code 1 and on exceptions.
				client.unicom.Close();
				server.unicom.Close();
			}
		}

		public void OnUCConnectionEstablished(int connectionID)
		{
			Console.WriteLine(name + ": connection " + connectionID + " established");
			// The ID is stored before Set, so Main, which waits on connected, always sees the new
			// value.
			this.connectionID = connectionID;
			connected.Set();
		}

		public void OnUCConnectionEstablishedFailed()
		{
			Console.WriteLine(name + ": connection failed");
		}

		public void OnUCClientConnected(int connectionID)
		{
			Console.WriteLine(name + ": client connected as " + connectionID);
		}

		public void OnUCMessageReceived(int connectionID, UniCom.UniComMessage message)
		{
			Console.WriteLine(name + ": received \"" + unicom.ParseUniCharsToString(message.Data) + "\" (" + message.Length + " bytes)");
			received.Set();
		}

		public void OnUCMessageSent(int connectionID, int messageID)
		{
			Console.WriteLine(name + ": message " + messageID + " sent");
		}

		public void OnUCMessageSentFailed(int connectionID, int messageID)
		{
			Console.WriteLine(name + ": message " + messageID + " failed");
		}

		public void OnUCConnectionLost(int connectionID)
		{
			Console.WriteLine(name + ": connection " + connectionID + " lost");
		}

		public void OnUCError(UniCom.UniComError ue)
		{
			Console.WriteLine(name + ": " + ue);
		}
	}
}
