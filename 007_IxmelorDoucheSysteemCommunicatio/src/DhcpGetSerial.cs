/*
 * Builds the DhcpGetSerial request to LAN address 0 with no data bytes. Message.CreateMessage
 * turns the reply into a DhcpResponseGetSerial.
 */
using Ixmelor.DoucheSysteem.DataCom;

namespace Ixmelor.DoucheSysteem.Communication
{
    internal class DhcpGetSerial : Message
    {
        #region (De)Constructor

        public DhcpGetSerial() : base(Message.eCommands.DhcpGetSerial,  0) { }

        #endregion // (De)Constructor

        #region Methods (1)

        protected override void SetDataBytesToPacketWichMustBeSend(Packet packet)
        {
            
        }

        #endregion 
    }
}
