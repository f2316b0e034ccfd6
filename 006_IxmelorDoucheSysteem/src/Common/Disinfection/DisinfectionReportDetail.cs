/*
 * Holds the outcome of one disinfection run for one LAN address: start and end time, result, main
 * error message type, and id. It is filled either through the setters or from a database row.
 */
using System;

namespace Ixmelor.DoucheSysteem.Common.Disinfection
{
    public class DisinfectionReportDetail
    {
        private DateTime dtStartTime;
        private DateTime dtEndTime;
        private eDisinfectionResult result;
        private byte bLanAddress;
        private eLogMessageTypes mainErrorMessage;
        private long lDisinfectionId;

        public long DisinfectionId { get { return lDisinfectionId; } set { lDisinfectionId = value; } }
        public byte LanAddress { get { return bLanAddress; } set { bLanAddress = value; } }
        public eDisinfectionResult Result { get { return result; } set { result = value; } }
        public eLogMessageTypes MainErrorMessage { get { return mainErrorMessage; } set { mainErrorMessage = value; } }
        public DateTime EndTime { get { return dtEndTime; } set { dtEndTime = value; } }
        public DateTime StartTime { get { return dtStartTime; } set { dtStartTime = value; } }


        public DisinfectionReportDetail()
        { 
        
        }

        /// <summary>
        /// Expects the columns StartTime, EndTime, ResultId, LanAddress, DisinfectionId and
        /// MainErrorMessageId. The two times must already be DateTime values. The other columns are
        /// read through ToString and parsed, so a DBNull there fails with FormatException.
        /// </summary>
        public DisinfectionReportDetail(System.Data.DataRow row)
        {
            dtStartTime = (DateTime)row["StartTime"];
            dtEndTime = (DateTime)row["EndTime"];
            result = (eDisinfectionResult)int.Parse(row["ResultId"].ToString());
            bLanAddress = byte.Parse(row["LanAddress"].ToString());
            // Parsed with int.Parse, so an id beyond the int range throws OverflowException even
            // though the field is a long.
            lDisinfectionId = int.Parse(row["DisinfectionId"].ToString());
            mainErrorMessage = (eLogMessageTypes)int.Parse(row["MainErrorMessageId"].ToString());
        }
    }
}
