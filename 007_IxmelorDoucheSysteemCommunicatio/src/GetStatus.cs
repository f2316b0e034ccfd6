using Ixmelor.DoucheSysteem.DataCom;

namespace Ixmelor.DoucheSysteem.Communication
{
    /// <summary>
    /// Present the status of a unit in instance.
    /// </summary>
    internal class GetStatus : Message
    {

        #region (De)Constructors

        /// <summary>
        /// Request with no payload. The unit answers with ResponseGetStatus, code 0x21.
        /// </summary>
        internal GetStatus(byte lanAddress) : base(Message.eCommands.GetStatusUnit, lanAddress) { }

        #endregion // (De)Constructors
        #region Methods

        protected override void SetDataBytesToPacketWichMustBeSend(Packet packet) { }

        #endregion // Methods
    }
}
