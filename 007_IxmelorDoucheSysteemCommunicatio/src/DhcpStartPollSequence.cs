/*
 * Builds the DhcpStartPollSequence request for LAN address 0. Message.GetPacket fills in the
 * command and address, and the empty override adds no data.
 */
using Ixmelor.DoucheSysteem.DataCom;

namespace Ixmelor.DoucheSysteem.Communication
{
    internal class DhcpStartPollSequence : Message
    {
        #region (De)Constructor

        public DhcpStartPollSequence() : base(Message.eCommands.DhcpStartPollSequence,  0) { }

        #endregion // (De)Constructor

        #region Methods (1)

        protected override void SetDataBytesToPacketWichMustBeSend(Packet packet)
        {
            
        }

        #endregion 
    }
}
