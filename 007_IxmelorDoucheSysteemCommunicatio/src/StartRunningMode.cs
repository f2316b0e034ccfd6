using Ixmelor.DoucheSysteem.DataCom;

namespace Ixmelor.DoucheSysteem.Communication
{
    /// <summary>
    /// Start running mode, mode after powering up or waking up.
    /// </summary>
    internal class StartRunningMode : Message
    {
        #region (De)Constructor

        /// <summary>
        /// Request with no payload. The unit acknowledges with 0x25.
        /// </summary>
        internal StartRunningMode(byte lanAddress)
            : base(Message.eCommands.StartRunningModeUnit, lanAddress) { }

        #endregion // (De)Constructor

        #region Methods (1)

        protected override void SetDataBytesToPacketWichMustBeSend(Packet packet)
        {
        }
        #endregion 
    }
}
