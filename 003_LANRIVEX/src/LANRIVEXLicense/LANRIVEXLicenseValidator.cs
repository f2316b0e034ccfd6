/*
 * Checks a product key against an application, with an optional activation code, and turns the
 * result into a license object. A validator is built either from values passed in or from the
 * productKey and activationCode values stored under HKEY_LOCAL_MACHINE. CreateLANRIVEXLicense
 * first calls CheckLicense, which throws on a failed hash check, a wrong application ID or a
 * missing activation. On success it reads the application type, the modules ID and, for trial
 * keys, an expiry date from fixed positions in the key. A valid key and code are written back to
 * the registry, and an expired trial key is cleared from it.
 */
using System;

namespace LANRIVEX.LANRIVEXLicense
{
    class LANRIVEXLicenseValidator
    {
        /// <summary>
        /// licensekey
        /// </summary>
        internal string productKey;

        /// <summary>
        /// ApplicationID
        /// </summary>
        internal int applicationID;

        /// <summary>
        /// Aantal dagen voor trial
        /// </summary>
        internal int trialDaysCount;

        /// <summary>
        /// Aantal keer dat de applicatie opgestart kan worden
        /// </summary>
        internal int trialStartupTimesCount;

        /// <summary>
        /// Activering vereist?
        /// </summary>
        internal bool activationRequired;

        /// <summary>
        /// Activeringscode
        /// </summary>
        internal string activationCode;

        /// <summary>
        /// Als valide licentie van een ander type wordt meegegeven zal er geen 
        /// trial worden uitgevoerd. trialLicenseApplicationId mag niet gelijk aan applicationID zijn.
        /// </summary>
        internal int trialLicenseApplicationId;

        /// <summary>
        /// Only stores the values; nothing is checked here, so a bad key surfaces only when
        /// CheckLicense or CreateLANRIVEXLicense runs.
        /// </summary>
        internal LANRIVEXLicenseValidator(string productKey, int applicationID, int trialLicenseApplicationId, int trialDaysCount, int trialStartupTimesCount, bool activationRequired, string activationCode)
        {
            this.productKey = productKey;
            this.applicationID = applicationID;
            this.trialDaysCount = trialDaysCount;
            this.trialStartupTimesCount = trialStartupTimesCount;
            this.activationRequired = activationRequired;
            this.activationCode = activationCode;
            this.trialLicenseApplicationId = trialLicenseApplicationId;
        }

        /// <summary>
        /// Private, so only the registry factory creates an instance and then fills its fields
        /// itself.
        /// </summary>
        private LANRIVEXLicenseValidator()
        {
        }

