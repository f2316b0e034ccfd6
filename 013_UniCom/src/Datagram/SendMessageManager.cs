using System;

namespace UniCom.Datagram
{
	/// <summary>Cuts a message into DATA datagrams of 8000 bytes (TCP) or 50 bytes (serial).</summary>
	internal class SendMessageManager
	{
		private byte[] data;
		private Settings st;
		private RemoteHost rh;
		private int chunk;
		private int next = 0;
		private SendDatagramPacket current = null;

		internal SendMessageManager(byte[] data, Settings st, RemoteHost rh, bool serialConnection)
		{
			this.data = data ?? new byte[0];
			this.st = st;
			this.rh = rh;
			chunk = serialConnection ? SerialCommunicator.MAX_DATA_LENGTH : 8000;
		}

		/// <summary>At least one: an empty message is one empty datagram.</summary>
		internal int TotalDatagrams
		{
			get { return Math.Max(1, (data.Length + chunk - 1) / chunk); }
		}

		internal SendDatagramPacket Current
		{
			get { return current; }
		}

		/// <summary>The next datagram, null after the last one.</summary>
		internal SendDatagramPacket GetNextDatagram()
		{
			if (next >= TotalDatagrams)
			{
				return null;
			}
			int start = next * chunk;
			byte[] part = new byte[Math.Min(chunk, data.Length - start)];
			Array.Copy(data, start, part, 0, part.Length);
			current = new SendDatagramPacket(part, st, rh, MessageTypes.DATA, next, next == TotalDatagrams - 1);
			next++;
			return current;
		}
	}
}
