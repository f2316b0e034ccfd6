using System;
using UniCom.Exceptions;

namespace UniCom.Datagram
{
	internal class ReceivedDatagramPacket : DatagramPacket
	{
		/// <summary>
		/// Reads one datagram. Checks the size first (not complete / more than one datagram),
		/// then the marker and CRC, then the message type.
		/// </summary>
		internal ReceivedDatagramPacket(byte[] b)
		{
			if (b.Length < HEADER_SIZE)
			{
				throw new DatagramNotCompleteException("Datagram header not complete");
			}
			int length = (b[7] << 8) | b[8];
			if (b.Length < HEADER_SIZE + length)
			{
				throw new DatagramNotCompleteException("Datagram not complete");
			}
			if (b.Length > HEADER_SIZE + length)
			{
				throw new DataContainsMoreDatagramsException(HEADER_SIZE + length);
			}
			if (b[0] != MARKER || CRC(b) != ((b[11] << 8) | b[12]))
			{
				throw new CRCException("Datagram CRC error");
			}
			if (b[1] < 1 || b[1] > 10)
			{
				throw new MessageTypeException("Unknown message type " + b[1]);
			}
			messageType = (MessageTypes)b[1];
			flags = b[2];
			datagramID = b[3];
			sequenceNumber = (b[5] << 8) | b[6];
			data = new byte[length];
			Array.Copy(b, HEADER_SIZE, data, 0, length);
		}

		internal byte[] GetData()
		{
			return data;
		}
	}
}
