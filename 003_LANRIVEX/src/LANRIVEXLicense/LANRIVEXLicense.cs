using System;

namespace LANRIVEX.LANRIVEXLicense
{
	/// <summary>
	/// The licence that LANRIVEXLicenseValidator.CreateLANRIVEXLicense fills from a checked key.
	/// </summary>
	internal class LANRIVEXLicense
	{
		internal int iApplicationID;
		internal bool bLicenseOK;
		internal string strProductKey;
		internal string strActivationCode;
		internal int iApplicationType;
		internal int iModulesID;
		internal int iTrialLicenseApplicationId;
		internal DateTime dtTrialLicenseExpirenceDate;
		internal bool bTrialLicense;
	}
}
