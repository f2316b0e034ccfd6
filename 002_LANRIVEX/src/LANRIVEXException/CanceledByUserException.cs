/*
 * Exception subclass with a message constructor and a parameterless one, adding no state of its
 * own.
 */
using System;

namespace LANRIVEX.LANRIVEXException
{
    public class CanceledByUserException : Exception
    {
        public CanceledByUserException(string message) : base(message)
	    {}

        public CanceledByUserException()
            : base()
        { }
    }
}
