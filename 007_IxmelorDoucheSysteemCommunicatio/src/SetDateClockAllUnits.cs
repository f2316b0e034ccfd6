/*
 * Sends the host's current local date to LAN address 0 in four data bytes: day, month, century,
 * and year within the century.
 */
using System;
using Ixmelor.DoucheSysteem.DataCom;

namespace Ixmelor.DoucheSysteem.Communication
{
    internal class SetDateClockAllUnits : Message
    {
        #region (De)Constructor
        internal SetDateClockAllUnits()
            : base(Message.eCommands.SetDateClockAllUnits, 0)
        {
        }

        #endregion // (De)Constructor
        #region Methods (1)
        protected override void SetDataBytesToPacketWichMustBeSend(Packet packet)
        {
            packet.Data1 = (byte)DateTime.Now.Day;
            packet.Data2 = (byte)DateTime.Now.Month;
            // The year is split in two: 2024 gives 20 in Data3 and 24 in Data4.
            packet.Data3 = (byte)(DateTime.Now.Year / 100);
            packet.Data4 = (byte)(DateTime.Now.Year - packet.Data3 * 100);
        }

        #endregion 
    }
}
