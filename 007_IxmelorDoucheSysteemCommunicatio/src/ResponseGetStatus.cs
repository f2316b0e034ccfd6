/*
 * Turns a status reply into a UnitState built from the packet's LAN address, single data bits and
 * two multi-bit values.
 */
using System;
using Ixmelor.DoucheSysteem.Common;
using Ixmelor.DoucheSysteem.DataCom;

namespace Ixmelor.DoucheSysteem.Communication
{
    internal class ResponseGetStatus : Message
    {
        #region Fields
        private UnitState state;
        #endregion
        #region Properties

        public UnitState State
        {
            get { return state; }
        }
        #endregion
        #region (De)Constructors

        internal ResponseGetStatus(Packet packet)
            : base(packet)
        {
            // Indexes 7 and 5 are passed in that order. The decimal adds the value at (8, 7) as
            // whole units to the value at (16, 4) as tenths, so 21 and 5 give 21.5. The last value
            // takes (24, 8) as the high byte and (32, 8) as the low byte, so 1 and 44 give 300.
            this.state = new Ixmelor.DoucheSysteem.Common.UnitState(packet.LanAddress, 
                packet[0],
                packet[1],
                packet[2],
                packet[3],
                packet[4],
                packet[7],
                packet[5],
                packet.GetIntegerValueFromDataBits(8, 7) * 1 + packet.GetIntegerValueFromDataBits(16, 4) * 0.1M,
                null,
                new UInt16?((ushort)(packet.GetIntegerValueFromDataBits(24, 8) * 256 + packet.GetIntegerValueFromDataBits(32, 8))));
        }
        #endregion // (De)Constructors
    }
}
