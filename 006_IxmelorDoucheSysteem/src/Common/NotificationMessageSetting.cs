/*
 * Stores a notification type and a semicolon-separated list of email addresses and phone numbers.
 * ValidateAddresses normalizes and checks that list in place. GetPhoneNumbers and GetEmails run
 * ValidateAddresses first, then filter the stored list by pattern. FriendlyName maps the type to a
 * value of mCheck and gives an empty string for any other type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Ixmelor.DoucheSysteem.Common
{
    public class NotificationMessageSetting
    {
        public eNotificationTypes NotificationType { get; set; }
        public string FriendlyName
        {
            get
            {
                switch (NotificationType)
                {
                    case eNotificationTypes.DisinfectionFailed: return mCheck.NotificationDisinfectionFailed;
                    case eNotificationTypes.DisinfectionSuccessFull: return mCheck.NotificationDisinfectionSuccessFull;
                    case eNotificationTypes.NoCommunication: return mCheck.NotificationNoCommunication;
                    case eNotificationTypes.NoSplashReport: return mCheck.NotificationNoSplashReport;
                    case eNotificationTypes.TcuCriticalTemperature: return mCheck.NotificationTcuCriticalTemperature;
                    default: return "";
                }
            }

        }
        public string Addresses { get; set; }

        /// <summary>
        /// An entry counts as a phone number only when it is digits alone. That is why spaces are
        /// removed and a plus sign becomes 00 before matching.
        /// </summary>
        private const string EmailValidator = @"^[A-Za-z0-9._%+-]+@[A-Za-z0-9.-]+\.[a-zA-Z]{2,6}$";
        private const string PhoneValidator = @"^[0-9]+$";
        /// <summary>
        /// Rewrites Addresses as it goes and returns false at the first entry that matches neither
        /// pattern. In that case the space and plus cleanup has already been stored. An empty piece
        /// left by a trailing or doubled semicolon also fails. Null or empty input becomes "" and
        /// counts as valid.
        /// </summary>
        public bool ValidateAddresses()
        {
            if (string.IsNullOrEmpty(this.Addresses))
            {
                this.Addresses = "";
                return true;
            }

            this.Addresses = this.Addresses.Replace(" ", string.Empty).Replace("+", "00");
            List<string> addresses = new List<string>();
            foreach (string item in this.Addresses.Split(';'))
            {
                string address = item;
                if (!Regex.IsMatch(address, EmailValidator) && !Regex.IsMatch(address, PhoneValidator))
                {
                    return false;
                }

                //Convert 06 => 0031
                if (Regex.IsMatch(address, PhoneValidator) && address.StartsWith("06"))
                {
                    // Example: "0612345678" becomes "0031612345678"; only the leading 0 is dropped
                    // before the prefix is added.
                    address = "0031" + address.Substring(1);
                }
                addresses.Add(address);
            }
            this.Addresses = string.Join(";", addresses.ToArray());
            return true;
        }

        public List<string> GetPhoneNumbers()
        {
            // The return value is ignored. When validation fails, the list is split in its partly
            // normalized form, and entries matching neither pattern are simply skipped.
            ValidateAddresses();

            List<string> phoneNumbers = new List<string>();
            foreach (string address in this.Addresses.Split(';'))
            {
                if (Regex.IsMatch(address, PhoneValidator))
                {
                    phoneNumbers.Add(address);
                }
            }
            return phoneNumbers;
        }

        public List<string> GetEmails()
        {
            ValidateAddresses();

            List<string> emails = new List<string>();
            foreach (string address in this.Addresses.Split(';'))
            {
                if (Regex.IsMatch(address, EmailValidator))
                {
                    emails.Add(address);
                }
            }
            return emails;
        }
    }
}
