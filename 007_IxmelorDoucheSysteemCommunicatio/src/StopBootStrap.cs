/*
 * Builds the StopBootTrapMode command for LAN address 0 with no data bytes. CreateMessage has no
 * case for this code.
 */
using Ixmelor.DoucheSysteem.DataCom;

namespace Ixmelor.DoucheSysteem.Communication
{
    internal class StopBootStrap : Message
    {
        #region (De)Constructors

        internal StopBootStrap()
            : base (Message.eCommands.StopBootTrapMode, 0)
        {
        }

        #endregion // (De)Constructors

        #region Methods (1)

        protected override void SetDataBytesToPacketWichMustBeSend(Packet packet)
        {
        }

        #endregion 
    }
}
