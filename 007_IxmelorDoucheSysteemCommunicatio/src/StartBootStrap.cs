/*
 * Builds the StartBootTrapMode command for one unit, carrying one version byte in Data1.
 * CreateMessage routes the reply to ResponseAcknowledgement.
 */
using Ixmelor.DoucheSysteem.DataCom;

namespace Ixmelor.DoucheSysteem.Communication
{
    internal class StartBootStrap : Message
    {
        #region Fields

        private byte bMayorVersion;
        #endregion // Fields
        #region (De)Constructors

        internal StartBootStrap(byte lanAddress, byte mayorVersion)
            : base (Message.eCommands.StartBootTrapMode, lanAddress)
        {
            this.bMayorVersion = mayorVersion;
        }

        #endregion // (De)Constructors

        #region Methods (1)

        protected override void SetDataBytesToPacketWichMustBeSend(Packet packet)
        {
            // The byte is sent unchanged, as given to the constructor.
            packet.Data1 = this.bMayorVersion;
        }

        #endregion 
    }
}
