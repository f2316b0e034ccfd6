/*
 * Tells one unit to leave running mode; the request carries no data bytes, and the manager accepts
 * only a ResponseStopRunningModeUnit acknowledgement.
 */
using Ixmelor.DoucheSysteem.DataCom;

namespace Ixmelor.DoucheSysteem.Communication
{
    internal class StopRunningMode : Message
    {
        internal StopRunningMode(byte lanAddress)
            : base(eCommands.StopRunningModeUnit, lanAddress)
        {
        }

        protected override void SetDataBytesToPacketWichMustBeSend(Packet packet)
        {
        }
    }
}
