/*
 * Requests one configuration property from a unit; the enum's numeric value travels in Data1, so
 * only values from 0 to 255 survive the byte cast unchanged.
 */
using Ixmelor.DoucheSysteem.Common.Config;
using Ixmelor.DoucheSysteem.DataCom;

namespace Ixmelor.DoucheSysteem.Communication
{
    internal class GetConfig : Message
    {
        UnitCfg.eProperties property;

        internal GetConfig(byte lanAddress, UnitCfg.eProperties property)
            : base(eCommands.GetConfigUnit, lanAddress)
        {
            this.property = property;
        }

        protected override void SetDataBytesToPacketWichMustBeSend(Packet packet)
        {
            packet.Data1 = (byte)property;
        }
    }
}
