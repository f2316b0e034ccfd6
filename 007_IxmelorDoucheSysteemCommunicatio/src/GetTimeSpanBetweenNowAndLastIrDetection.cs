/*
 * Builds the query for the time span since a unit's last IR detection, with no data bytes.
 * CreateMessage decodes the reply into ResponseGetTimeSpanBetweenNowAndLastIrDetection, which
 * holds it as a TimeSpan.
 */
using Ixmelor.DoucheSysteem.DataCom;

namespace Ixmelor.DoucheSysteem.Communication
{
    internal class GetTimeSpanBetweenNowAndLastIrDetection : Message
    {
        #region (De)Constructor
        internal GetTimeSpanBetweenNowAndLastIrDetection(byte lanAddress)
            : base(Message.eCommands.GetTimeSpanBetweenNowAndLastIrDetection, lanAddress)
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
