/*
 * Builds the command that sets a unit's temperature offset as a sign-and-magnitude value in two
 * bytes: whole units and tenths.
 */
using System;
using Ixmelor.DoucheSysteem.DataCom;

namespace Ixmelor.DoucheSysteem.Communication
{
    internal class SetTemperatureOffset : Message
    {

        #region Fields

        private decimal dTemperatureOffset;

        #endregion

        #region Methods

        internal SetTemperatureOffset(byte lanAddress, decimal temperatureOffset)
            : base(Message.eCommands.SetTemperatureOffset, lanAddress)
        {
            this.dTemperatureOffset = temperatureOffset;

            // Rejects magnitudes above 99 at construction, so 99.5 throws while -99 passes. This
            // keeps the whole part below 0x80, leaving the top bit free for the sign.
            if (Math.Abs(this.dTemperatureOffset) > 99)
            {
                throw new ArgumentOutOfRangeException();
            }
        }

        protected override void SetDataBytesToPacketWichMustBeSend(Packet packet)
        {
            if (this.dTemperatureOffset >= 0)
            {
                packet.Data1 = (byte)this.dTemperatureOffset;
                // The decimal-to-byte cast truncates, so 12.37 sends 12 and 3. Hundredths are
                // lost.
                packet.Data2 = (byte)((Math.Abs(this.dTemperatureOffset) - packet.Data1) * 10);
            }
            else
            {
                packet.Data1 = (byte)Math.Abs(this.dTemperatureOffset);
                packet.Data2 = (byte)((Math.Abs(this.dTemperatureOffset) - packet.Data1) * 10);

                // The sign goes in the top bit: -3.5 sends 0x83 and 5.
                packet.Data1 += 0x80;
            }
        }

        #endregion
    }
}
