/*
 * Two messages: one stops poll sequencing and is addressed to LAN address 0 with no payload; the
 * other assigns a LAN address to the unit whose four-byte serial is carried in Data2 to Data5.
 */
using Ixmelor.DoucheSysteem.DataCom;

namespace Ixmelor.DoucheSysteem.Communication
{
    internal class DhcpStopPollSequence : Message
    {
        public DhcpStopPollSequence()
            : base(eCommands.DhcpStopPollSequence, 0)
        {

        }

        protected override void SetDataBytesToPacketWichMustBeSend(Packet packet)
        {
            //No extentions needed
        }
    }

    internal class DhcpSetLanAddress : Message
    {
        byte[] bSerial;

        public DhcpSetLanAddress(byte lanAddress, byte[] serial)
            : base(eCommands.DhcpSetLanAddress, lanAddress)
        {
            bSerial = serial;
        }

        /// <summary>
        /// Data1 holds the serial length 4; serial needs at least four bytes, or filling the packet
        /// throws IndexOutOfRangeException.
        /// </summary>
        protected override void SetDataBytesToPacketWichMustBeSend(Packet packet)
        {
            packet.Data1 = 4; //Serial number length
            packet.Data2 = bSerial[0];
            packet.Data3 = bSerial[1];
            packet.Data4 = bSerial[2];
            packet.Data5 = bSerial[3];
        }
    }
}
