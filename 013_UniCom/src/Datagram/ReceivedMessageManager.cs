using System.IO;
using UniCom.Exceptions;

namespace UniCom.Datagram
{
	/// <summary>Puts the DATA datagrams of one connection back together into messages.</summary>
	internal class ReceivedMessageManager
	{
		private MemoryStream message = new MemoryStream();
		private int expected = 0;
		private bool complete = false;
		private ReceivedDatagramPacket lastInserted = null;

		/// <summary>Sequence 0 starts a new message; any other must be the next one.</summary>
		internal void SetNextDatagram(ReceivedDatagramPacket rdp)
		{
			if (rdp.SequenceNumber == 0)
			{
				message = new MemoryStream();
			}
			else if (rdp.SequenceNumber != expected || complete)
			{
				throw new SequenceNumberException("Sequence number " + rdp.SequenceNumber + " received, " + expected + " expected");
			}
			byte[] d = rdp.GetData();
			message.Write(d, 0, d.Length);
			expected = rdp.SequenceNumber + 1;
			complete = rdp.LastDatagram;
			lastInserted = rdp;
		}

		internal bool MessageIsComplete()
		{
			return complete;
		}

		/// <summary>The whole message; the manager is then ready for the next one.</summary>
		internal byte[] GetData()
		{
			byte[] d = message.ToArray();
			message = new MemoryStream();
			complete = false;
			expected = 0;
			return d;
		}

		internal ReceivedDatagramPacket LastInserted
		{
			get { return lastInserted; }
		}
	}
}
