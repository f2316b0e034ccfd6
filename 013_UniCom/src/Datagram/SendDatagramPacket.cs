using System;

namespace UniCom.Datagram
{
	internal class SendDatagramPacket : DatagramPacket
	{
		/// <summary>A control datagram without data.</summary>
		internal SendDatagramPacket(Settings st, RemoteHost rh, MessageTypes t)
			: this(null, st, rh, t, 0, true)
		{
		}

		/// <summary>
		/// The flags come from the settings (encryption is only announced: there is no cipher);
		/// rh is the peer, null before the setup.
		/// </summary>
		internal SendDatagramPacket(byte[] data, Settings st, RemoteHost rh, MessageTypes t, int sequenceNumber, bool lastDatagram)
		{
			if (data != null)
			{
				this.data = data;
			}
			messageType = t;
			this.sequenceNumber = sequenceNumber;
			datagramID = NextDatagramID();
			flags = FLAG_UNICOM;
			if (st.ConnectionType == ConnectionTypes.RAS_AND_TCP_IP) flags |= FLAG_RAS;
			if (st.UsingEncryption) flags |= FLAG_ENCRYPTION;
			if (st.EncryptionRequired) flags |= FLAG_ENCRYPTION_REQUIRED;
			if (lastDatagram) flags |= FLAG_LAST;
		}

		/// <summary>An acknowledgement carries the id of the datagram it acknowledges.</summary>
		internal void SetDataGramID(byte id)
		{
			datagramID = id;
		}

		internal byte[] GetDatagram()
		{
			byte[] b = new byte[HEADER_SIZE + data.Length];
			b[0] = MARKER;
			b[1] = (byte)messageType;
			b[2] = flags;
			b[3] = datagramID;
			b[5] = (byte)(sequenceNumber >> 8);
			b[6] = (byte)sequenceNumber;
			b[7] = (byte)(data.Length >> 8);
			b[8] = (byte)data.Length;
			Array.Copy(data, 0, b, HEADER_SIZE, data.Length);
			ushort crc = CRC(b);
			b[11] = (byte)(crc >> 8);
			b[12] = (byte)crc;
			return b;
		}
	}
}
