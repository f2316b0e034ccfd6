/*
 * Reads a unit's four-byte serial from Data2 to Data5 of a reply, the same positions
 * DhcpSetLanAddress writes it to; Data1 is not read.
 */
using Ixmelor.DoucheSysteem.DataCom;

namespace Ixmelor.DoucheSysteem.Communication
{
    internal class DhcpResponseGetSerial : Message
    {
        public byte[] Serial
        {
            get { return bSerial; }
        }
        byte[] bSerial = new byte[4];

        public DhcpResponseGetSerial(Packet packet)
            : base(packet)
        {
            bSerial[0] = packet.Data2;
            bSerial[1] = packet.Data3;
            bSerial[2] = packet.Data4;
            bSerial[3] = packet.Data5;
        }
    }
}
