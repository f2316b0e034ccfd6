/*
 * Builds the SetSolidValve command for one unit from a duration, a pulse time and a run/stop flag.
 * The byte layout matches SetValve's and only the command code differs. CreateMessage reads the
 * reply as a ResponseAcknowledgement.
 */
using Ixmelor.DoucheSysteem.DataCom;

namespace Ixmelor.DoucheSysteem.Communication
{
    internal class SetSolidValve : Message
    {
        #region Fields

        private byte bPulseTimeInSeconds;
        private byte bDurationInSeconds;
        private bool bRunStop;
        #endregion
        #region (De)Constructors

        /// <summary>
        /// Duration comes before pulse time, both here and in Data1 and Data2.
        /// </summary>
        internal SetSolidValve(byte lanAddress, byte durationInSeconds, byte pulseTimeInSeconds, bool runStop)
            : base(Message.eCommands.SetSolidValve, lanAddress)
        {
            this.bDurationInSeconds = durationInSeconds;
            this.bPulseTimeInSeconds = pulseTimeInSeconds;
            this.bRunStop = runStop;
        }

        #endregion //(De)Constructors

        #region Methods (1)

        protected override void SetDataBytesToPacketWichMustBeSend(Packet packet)
        {
            packet.Data1 = (byte)this.bDurationInSeconds;
            packet.Data2 = (byte)this.bPulseTimeInSeconds;
            // The flag is sent as 1 for true and 0 for false.
            packet.Data3 = (byte)(bRunStop ? 1 : 0);
        }
        #endregion 
    }
}
