/*
 * Pairs a timestamp with display text taken from LH.GetPhrases for the message type. The detail is
 * appended after ": " only when it is non-empty, so phrase "X" with detail "pump 2" gives "X: pump
 * 2".
 */
using System;

namespace Ixmelor.DoucheSysteem.Common
{
    public class LogItem
    {
        private DateTime dtDate;

        public DateTime Date { get { return dtDate; } }
        private string strMessage;
        public string Message { get { return strMessage; } }

        public LogItem(DateTime date, eLogMessageTypes logMessageType, string message)
        {
            dtDate = date;
            strMessage = LH.GetPhrases(logMessageType);
            if (!string.IsNullOrEmpty(message))
            {
                strMessage += ": " + message;
            }

        }
    }
}
