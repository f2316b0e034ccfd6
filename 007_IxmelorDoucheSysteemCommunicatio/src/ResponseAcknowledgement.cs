/*
 * Wraps the replies that CreateMessage routes here for nine reply codes, reducing each to one
 * yes-or-no flag.
 */
using Ixmelor.DoucheSysteem.DataCom;

namespace Ixmelor.DoucheSysteem.Communication
{
    internal class ResponseAcknowledgement : Message
    {
        #region Fields

        private bool bAcknowledgement;
        #endregion
        #region Properties

        public bool Acknowledgement
        {
            get { return bAcknowledgement; }
        }

        #endregion
        #region (De)Constructos

        internal ResponseAcknowledgement(Packet packet)
            : base(packet)
        {
            // True only when Data1 equals 0x06. Every other value, zero included, reads as false.
            this.bAcknowledgement = packet.Data1 == 0x06;
        }

        #endregion // (De)Constructors
    }
}
