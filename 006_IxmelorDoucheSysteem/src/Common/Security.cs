/*
 * Verifies signed login data. Each field arrives with a hash, which CheckHash1 recomputes with the
 * first key. CheckHash2 then checks a total hash over the concatenated field hashes with the
 * second key. Both are SHA-1 hex of key plus value from
 * FormsAuthentication.HashPasswordForStoringInConfigFile, compared in uppercase, so letter case of
 * a hash does not matter. The login methods return true or throw an exception naming the first
 * failing check; they never return false.
 */
using System;
using System.Web.Security;

namespace Ixmelor.DoucheSysteem.Common
{
    public class Security
    {
        private static string strKey1 = "HASH_KEY_1_PLACEHOLDER";
        private static string strKey2 = "HASH_KEY_2_PLACEHOLDER";

        public static bool IsValidDatabaseLogin(string random, string randomHash, DateTime expiration, string expirationHash, string totalHash)
        {
            if (!CheckHash1(random, randomHash)) { throw new Exception("Random hash invalid"); }
            // Only the yyyyMMdd date is covered by the hash, while the expiry test below compares
            // the full DateTime with the current time.
            if (!CheckHash1(expiration.ToString("yyyyMMdd"), expirationHash)) { throw new Exception("Expiration hash invalid"); }
            // The total is computed over the part hashes exactly as sent, so their letter case
            // changes it, unlike the single-field checks.
            if (!CheckHash2(randomHash + expirationHash, totalHash)) { throw new Exception("Total hash invalid"); }
            if (expiration < DateTime.Now) { throw new Exception("Expired"); }

            return true;
        }


        public static bool IsValidLogin(string userFullName, string hashUserFullName, DateTime expirationDate, string hashExpirationDate,
            string randomString, string hashRandomString, eUserLevels userLevel, string hashUserLevel,
            string userName, string hashUserName, string hardwareId, string hashHardwareId, string hashTotal)
        {
            if (!CheckHash1(userFullName, hashUserFullName)) { throw new Exception("UserFullName hash invalid(" + userFullName + " / " + hashUserFullName + ")"); }
            if (!CheckHash1(expirationDate.ToString("yyyyMMdd"), hashExpirationDate)) { throw new Exception("ExpirationDate hash invalid"); }
            if (!CheckHash1(randomString, hashRandomString)) { throw new Exception("Randomstring hash invalid"); }
            // The level is hashed as its integer text, so level value 2 is hashed as "2".
            if (!CheckHash1(((int)userLevel).ToString(), hashUserLevel)) { throw new Exception("UserLevel hash invalid"); }
            if (!CheckHash1(userName, hashUserName)) { throw new Exception("Username hash invalid"); }
            if (!CheckHash1(hardwareId, hashHardwareId)) { throw new Exception("HardwareId hash invalid"); }
            // The total is accepted over the concatenated part hashes either as sent or
            // uppercased, so it passes when it was computed over either form.
            if (!CheckHash2(hashUserFullName + hashExpirationDate + hashRandomString + hashUserLevel + hashUserName + hashHardwareId, hashTotal)
                && !CheckHash2((hashUserFullName + hashExpirationDate + hashRandomString + hashUserLevel + hashUserName + hashHardwareId).ToUpper(), hashTotal))
            { throw new Exception("Total hash invalid"); }
            if (expirationDate < DateTime.Now) { throw new Exception("Date expired"); }

            return true;
        }

        internal static string GetHash1(string valueToHash)
        {
            return System.Web.Security.FormsAuthentication.HashPasswordForStoringInConfigFile(strKey1 + valueToHash, "sha1").ToUpper();
        }

        /// <summary>
        /// A null hash throws NullReferenceException at ToUpper instead of returning false.
        /// </summary>
        public static bool CheckHash1(string valueToHash, string hash)
        {
            if (System.Web.Security.FormsAuthentication.HashPasswordForStoringInConfigFile(strKey1 + valueToHash, "sha1").ToUpper() == hash.ToUpper())
            {
                return true;
            }
            return false;
        }

        public static bool CheckHash2(string valueToHash, string hash)
        {
            if (System.Web.Security.FormsAuthentication.HashPasswordForStoringInConfigFile(strKey2 + valueToHash, "sha1").ToUpper() == hash.ToUpper())
            {
                return true;
            }
            return false;
        }
    }
}
