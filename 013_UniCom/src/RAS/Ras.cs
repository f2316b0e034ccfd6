/*
 * Declares the rasapi32.dll entry points used to dial, hang up, read the IP projection and manage
 * phone-book entries, with every string marshalled as ANSI to match the ANSI structure layouts.
 * Each call returns a RAS result code, where 0 means success. RasCheck turns any other code into a
 * RasException, whose message is looked up through RasGetErrorString. When that lookup fails, the
 * message falls back to the bare number.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace UniCom.RAS
{
	/// <summary>Notifier of type 1 for RasDial.</summary>
	[UnmanagedFunctionPointer(CallingConvention.Winapi)]
	internal delegate void RasDialFunc1(IntPtr hrasconn, uint unMsg, RasConnectionStates rascs, uint dwError, uint dwExtendedError);

	/// <summary>The calls of rasapi32.dll (the ANSI forms).</summary>
	internal static class Ras
	{
		/// <summary>
		/// These are the named result codes the code compares against; codes not listed here still
		/// pass through RasCheck as plain numbers.
		/// </summary>
		internal enum Error : uint
		{
			RASBASE = 600,
			ERROR_BUFFER_TOO_SMALL = 603,
			ERROR_REMOTE_DISCONNECTION = 629,
			ERROR_PORT_NOT_AVAILABLE = 633,
			ERROR_ACCT_DISABLED = 647,
			ERROR_PASSWORD_EXPIRED = 648,
			ERROR_NO_DIALIN_PRIVILEGE = 649,
			ERROR_NO_ANSWER = 678,
			ERROR_AUTHENTICATION_FAILURE = 691
		}

		[DllImport("rasapi32.dll", CharSet = CharSet.Ansi)]
		internal static extern uint RasDial([In] RASDIALEXTENSIONS lpRasDialExtensions, string lpszPhonebook, [In] RASDIALPARAMS lpRasDialParams,
			uint dwNotifierType, RasDialFunc1 lpvNotifier, ref IntPtr lphRasConn);

		[DllImport("rasapi32.dll", CharSet = CharSet.Ansi)]
		internal static extern uint RasHangUp(IntPtr hrasconn);

		[DllImport("rasapi32.dll", CharSet = CharSet.Ansi)]
		internal static extern uint RasGetProjectionInfo(IntPtr hrasconn, int rasprojection, ref RASPPPIP lpprojection, ref int lpcb);

		/// <summary>
		/// A null phone book argument makes RAS use the default phone book, which is how RasEntry
		/// calls this and RasDeleteEntry.
		/// </summary>
		[DllImport("rasapi32.dll", CharSet = CharSet.Ansi)]
		internal static extern uint RasSetEntryProperties(string lpszPhonebook, string lpszEntry, ref RASENTRY lpRasEntry, int dwEntryInfoSize, byte[] lpbDeviceInfo, int dwDeviceInfoSize);

		[DllImport("rasapi32.dll", CharSet = CharSet.Ansi)]
		internal static extern uint RasDeleteEntry(string lpszPhonebook, string lpszEntry);

		[DllImport("rasapi32.dll", CharSet = CharSet.Ansi)]
		internal static extern uint RasEnumEntries(string reserved, string lpszPhonebook, IntPtr lprasentryname, ref int lpcb, out int lpcEntries);

		[DllImport("rasapi32.dll", CharSet = CharSet.Ansi)]
		internal static extern uint RasGetErrorString(uint uErrorValue, StringBuilder lpszErrorString, int cBufSize);

		/// <summary>Throws a RasException for every result other than 0.</summary>
		internal static void RasCheck(uint err)
		{
			if (err != 0)
			{
				throw new RasException(err);
			}
		}
	}

	internal class RasException : Exception
	{
		/// <summary>
		/// The raw code is kept so that callers can compare it with Ras.Error values instead of
		/// parsing the message text.
		/// </summary>
		internal readonly uint code;

		internal RasException(uint code) : base(Code2RasErrorMessage(code))
		{
			this.code = code;
		}

		internal static string Code2RasErrorMessage(uint code)
		{
			// The capacity, 512 characters, is passed as the buffer size, so RAS writes no more
			// than that.
			StringBuilder sb = new StringBuilder(512);
			// Any nonzero result from the lookup, for instance for a code RAS does not know, leads
			// to the fallback text, such as "RAS error 691".
			if (Ras.RasGetErrorString(code, sb, sb.Capacity) == 0)
			{
				return sb.ToString();
			}
			return "RAS error " + code;
		}
	}
}
