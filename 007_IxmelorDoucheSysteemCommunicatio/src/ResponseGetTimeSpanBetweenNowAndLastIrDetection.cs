/*
 * Decodes the reply to the last-IR-detection query into a TimeSpan.
 */
using System;
using Ixmelor.DoucheSysteem.DataCom;

namespace Ixmelor.DoucheSysteem.Communication
{
    internal class ResponseGetTimeSpanBetweenNowAndLastIrDetection : Message
    {
        #region Fields
        private TimeSpan tsTimeSpan;
        #endregion
        #region Properties

        public TimeSpan TimeSpan
        {
            get { return this.tsTimeSpan; }
        }

        #endregion
        #region (De)Constructors

        internal ResponseGetTimeSpanBetweenNowAndLastIrDetection(Packet packet)
            : base(packet)
        {
            // Data1 to Data3 are hours, minutes and seconds, so 2, 5, 30 gives 02:05:30. Hours
            // above 23 roll into days: 30 gives 1.06:00:00.
            this.tsTimeSpan = new TimeSpan(packet.Data1, packet.Data2, packet.Data3);
        }
        #endregion // (De)Constructors
    }
}
