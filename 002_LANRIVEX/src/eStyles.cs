namespace LANRIVEX
{
	/// <summary>
	/// Look of the LANRIVEX controls (GeneralSettings.Style).
	/// </summary>
	public enum eStyles
	{
		Standard,
		Office2007Blue,
		Office2007Silver,
		Woman,
		OFFICE2007Green,
		Blue
	}
}
