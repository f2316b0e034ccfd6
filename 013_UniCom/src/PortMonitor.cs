/*
 * Listens on a TCP port on all local addresses and passes every accepted socket to the owning
 * UniCom's OnClientConnect, all from one background thread. StartPortMonitor may run only once
 * until StopPortMonitoring stops the listener, and stopping it also ends the accept loop.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace UniCom
{
	/// <summary>
	/// The TCP listener of the server side: hands each accepted socket to UniCom.OnClientConnect.
	/// </summary>
	internal class PortMonitor
	{
		private UniCom unicom;
		private TcpListener listener = null;

		internal PortMonitor(UniCom u)
		{
			unicom = u;
		}

		internal bool IsMonitoring
		{
			get { return listener != null; }
		}

		internal void StartPortMonitor(int port)
		{
			if (listener != null)
			{
				throw new Exception("The port monitor is already monitoring a port");
			}
			TcpListener l = new TcpListener(IPAddress.Any, port);
			l.Start();
			listener = l;
			// The thread gets the local listener, not the field, so it keeps its own listener
			// after StopPortMonitoring clears the field.
			Thread thrAccept = new Thread(() => AcceptThread(l));
			thrAccept.IsBackground = true;
			thrAccept.Start();
		}

		private void AcceptThread(TcpListener l)
		{
			while (true)
			{
				Socket s;
				try
				{
					s = l.AcceptSocket();
				}
				catch (Exception)
				{
					return; // the listener was stopped
				}
				try
				{
					// A failure while taking over one client is only logged, so the loop goes on
					// accepting further clients.
					unicom.OnClientConnect(s);
				}
				catch (Exception e)
				{
					unicom.AppendToLogFile("Accepting client failed: " + e.Message);
				}
			}
		}

		internal void StopPortMonitoring()
		{
			TcpListener l = listener;
			listener = null;
			if (l != null)
			{
				l.Stop();
			}
		}
	}
}
