/*
 * Exception holding only a message, passed straight to System.Exception.
 */
#region using
using System;
#endregion

namespace LANRIVEX.LANRIVEXException
{
    public class RecordNotFoundException : System.Exception
    {
        public RecordNotFoundException(string error)
            : base(error)
        {
        }
    }
}
