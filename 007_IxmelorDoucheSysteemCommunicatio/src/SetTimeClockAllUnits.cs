/*
 * Sends the host's current local time of day to LAN address 0 as hour, minute and second.
 */
using System;
using Ixmelor.DoucheSysteem.DataCom;

namespace Ixmelor.DoucheSysteem.Communication
{
    internal class SetTimeClockAllUnits : Message
    {
        #region (De)Constructor
        internal SetTimeClockAllUnits()
            : base(Message.eCommands.SetTimeClockAllUnits, 0)
        {
        }

        #endregion // (De)Constructor

        #region Methods (1)

        protected override void SetDataBytesToPacketWichMustBeSend(Packet packet)
        {
            // The hour is the 24-hour value, 0 to 23.
            packet.Data1 = (byte)DateTime.Now.Hour;
            packet.Data2 = (byte)DateTime.Now.Minute;
            packet.Data3 = (byte)DateTime.Now.Second;
        }
        #endregion 
    }
}
