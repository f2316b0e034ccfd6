/*
 * Wraps System.IO.Ports.SerialPort for subclasses. CommSettings supplies the port, baud rate, data
 * bits, parity, stop bits and handshake; Open builds and opens the port and starts a background
 * reader. The reader hands every received byte to OnRxChar until Close clears the shared online
 * flag. Send writes under a lock and throws once the port is closed. IsPortAvailable probes a name
 * by opening and closing a separate port with the same settings.
 */
using System;
using System.IO;
using System.Threading;

namespace UniCom.Serial
{
	/// <summary>
	/// CreatePort casts this enum straight to System.IO.Ports.Parity, whose values run None, Odd,
	/// Even, Mark, Space from 0, so the order here must stay the same.
	/// </summary>
	public enum Parity { none, odd, even, mark, space }

	/// <summary>
	/// These values are mapped by name, not cast, because System.IO.Ports.StopBits starts with None
	/// at 0 and One at 1.
	/// </summary>
	public enum StopBits { one, onePointFive, two }

	public enum Handshake { none, XonXoff, CtsRts, DsrDtr }

	internal enum PortStatus { absent = -1, unavailable = 0, available = 1 }

	internal class CommBaseSettings
	{
		internal string port = "COM1";
		internal int baudRate = 9600;
		internal Handshake handshake = Handshake.none;
		internal int dataBits = 8;
		internal Parity parity = Parity.none;
		internal StopBits stopBits = StopBits.one;

		internal void SetStandard(string port, int baud, Handshake hs)
		{
			this.port = port;
			baudRate = baud;
			handshake = hs;
		}
	}

	/// <summary>
	/// A serial port over System.IO.Ports: opens the port of CommSettings() and calls OnRxChar for
	/// every received byte, from a reader thread of its own (Mono never raises DataReceived).
	/// </summary>
	internal abstract class CommBase
	{
		private System.IO.Ports.SerialPort port = null;
		private Thread thrReader = null;
		private readonly object sendLock = new object();
		/// <summary>
		/// The flag is volatile because the reader thread polls it while Close clears it from
		/// another thread.
		/// </summary>
		private volatile bool online = false;

		protected virtual CommBaseSettings CommSettings()
		{
			return new CommBaseSettings();
		}

		protected virtual void OnRxChar(byte ch)
		{
		}

		protected bool Online
		{
			get { return online; }
		}

		private static System.IO.Ports.SerialPort CreatePort(CommBaseSettings cs)
		{
			System.IO.Ports.StopBits stopBits = cs.stopBits == StopBits.two ? System.IO.Ports.StopBits.Two
				: cs.stopBits == StopBits.onePointFive ? System.IO.Ports.StopBits.OnePointFive : System.IO.Ports.StopBits.One;
			System.IO.Ports.SerialPort p = new System.IO.Ports.SerialPort(cs.port, cs.baudRate, (System.IO.Ports.Parity)cs.parity, cs.dataBits, stopBits);
			// SerialPort has no DSR/DTR flow control: DTR is only switched on for it.
			p.Handshake = cs.handshake == Handshake.XonXoff ? System.IO.Ports.Handshake.XOnXOff
				: cs.handshake == Handshake.CtsRts ? System.IO.Ports.Handshake.RequestToSend : System.IO.Ports.Handshake.None;
			p.DtrEnable = cs.handshake == Handshake.DsrDtr;
			// With this timeout, Read gives up at least every 200 ms, so the read loop rechecks
			// online and ends within about that long after Close.
			p.ReadTimeout = 200;
			return p;
		}

		internal bool Open()
		{
			if (online)
			{
				return false;
			}
			port = CreatePort(CommSettings());
			port.Open();
			// online must be true before the reader starts, because the read loop exits as soon as
			// it finds the flag false.
			online = true;
			thrReader = new Thread(ReadThread);
			thrReader.IsBackground = true;
			thrReader.Start();
			return true;
		}

		private void ReadThread()
		{
			byte[] buf = new byte[256];
			while (online)
			{
				int n;
				try
				{
					n = port.Read(buf, 0, buf.Length);
				}
				catch (TimeoutException)
				{
					continue;
				}
				catch (Exception)
				{
					// For other read errors, waiting 100 ms keeps a failing port from turning the
					// loop into a busy spin.
					Thread.Sleep(100);
					continue;
				}
				// Testing online for every byte stops delivery partway through a buffer once Close
				// has run.
				for (int i = 0; i < n && online; i++)
				{
					OnRxChar(buf[i]);
				}
			}
		}

		internal void Close()
		{
			if (!online)
			{
				return;
			}
			online = false;
			// Close can be called from OnRxChar on the reader thread itself, and a thread cannot
			// wait for its own end, so the join is skipped then.
			if (thrReader != Thread.CurrentThread)
			{
				// The wait is capped at one second, after which the port is closed even if the
				// reader has not finished.
				thrReader.Join(1000);
			}
			try
			{
				port.Close();
			}
			catch (Exception)
			{
			}
		}

		internal void Send(byte[] data)
		{
			// The lock keeps writes from several threads from interleaving, and the online check
			// inside it makes a send after Close throw IOException.
			lock (sendLock)
			{
				if (!online)
				{
					throw new IOException("Port is not open");
				}
				port.Write(data, 0, data.Length);
			}
		}

		/// <summary>Probes the port by opening it (pseudo-terminals are not listed by GetPortNames).</summary>
		internal PortStatus IsPortAvailable(string portName)
		{
			// A name counts as present when it is an existing file path or appears in
			// GetPortNames, and only then is an open attempted.
			if (!File.Exists(portName) && Array.IndexOf(System.IO.Ports.SerialPort.GetPortNames(), portName) < 0)
			{
				return PortStatus.absent;
			}
			try
			{
				// A new SerialPort instance is used, so the port this object may already have open
				// is left alone; opening a port that is in use fails and gives unavailable.
				System.IO.Ports.SerialPort p = CreatePort(CommSettings());
				p.PortName = portName;
				p.Open();
				p.Close();
				return PortStatus.available;
			}
			catch (Exception)
			{
				return PortStatus.unavailable;
			}
		}
	}
}
