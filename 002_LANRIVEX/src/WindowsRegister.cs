/*
 * Reads and writes string values under a chosen registry hive, by default inside an application
 * key made from a fixed vendor segment and the entry assembly's name. Reads and writes both map an
 * enHKeys value to a root RegistryKey, starting from ClassesRoot when no case matches, and show
 * registry exceptions in a message box instead of throwing them. Reads open the key without
 * creating it and fall back to the default value. Writes create the key path when it is missing.
 * Every numeric and char write overload turns its value into text and passes it to the string
 * writer, so all values are stored as strings.
 */
using System;
using System.Reflection;
using Microsoft.Win32;
using System.Windows.Forms;

namespace LANRIVEX
{
    public class WindowsRegister
    {
        //Grab the application name for the directory structure in the registry
        public static string ApplicationName = Assembly.GetEntryAssembly().GetName().Name;

        #region Read functions
        /// <summary>
        /// Reads with the application prefix applied, so regPath is taken relative to the
        /// application's key.
        /// </summary>
        public static string GetRegistryValue(enHKeys hKey, string regPath, string regKey, string defVal)
        {
            return (GetRegistryValue(hKey, regPath, regKey, defVal, true));
        }
        /// <summary>
        ///  Haal een registerwaarde op
        /// </summary>
        /// <param name="regPath">Het registerpad</param>
        /// <param name="regKey">Het registerkey</param>
        /// <param name="defVal">De default waarde (wordt gebruikt als het regpad of key niet bestaat)</param>
        /// <returns>De value</returns>
        public static string GetRegistryValue(enHKeys hKey, string regPath, string regKey, string defVal, bool addApplicationPathToRegPath)
        {
            RegistryKey uKey, pKey;
            string rSt = "";

            // With the prefix added, an empty regPath names the application key itself. That is
            // where OdbcDB stores its DBQ and Installed values.
            if (addApplicationPathToRegPath)
            {
                regPath = @"Software\Example Vendor\" + ApplicationName + @"\" + regPath;            
            }

            // ClassesRoot stays the root for any enHKeys value the switch does not list.
            uKey = Registry.ClassesRoot;
            switch (hKey)
            {
                case enHKeys.HKEY_CLASSES_ROOT:
                    uKey = Registry.ClassesRoot;
                    break;
                case enHKeys.HKEY_CURRENT_CONFIG:
                    uKey = Registry.CurrentConfig;
                    break;
                case enHKeys.HKEY_CURRENT_USER:
                    uKey = Registry.CurrentUser;
                    break;
                case enHKeys.HKEY_LOCAL_MACHINE:
                    uKey = Registry.LocalMachine;
                    break;
                case enHKeys.HKEY_USERS:
                    uKey = Registry.Users;
                    break;
            }

            try
            {
                // The key is opened read-only; a missing key gives defVal and is not created.
                pKey = uKey.OpenSubKey(regPath);
                // GetValue returns defVal when the value name is absent. The result is cast to
                // string, so a string-typed value is expected.
                rSt = pKey == null ? defVal : (string)pKey.GetValue(regKey, defVal);
            }
            catch (System.ArgumentException)
            {
                // ArgumentException and IOException are shown to the user and answered with defVal
                // instead of being rethrown.
                MessageBox.Show("Key not found. Using default.", "Registry error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                rSt = defVal;
            }
            catch (System.IO.IOException)
            {
                MessageBox.Show("Key is closed. Using default.", "Registry error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                rSt = defVal;
            }

            return rSt;
        }

        #endregion

        #region Write functions

        // String version
        public static void SetRegistryValue(enHKeys hKey, string regPath, string regKey, string valKey)
        {
            // Writes under the application prefix, as the matching read overload does.
            SetRegistryValue(hKey, regPath, regKey, valKey, true);
        }

        public static void SetRegistryValue(enHKeys hKey, string regPath, string regKey, string valKey, bool addApplicationPathToRegPath)
        {
            if (addApplicationPathToRegPath)
                regPath = @"Software\Example Vendor\" + ApplicationName + @"\" + regPath;

            RegistryKey uKey = Registry.ClassesRoot;
            switch (hKey)
            {
                case enHKeys.HKEY_CLASSES_ROOT:
                    uKey = Registry.ClassesRoot;
                    break;
                case enHKeys.HKEY_CURRENT_CONFIG:
                    uKey = Registry.CurrentConfig;
                    break;
                case enHKeys.HKEY_CURRENT_USER:
                    uKey = Registry.CurrentUser;
                    break;
                case enHKeys.HKEY_LOCAL_MACHINE:
                    uKey = Registry.LocalMachine;
                    break;
                case enHKeys.HKEY_USERS:
                    uKey = Registry.Users;
                    break;
            }

            try
            {
                // CreateSubKey opens the key for writing and creates every missing level of
                // regPath.
                RegistryKey pKey = uKey.CreateSubKey(regPath);
                // A string argument is stored as a string-typed registry value, which fits the
                // string cast in GetRegistryValue.
                pKey.SetValue(regKey, valKey);
            }
            catch (System.ArgumentNullException)
            {
                // ArgumentNullException must be caught before ArgumentException because it derives
                // from it; in the other order this handler would never run.
                MessageBox.Show("Key or value is null.", "Registry error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
            catch (System.ArgumentException)
            {
                MessageBox.Show("Key not found.", "Registry error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
            catch (System.IO.IOException)
            {
                MessageBox.Show("Key is closed.", "Registry error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        // Integer version
        public static void SetRegistryValue(enHKeys hKey, string regPath, string regKey, int valKey)
        {
            // Stored as decimal text, so reading 42 back gives the string "42".
            SetRegistryValue(hKey, regPath, regKey, (valKey.ToString()), true);
        }

        public static void SetRegistryValue(enHKeys hKey, string regPath, string regKey, int valKey, bool addApplicationPathToRegPath)
        {
            SetRegistryValue(hKey, regPath, regKey, (valKey.ToString()), addApplicationPathToRegPath);
        }

        // Long version
        public static void SetRegistryValue(enHKeys hKey, string regPath, string regKey, long valKey)
        {
            SetRegistryValue(hKey, regPath, regKey, (valKey.ToString()), true);
        }

        public static void SetRegistryValue(enHKeys hKey, string regPath, string regKey, long valKey, bool addApplicationPathToRegPath)
        {
            SetRegistryValue(hKey, regPath, regKey, (valKey.ToString()), addApplicationPathToRegPath);
        }

        // Byte version
        public static void SetRegistryValue(enHKeys hKey, string regPath, string regKey, byte valKey)
        {
            // A byte is stored as its decimal text, from "0" to "255".
            SetRegistryValue(hKey, regPath, regKey, (valKey.ToString()), true);
        }

        public static void SetRegistryValue(enHKeys hKey, string regPath, string regKey, byte valKey, bool addApplicationPathToRegPath)
        {
            SetRegistryValue(hKey, regPath, regKey, (valKey.ToString()), addApplicationPathToRegPath);
        }

        // Char version
        public static void SetRegistryValue(enHKeys hKey, string regPath, string regKey, char valKey)
        {
            // The character is stored as a one-character string.
            SetRegistryValue(hKey, regPath, regKey, (valKey.ToString()), true);
        }

        public static void SetRegistryValue(enHKeys hKey, string regPath, string regKey, char valKey, bool addApplicationPathToRegPath)
        {
            SetRegistryValue(hKey, regPath, regKey, (valKey.ToString()), addApplicationPathToRegPath);
        }

        // Double version
        public static void SetRegistryValue(enHKeys hKey, string regPath, string regKey, double valKey)
        {
            // The double is formatted in the current culture and any comma is swapped for a dot,
            // so 2.5 written under a culture that uses a comma decimal separator is stored as
            // "2.5".
            SetRegistryValue(hKey, regPath, regKey, valKey.ToString().Replace(",","."), true);
        }

        public static void SetRegistryValue(enHKeys hKey, string regPath, string regKey, double valKey, bool addApplicationPathToRegPath)
        {
            SetRegistryValue(hKey, regPath, regKey, valKey.ToString().Replace(",", "."), addApplicationPathToRegPath);
        }

        // Float version
        public static void SetRegistryValue(enHKeys hKey, string regPath, string regKey, float valKey)
        {
            // Same comma-to-dot conversion as the double overloads.
            SetRegistryValue(hKey, regPath, regKey, valKey.ToString().Replace(",", "."), true);
        }

        public static void SetRegistryValue(enHKeys hKey, string regPath, string regKey, float valKey, bool addApplicationPathToRegPath)
        {
            SetRegistryValue(hKey, regPath, regKey, valKey.ToString().Replace(",", "."), addApplicationPathToRegPath);
        }

        #endregion

    }
}
