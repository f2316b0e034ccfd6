/*
 * Managed mirrors of the ANSI RAS structures that the declarations in Ras pass to rasapi32.dll.
 * Field order, types and fixed string lengths must follow ras.h exactly. The marshalled size of
 * each structure goes into its dwSize, and RAS uses that value to recognise the layout. Adding,
 * removing or resizing a field changes that size and shifts every later field, so RAS can reject
 * the structure or read the wrong bytes.
 */
using System;
using System.Runtime.InteropServices;

namespace UniCom.RAS
{
	// Layouts of ras.h (ANSI) for WINVER 0x500; RASDIALPARAMS and RASENTRYNAME as of 0x401.

	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
	internal class RASDIALPARAMS
	{
		internal int dwSize;
		/// <summary>
		/// SizeConst counts characters including the terminating null, so this field holds at most
		/// 256 characters of entry name, and longer text is cut off.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 257)] internal string szEntryName;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 129)] internal string szPhoneNumber;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 129)] internal string szCallbackNumber;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 257)] internal string szUserName;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 257)] internal string szPassword;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)] internal string szDomain;
		internal int dwSubEntry;
		/// <summary>
		/// Declared as IntPtr, this field is pointer-sized, so the structure is larger in a 64-bit
		/// process; that is why dwSize is measured at run time.
		/// </summary>
		internal IntPtr dwCallbackId;

		internal RASDIALPARAMS()
		{
			// Setting dwSize in the constructor means every instance handed to RasDial already
			// carries its size.
			dwSize = Marshal.SizeOf(typeof(RASDIALPARAMS));
		}
	}

	[StructLayout(LayoutKind.Sequential)]
	internal class RASDIALEXTENSIONS
	{
		/// <summary>
		/// No constructor fills this field, so whoever builds a RASDIALEXTENSIONS has to set it to
		/// Marshal.SizeOf(typeof(RASDIALEXTENSIONS)).
		/// </summary>
		internal int dwSize;
		internal int dwfOptions;
		internal IntPtr hwndParent;
		internal IntPtr reserved;
	}

	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
	internal struct RASPPPIP
	{
		/// <summary>
		/// As a struct, this is passed by ref to RasGetProjectionInfo, and the caller sets dwSize
		/// before the call.
		/// </summary>
		internal int dwSize;
		internal int dwError;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)] internal string szIpAddress;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)] internal string szServerIpAddress;
		internal int dwOptions;
		internal int dwServerOptions;
	}

	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
	internal struct RASENTRYNAME
	{
		/// <summary>
		/// The structure has a fixed size, which lets GetEntryNames step through the array RAS
		/// fills by Marshal.SizeOf(RASENTRYNAME).
		/// </summary>
		internal int dwSize;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 257)] internal string szEntryName;
	}

	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
	internal struct RASENTRY
	{
		internal int dwSize;
		internal uint dwfOptions;
		internal int dwCountryID;
		internal int dwCountryCode;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 11)] internal string szAreaCode;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 129)] internal string szLocalPhoneNumber;
		internal int dwAlternateOffset;
		/// <summary>
		/// Each RASIPADDR in ras.h is four bytes, so one int for each address keeps the offsets of
		/// the following fields right.
		/// </summary>
		internal int ipaddr, ipaddrDns, ipaddrDnsAlt, ipaddrWins, ipaddrWinsAlt;
		internal int dwFrameSize;
		internal int dwfNetProtocols;
		internal int dwFramingProtocol;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)] internal string szScript;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)] internal string szAutodialDll;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)] internal string szAutodialFunc;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 17)] internal string szDeviceType;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 129)] internal string szDeviceName;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 33)] internal string szX25PadType;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 201)] internal string szX25Address;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 201)] internal string szX25Facilities;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 201)] internal string szX25UserData;
		internal int dwChannels;
		internal int dwReserved1, dwReserved2;
		internal int dwSubEntries;
		internal int dwDialMode;
		internal int dwDialExtraPercent, dwDialExtraSampleSeconds, dwHangUpExtraPercent, dwHangUpExtraSampleSeconds;
		internal int dwIdleDisconnectSeconds;
		internal int dwType;
		internal int dwEncryptionType;
		internal int dwCustomAuthKey;
		/// <summary>
		/// A Guid marshals as its 16 bytes in place, matching the GUID member of the native
		/// structure.
		/// </summary>
		internal Guid guidId;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)] internal string szCustomDialDll;
		internal int dwVpnStrategy;
	}
}
