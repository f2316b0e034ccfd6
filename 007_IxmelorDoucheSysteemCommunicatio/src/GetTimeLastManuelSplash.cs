/*
 * Asks a unit for its last manual splash time; the request carries only the command and LAN
 * address, with no data bytes set.
 */
using Ixmelor.DoucheSysteem.DataCom;

namespace Ixmelor.DoucheSysteem.Communication
{
    internal class GetTimeLastManuelSplash : Message
    {
        internal GetTimeLastManuelSplash(byte lanAddress) : base(eCommands.GetTimeLastManuelSplash, lanAddress)
        { }

        protected override void SetDataBytesToPacketWichMustBeSend(Packet packet)
        {
        }
    }
}
