namespace LANRIVEX
{
	/// <summary>
	/// The registry hive WindowsRegister reads and writes.
	/// </summary>
	public enum enHKeys
	{
		HKEY_CLASSES_ROOT,
		HKEY_CURRENT_CONFIG,
		HKEY_CURRENT_USER,
		HKEY_LOCAL_MACHINE,
		HKEY_USERS
	}
}
