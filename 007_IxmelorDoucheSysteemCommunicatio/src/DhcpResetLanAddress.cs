/*
 * Builds the DhcpResetLanAddress request for LAN address 0. The empty override leaves every data
 * byte as the Packet constructor set it.
 */
using Ixmelor.DoucheSysteem.DataCom;

namespace Ixmelor.DoucheSysteem.Communication
{
    internal class DhcpResetLanAddress : Message
    {
        #region (De)Constructor
        internal DhcpResetLanAddress()
            : base(Message.eCommands.DhcpResetLanAddress, 0)
        {
        }

        #endregion // (De)Constructor

        #region Methods (1)
        protected override void SetDataBytesToPacketWichMustBeSend(Packet packet)
        {
        }

        #endregion 
    }
}
