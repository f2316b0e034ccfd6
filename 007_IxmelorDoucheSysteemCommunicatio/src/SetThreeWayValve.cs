/*
 * Command for the three-way valve: Data1 carries the duration, Data2 the pulse time, Data3 1 to
 * run or 0 to stop, and Data4 is always the constant 60.
 */
using Ixmelor.DoucheSysteem.DataCom;

namespace Ixmelor.DoucheSysteem.Communication
{
    internal class SetThreeWayValve : Message
    {
        byte bPulseTimeInSeconds;
        byte bDurationInSeconds;
        bool bRunStop;

        internal SetThreeWayValve(byte lanAddress, byte durationInSeconds, byte pulseTimeInSeconds, bool runStop)
            : base(eCommands.SetThreeWayValve, lanAddress)
        {
            bDurationInSeconds = durationInSeconds;
            bPulseTimeInSeconds = pulseTimeInSeconds;
            bRunStop = runStop;
        }

        protected override void SetDataBytesToPacketWichMustBeSend(Packet packet)
        {
            packet.Data1 = bDurationInSeconds;
            packet.Data2 = bPulseTimeInSeconds;
            packet.Data3 = (byte)(bRunStop == true ? 1 : 0);
            packet.Data4 = (byte)60;
        }
    }
}