        internal static LANRIVEXLicenseValidator CreateLANRIVEXLicenseCheckObjectFromWindowsRegistry(
                int applicationID,
                int trialLicenseApplicationId,
                int trialDaysCount,
                int trialStartupTimesCount,
                bool activationRequired)
        {
            LANRIVEXLicenseValidator objBSVl = new LANRIVEXLicenseValidator();
            // A missing registry value gives an empty string, which makes CheckLicense throw later
            // rather than fail here.
            objBSVl.productKey = WindowsRegister.GetRegistryValue(enHKeys.HKEY_LOCAL_MACHINE, null, "productKey", "");
            objBSVl.activationCode = WindowsRegister.GetRegistryValue(enHKeys.HKEY_LOCAL_MACHINE, null, "activationCode", "");
            objBSVl.applicationID = applicationID;
            objBSVl.trialDaysCount = trialDaysCount;
            objBSVl.trialStartupTimesCount = trialStartupTimesCount;
            objBSVl.activationRequired = activationRequired;
            objBSVl.trialLicenseApplicationId = trialLicenseApplicationId;
            return objBSVl;
        }
        /// <summary>
        /// Een licentie-object wordt aangemaakt.
        /// </summary>
        /// <returns>Het gevulde object wordt terug gegeven.</returns>
        internal LANRIVEXLicense CreateLANRIVEXLicense()
        {
            LANRIVEXLicense l = new LANRIVEXLicense();
            // CheckLicense either returns true or throws, so any check failure propagates out of
            // this method instead of producing a license with bLicenseOK false.
            if (this.CheckLicense())
            {
                l.iApplicationID = this.applicationID;
                l.bLicenseOK = true;
                l.strProductKey = this.productKey;
                l.strActivationCode = this.activationCode;
                // Key layout as read here: characters 0-2 are the application ID, 3-4 the
                // application type and 5-9 the modules ID, so a key continuing "04" then "00017"
                // after its ID gives type 4 and modules 17. Non-digit characters make int.Parse
                // throw FormatException.
                l.iApplicationType = int.Parse(this.productKey.Substring(3, 2));
                l.iModulesID = int.Parse(this.productKey.Substring(5, 5));
                l.iTrialLicenseApplicationId = trialLicenseApplicationId;
                
                // The trial branch runs only when a trial ID is configured (above zero) and the
                // key's first three digits equal it; a key for the main applicationID never has
                // its date read.
                if (trialLicenseApplicationId > 0 && trialLicenseApplicationId == int.Parse(this.productKey.Substring(0, 3)))
                {
                    try
                    {
                        // Characters 10-11 are the day, 12-13 the month and 14-17 the year; an
                        // impossible day or month makes the DateTime constructor throw, which the
                        // catch below passes on.
                        l.dtTrialLicenseExpirenceDate = new DateTime(int.Parse(this.productKey.Substring(14, 4))/*jaar*/, int.Parse(this.productKey.Substring(12, 2))/*maand*/, int.Parse(this.productKey.Substring(10, 2)) /*dag*/);
                        l.bTrialLicense = true;

                        // The stored date has no time part while DateTime.Now does, so the license
                        // is treated as expired from the start of the stored day.
                        if (l.dtTrialLicenseExpirenceDate < DateTime.Now)
                        {
                            l.bLicenseOK = false;
                            // Both registry values are emptied before throwing, so a validator
                            // later built from the registry starts with an empty key.
                            WindowsRegister.SetRegistryValue(enHKeys.HKEY_LOCAL_MACHINE, null, "activationCode", "");
                            WindowsRegister.SetRegistryValue(enHKeys.HKEY_LOCAL_MACHINE, null, "productKey", "");
                            throw new Exception("Uw demo-licentie is verlopen.");
                        }
                    }
                    catch (Exception)
                    {
                        // The exception is rethrown unchanged; the caller receives only the
                        // exception, never this license object.
                        l.bLicenseOK = false;
                        throw;
                    }
                }
                

                // Only a license that passed every check is written to the registry.
                if (l.bLicenseOK)
                {
                    // Each value is written only when the stored one differs, which avoids a write
                    // on every start with an unchanged key.
                    if (WindowsRegister.GetRegistryValue(enHKeys.HKEY_LOCAL_MACHINE, null, "activationCode", "")
                        != this.activationCode)
                    {
                        WindowsRegister.SetRegistryValue(
                            enHKeys.HKEY_LOCAL_MACHINE,
                            null, "activationCode", this.activationCode);
                    }
                    if (WindowsRegister.GetRegistryValue(enHKeys.HKEY_LOCAL_MACHINE, null, "productKey", "")
                        != this.productKey)
                    {
                        WindowsRegister.SetRegistryValue(
                            enHKeys.HKEY_LOCAL_MACHINE,
                            null, "productKey", this.productKey);
                    }
                }
            }
            return l;
        }

        /// <summary>
        /// Licentie wordt gecheckt, als de producten niet overeenkomen met de licentiesleutel 
        /// dan wordt er een exception throw.
        /// </summary>
        internal bool CheckLicense()
        {
            // The hash check comes first, so the Substring and Parse calls below only ever see a
            // key that passed it.
            if ( ! EncryptionLib.CheckProductKeyHash(this.productKey))
            {
                throw new InvalidKeyException();
            }
            // The key's first three characters must equal either the main application ID or the
            // trial application ID.
            if ( ! (int.Parse(this.productKey.Substring(0, 3)) == this.applicationID ||
                int.Parse(this.productKey.Substring(0, 3)) == this.trialLicenseApplicationId ))
            {
                throw new InvalidKeyException("Invalid applicationId");
            }

            // The activation code is only checked when activationRequired is set; otherwise any
            // code, even an empty one, passes.
            if ( ! (!this.activationRequired ||
                        EncryptionLib.CheckActivationCode(this.productKey, this.activationCode)))
            {
                throw new InvalidActivationCodeException();
            }

            return true;
        }

    }
}
