/*
 * Message whose command and payload bytes are all chosen by the caller; SendCustomCommand uses it
 * to send raw test packets.
 */
using Ixmelor.DoucheSysteem.DataCom;
using Ixmelor.DoucheSysteem.Common.Config;
using Ixmelor.DoucheSysteem.Common;

namespace Ixmelor.DoucheSysteem.Communication
{
    internal class CustomMessage : Message
    {
        byte bLanAddress;
        byte bCommand;
        byte bData1;
        byte bData2;
        byte bData3;
        byte bData4;
        byte bData5;
        byte? bCrc;

        /// <summary>
        /// The base is built with the DhcpGetSerial command, but the override below overwrites the
        /// packet's Command byte with the caller's value.
        /// </summary>
        internal CustomMessage(byte LanAddress, byte Command, byte Data1, byte Data2, byte Data3, byte Data4, byte Data5, byte? Crc) : base(eCommands.DhcpGetSerial, LanAddress)
        {
            bLanAddress = LanAddress;
            bCommand = Command;
            bData1 = Data1;
            bData2 = Data2;
            bData3 = Data3;
            bData4 = Data4;
            bData5 = Data5;
            bCrc = Crc;
        }

        protected override void SetDataBytesToPacketWichMustBeSend(Packet packet)
        {
            packet.Command = bCommand;
            packet.Data1 = bData1;
            packet.Data2 = bData2;
            packet.Data3 = bData3;
            packet.Data4 = bData4;
            packet.Data5 = bData5;

            // A CRC is set explicitly only when one was given; with null, SetCustomSendCrc is not
            // called.
            if(bCrc.HasValue)
                packet.SetCustomSendCrc(bCrc.Value);
        }
    }
}
