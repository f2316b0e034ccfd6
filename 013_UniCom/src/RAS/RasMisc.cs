/*
 * Declares the constant sets used with RAS dial-up connections: connection progress states,
 * network protocols, framing protocols, entry option flags and encryption levels. Each member has
 * an explicit value or one derived from its position, so reordering or inserting members changes
 * the numbers that reach any code using them.
 */
namespace UniCom.RAS
{
	internal enum RasConnectionStates 
	{
		RASCS_OpenPort = 0,
		RASCS_PortOpened,
		RASCS_ConnectDevice,
		RASCS_DeviceConnected,
		RASCS_AllDevicesConnected,
		RASCS_Authenticate,
		RASCS_AuthNotify,
		RASCS_AuthRetry,
		RASCS_AuthCallback,
		RASCS_AuthChangePassword,
		RASCS_AuthProject,
		RASCS_AuthLinkSpeed,
		RASCS_AuthAck,
		RASCS_ReAuthenticate,
		RASCS_Authenticated,
		RASCS_PrepareForCallback,
		RASCS_WaitForModemReset,
		RASCS_WaitForCallback,
		RASCS_Projected,
		RASCS_StartAuthentication,
		RASCS_CallbackComplete,
		RASCS_LogonNetwork,
		RASCS_SubEntryConnected,
		RASCS_SubEntryDisconnected,
		/// <summary>
		/// Members after an explicit value continue counting from it: RASCS_RetryAuthentication is
		/// 4097, RASCS_CallbackSetByCaller 4098 and RASCS_PasswordExpired 4099.
		/// </summary>
		RASCS_Interactive = 4096,
		RASCS_RetryAuthentication,
		RASCS_CallbackSetByCaller,
		RASCS_PasswordExpired,
		/// <summary>
		/// The same rule applies here, so RASCS_Disconnected is 8193. Inserting a member anywhere
		/// above shifts every implicit value after it.
		/// </summary>
		RASCS_Connected = 8192,
		RASCS_Disconnected
	}
	
	public enum EntryProtocols
	{
		/// <summary>
		/// These are powers of two, so protocols can be OR-ed together; RASNP_NetBEUI | RASNP_Ip is
		/// 5.
		/// </summary>
		RASNP_NetBEUI = 1,
		RASNP_Ipx      = 2,
		RASNP_Ip       = 4
    }

	public enum EntryFramingProtocols
	{
		RASFP_Ppp = 0x0000001,
		RASFP_Slip = 0x0000002,
		RASFP_Ras = 0x0000004
	}

	/// <summary>
	/// Backed by uint because RASEO_CustomScript sets the top bit, 0x80000000, which does not fit
	/// in int. Every member is a single bit, so options combine with bitwise OR.
	/// </summary>
	public enum EntryOptions : uint
	{
		RASEO_UseCountryAndAreaCodes = 0x00000001,        
		RASEO_SpecificIpAddr = 0x00000002,
		RASEO_SpecificNameServers = 0x00000004,
		RASEO_IpHeaderCompression = 0x00000008,
		RASEO_RemoteDefaultGateway = 0x00000010,
		RASEO_DisableLcpExtensions = 0x00000020,
		RASEO_TerminalBeforeDial = 0x00000040,
		RASEO_TerminalAfterDial = 0x00000080,
		RASEO_ModemLights = 0x00000100,
		RASEO_SwCompression = 0x00000200,
		RASEO_RequireEncryptedPw = 0x00000400,
		RASEO_RequireMsEncryptedPw = 0x00000800,
		RASEO_RequireDataEncryption = 0x00001000,
		RASEO_NetworkLogon = 0x00002000,
		RASEO_UseLogonCredentials = 0x00004000,
		RASEO_PromoteAlternates = 0x00008000,
		RASEO_SecureLocalFiles = 0x00010000,		
		RASEO_RequireEAP = 0x00020000,
		RASEO_RequirePAP = 0x00040000,
		RASEO_RequireSPAP = 0x00080000,
		RASEO_Custom = 0x00100000,
		RASEO_PreviewPhoneNumber = 0x00200000,
		RASEO_SharedPhoneNumbers = 0x00800000,
		RASEO_PreviewUserPw = 0x01000000,
		RASEO_PreviewDomain = 0x02000000,
		RASEO_ShowDialingProgress = 0x04000000,
		RASEO_RequireCHAP = 0x08000000,
		RASEO_RequireMsCHAP = 0x10000000,
		RASEO_RequireMsCHAP2 = 0x20000000,
		RASEO_RequireW95MSCHAP = 0x40000000,
		RASEO_CustomScript = 0x80000000
	}

	//Encryptionstypes for RAS Connections.
	public enum EncryptionTypes 
	{
		ET_None = 0,
		ET_Require = 1,
		ET_RequireMax = 2,
		ET_Optional = 3
	}
}
