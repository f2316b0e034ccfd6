/*
 * Builds a firmware version query for one unit under the GetSoftwareVersion command. CreateMessage
 * maps the ResponseGetSoftwareVersion reply to ResponseGetFirmwareVersion.
 */
using Ixmelor.DoucheSysteem.DataCom;

namespace Ixmelor.DoucheSysteem.Communication
{
    internal class GetFirmwareVersion : Message
    {
        #region (De)Constructors

        public GetFirmwareVersion(byte lanAddress) : 
            base(Message.eCommands.GetSoftwareVersion, lanAddress) { }

        #endregion // (De)Constructors
        #region Methods (1)

        protected override void SetDataBytesToPacketWichMustBeSend(Packet packet)
        {
            // The base method is empty, so no data bytes are set.
            base.SetDataBytesToPacketWichMustBeSend(packet);
        }

        #endregion 
    }
}
