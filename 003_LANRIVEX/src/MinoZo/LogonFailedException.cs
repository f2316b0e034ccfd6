/*
 * Exception that carries only a caller-supplied message to the base Exception.
 */
using System;

namespace LANRIVEX.MinoZo
{
    public class LogonFailedException : Exception 
    {
        public LogonFailedException(string message)
            : base(message)
        {
        }
    }

}
