/*
 * Records one disinfection run: its start and optional end, its result, its main error as a type
 * and as text, and the process mode it is in with the time that mode began. It can be filled
 * property by property or read from a database row.
 */
namespace Ixmelor.DoucheSysteem.Common.Disinfection
{

    using System;

    public class DisinfectionReport
    {
        private DateTime dtStartTime;
        private DateTime? dtEndTime;
        private int iId;
        private eDisinfectionResult result;
        private eLogMessageTypes mainErrorMessage;
        private eDisinfectionProcessModes currentDisinfectionMode;
        private DateTime? dtStartTimeCurrentMode;
        private string strMainErrorMessage;

        public string MainErrorMessageString
        {
            get { return strMainErrorMessage; }
            set { strMainErrorMessage = value; }
        }

        public DateTime? StartTimeCurrentMode
        {
            get { return dtStartTimeCurrentMode; }
            set { dtStartTimeCurrentMode = value; }
        }

        public eDisinfectionProcessModes CurrentDisinfectionMode
        {
            get { return currentDisinfectionMode; }
            set { currentDisinfectionMode = value; }
        }
    
        public eLogMessageTypes MainErrorMessage
        {
            get { return mainErrorMessage; }
            set { mainErrorMessage = value; }
        }

        public eDisinfectionResult Result
        {
            get { return result; }
            set { result = value; }
        }
        
        public int Id
        {
            get { return iId; }
            set { iId = value; }
        }

        public DateTime StartTime
        {
            get { return dtStartTime; }
            set { dtStartTime = value; }
        }

        public DateTime? EndTime
        {
            get { return dtEndTime; }
            set { dtEndTime = value; }
        }

        public DisinfectionReport(System.Data.DataRow row)
        {
            // The value is parsed through ToString, so the column can hold any integer type.
            iId = int.Parse(row["Id"].ToString());
            dtStartTime = (DateTime)row["StartTime"];
            // A database null converts to an empty string, so a null EndTime column leaves EndTime
            // null instead of failing the cast.
            if (row["EndTime"].ToString() != "")
            {
                dtEndTime = (DateTime)row["EndTime"];
            }
            // The stored ids are cast to the enums without a range check. An id with no member
            // gives an unnamed enum value.
            result = (eDisinfectionResult)int.Parse(row["ResultId"].ToString());
            mainErrorMessage = (eLogMessageTypes)int.Parse(row["MainErrorMessageId"].ToString());
            currentDisinfectionMode = (eDisinfectionProcessModes)int.Parse(row["CurrentModeId"].ToString());
            if (row["StartTimeCurrentMode"].ToString() != "")
            {
                dtStartTimeCurrentMode = (DateTime)row["StartTimeCurrentMode"];
            }
            // A null column gives an empty string here, not null.
            strMainErrorMessage = row["MainErrorMessage"].ToString();
        }
        public DisinfectionReport()
        {
        }
    }
}
