/*
 * Declares the exception types raised by license checks; each only forwards to an Exception
 * constructor and adds no data. CheckLicense throws InvalidKeyException and
 * InvalidActivationCodeException.
 */
using System;

namespace LANRIVEX.LANRIVEXLicense
{
    /// <summary>
    /// Has no members and is never thrown; the exception classes below stand on their own.
    /// </summary>
    class LicenseExceptions
    {

    }

    /// <summary>
    /// Exception for invalid key length.
    /// </summary>
    public class InvalidKeyLengthException : Exception
    {
        public InvalidKeyLengthException()
            : base()
        {

        }
    }

    /// <summary>
    /// Exception for invalid key.
    /// </summary>
    class InvalidKeyException : Exception
    {
        internal InvalidKeyException()
            : base()
        {

        }
        /// <summary>
        /// Carries a message; CheckLicense uses this form for an application ID mismatch.
        /// </summary>
        internal InvalidKeyException(string message)
            : base(message)
        {

        }
    }

    /// <summary>
    /// Exception for invalid activation code length.
    /// </summary>
    public class InvalidActivationCodeLength : Exception
    {
        public InvalidActivationCodeLength()
            : base()
        {

        }
    }

    /// <summary>
    /// Exception for invalid activation code.
    /// </summary>
    class InvalidActivationCodeException : Exception
    {
        internal InvalidActivationCodeException()
            : base()
        {

        }
    }
}
