/*
 * Holds the notification message settings and the SMTP connection data, and checks them before
 * use.
 */
using System;
using System.Collections.Generic;

namespace Ixmelor.DoucheSysteem.Common
{
    public class NotificationSettings
    {
        /// <summary>
        /// Only a getter exists, so callers change the list in place.
        /// </summary>
        private List<NotificationMessageSetting> notificationMessageSettings = new List<NotificationMessageSetting>();
        public List<NotificationMessageSetting> NotificationMessageSettings
        {
            get { return notificationMessageSettings; }
        }
        public string SmtpHost { get; set; }
        public string SmtpUserName { get; set; }
        public string SmtpPassword { get; set; }
        public ushort SmtpPortNumber{ get; set; }
        public bool SmtpUseSSL { get; set; }

        public NotificationSettings()
        {
            // The SMTP port defaults to 25.
            SmtpPortNumber = 25;
        }

        /// <summary>
        /// Returns false at the first message setting whose addresses fail validation, and that
        /// early return leaves the later fields unchanged. Otherwise it replaces null addresses,
        /// host, user name and password with empty strings. It then requires a host whenever at
        /// least one message setting exists.
        /// </summary>
        public bool Check()
        {
            foreach (NotificationMessageSetting nms in notificationMessageSettings)
            {
                if (!nms.ValidateAddresses())
                {
                    return false;
                }

                if (String.IsNullOrEmpty(nms.Addresses))
                {
                    nms.Addresses = "";
                }
            }

            if (String.IsNullOrEmpty(SmtpHost))
            {
                SmtpHost = "";
            }

            if (String.IsNullOrEmpty(SmtpPassword))
            {
                SmtpPassword = "";
            }

            if (String.IsNullOrEmpty(SmtpUserName))
            {
                SmtpUserName = "";
            }

            if (notificationMessageSettings.Count > 0)
            {
                // The normalizing above means a null host is also caught by this comparison.
                if (SmtpHost == "")
                {
                    return false;
                }
            }

            return true;
        }
    }
}
