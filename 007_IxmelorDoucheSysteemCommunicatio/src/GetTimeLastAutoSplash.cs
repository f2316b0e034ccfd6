/*
 * Builds the query for the time of a unit's last auto splash, sent without data bytes.
 * CreateMessage decodes the reply as ReponseGetTimeLastAutoSplash.
 */
using Ixmelor.DoucheSysteem.DataCom;

namespace Ixmelor.DoucheSysteem.Communication
{
    internal class GetTimeLastAutoSplash : Message
    {
        #region (De)Constructor
        
        internal GetTimeLastAutoSplash(byte lanAddress)
            : base(Message.eCommands.GetTimeLastAutoSplash, lanAddress)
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
