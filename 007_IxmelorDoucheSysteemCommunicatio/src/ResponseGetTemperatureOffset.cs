/*
 * Decodes a temperature offset from a reply, with Data1 as the whole part and Data2 as tenths.
 */
using Ixmelor.DoucheSysteem.DataCom;
using Ixmelor.DoucheSysteem.Common;

namespace Ixmelor.DoucheSysteem.Communication
{
    internal class ResponseGetTemperatureOffset : Message
    {
        decimal dOffset;

        public decimal Offset
        {
            get { return dOffset; }
        }

        internal ResponseGetTemperatureOffset(Packet packet)
            : base(packet)
        {
            // Above 120, Data1 is read as negative around 128: Data1 130 with Data2 5 gives (130 -
            // 128) * -1 = -2, then -0.5, so -2.5; otherwise Data1 3 with Data2 4 gives 3.4.
            if (packet.Data1 > 120)
            {
                this.dOffset = (decimal)packet.Data1;
                this.dOffset = (dOffset - 128) * -1;
                this.dOffset += (decimal)packet.Data2 / (-10);

            }
            else
            {
                this.dOffset = (decimal)packet.Data1;
                this.dOffset += (decimal)packet.Data2 / (10);

            }
        }
    }
}
