/*
 * Builds the SetValve command for one unit from a duration, a pulse time and a run/stop flag.
 * CreateMessage reads the ReponseSetPulseValve reply as a ResponseAcknowledgement.
 */
using Ixmelor.DoucheSysteem.DataCom;

namespace Ixmelor.DoucheSysteem.Communication
{
    internal class SetValve : Message
    {
        #region Fields
        private byte bPulseTimeInSeconds;
        private byte bDurationInSeconds;
        private bool bRunStop;

        #endregion

        #region (De)Constructors

        /// <summary>
        /// Arguments are stored as given, so both times must already fit a byte.
        /// </summary>
        internal SetValve(byte lanAddress, byte durationInSeconds, byte pulseTimeInSeconds, bool runStop)
            : base(Message.eCommands.SetValve, lanAddress)
        {
            this.bDurationInSeconds = durationInSeconds;
            this.bPulseTimeInSeconds = pulseTimeInSeconds;
            this.bRunStop = runStop;
        }

        #endregion //(De)Constructors
        #region Methods

        protected override void SetDataBytesToPacketWichMustBeSend(Packet packet)
        {
            packet.Data1 = (byte)this.bDurationInSeconds;
            packet.Data2 = (byte)this.bPulseTimeInSeconds;
            // Data1 holds the duration, Data2 the pulse time, and Data3 is 1 for run and 0 for
            // stop.
            packet.Data3 = (byte)(bRunStop ? 1 : 0);
        }
        #endregion //Methods
    }
}
