/*
 * Holds a serializable, read-only activation reply: a message, an outcome code and an activation
 * key, all fixed by the constructor.
 */
using System;

namespace LANRIVEX.ActivationLib
{
    [Serializable]
    public class ActivationResponse
    {
        public enum ReponseType
        {
            /// <summary>
            /// NotSet is the zero value, so an unassigned ReponseType reads as NotSet.
            /// </summary>
            NotSet = 0,
            ProductActivated = 1,
            InvalidProductKey = 2,
            ActivationLimitExpired = 3
        }

        private string message;
        private ReponseType responseType;
        private string activationKey;

        /// <summary>
        /// Stores the arguments without checks, so message or activationKey may be null.
        /// </summary>
        public ActivationResponse(string message, ReponseType responseType, string activationKey)
        {
            this.message = message;
            this.responseType = responseType;
            this.activationKey = activationKey;
        }

        public string Message
        {
            get { return message; }
        }

        public ReponseType ResponseType
        {
            get { return responseType; }
        }

        public string ActivationKey
        {
            get { return activationKey; }
        }
    }
}
