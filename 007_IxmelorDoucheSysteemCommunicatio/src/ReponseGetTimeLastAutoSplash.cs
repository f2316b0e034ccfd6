/*
 * Decodes a reply into the last automatic splash time: Data1 is the day, Data2 the month, Data3 a
 * two-digit year in the current century, Data4 the hour and Data5 the minute, with seconds set to
 * zero.
 */
using System;
using Ixmelor.DoucheSysteem.DataCom;

namespace Ixmelor.DoucheSysteem.Communication
{
    internal class ReponseGetTimeLastAutoSplash : Message
    {
        private DateTime? dtTimeLastAutoSplash = null;

        public DateTime? TimeLastAutoSplash
        {
            get { return dtTimeLastAutoSplash; }
        }

        internal ReponseGetTimeLastAutoSplash(Packet packet)
            : base(packet)
        {
            // Out-of-range fields, such as month 0 or day 31 in a 30-day month, make the DateTime
            // constructor throw; the exception is swallowed and the time stays null.
            try
            {
                dtTimeLastAutoSplash = new DateTime(packet.Data3 + ((DateTime.Now.Year / 100) * 100), packet.Data2, packet.Data1, packet.Data4, packet.Data5, 0);
            }
            catch (Exception) { }
        }
    }
}
