/*
 * Builds the GetTemperatureOffset query for the unit at the given LAN address, with no data bytes.
 * The reply is decoded as ResponseGetTemperatureOffset.
 */
using Ixmelor.DoucheSysteem.DataCom;

namespace Ixmelor.DoucheSysteem.Communication
{
    internal class GetTemperatureOffset : Message
    {
        #region (De)Constructor

        internal GetTemperatureOffset(byte lanAddress)
            : base(Message.eCommands.GetTemperatureOffset, lanAddress)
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
