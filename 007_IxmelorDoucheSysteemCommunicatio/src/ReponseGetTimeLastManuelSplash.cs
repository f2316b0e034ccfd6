using System;
using Ixmelor.DoucheSysteem.DataCom;

namespace Ixmelor.DoucheSysteem.Communication
{
    internal class ReponseGetTimeLastManuelSplash : Message
    {
        #region Fields
        private DateTime? dtTimeLastManuelSplash;
        #endregion
        #region Properties

        public DateTime? TimeLastManuelSplash
        {
            get
            {
                return this.dtTimeLastManuelSplash;
            }
        }

        #endregion
        #region (De)Constructors

        internal ReponseGetTimeLastManuelSplash(Packet packet) : base(packet)
        {
            try
            {
                // year is from douche'system hardware in hundred so (1998 -> 98) but year has to be difference. Calculate base value on current year.
                this.dtTimeLastManuelSplash = new DateTime(packet.Data3 + DateTime.Now.Year / 100 * 100, packet.Data2, packet.Data1, packet.Data4, packet.Data5, 0);
                
            }
            catch (Exception)
            {
            }
        }
        #endregion // Constructors
    }
}
