/*
 * Wraps the first two data bytes of a reply, Data1 then Data2, into the FirmwareVersion that
 * GetFirmwareVersion returns.
 */
using Ixmelor.DoucheSysteem.Common;
using Ixmelor.DoucheSysteem.DataCom;

namespace Ixmelor.DoucheSysteem.Communication
{
    internal class ResponseGetFirmwareVersion : Message
    {
        public FirmwareVersion FirmwareVersion { get; private set; }

        internal ResponseGetFirmwareVersion(Packet packet)
            : base(packet)
        {
            FirmwareVersion = new FirmwareVersion(packet.Data1, packet.Data2);
        }
    }
}
