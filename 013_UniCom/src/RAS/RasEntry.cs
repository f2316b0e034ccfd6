/*
 * Creates or replaces entries of the default RAS phone book, deletes them and lists their names.
 * SetEntry copies the number, options, protocols and idle timeout into a RASENTRY with PPP
 * framing, and it maps the device type string to the RAS device text and type number.
 * GetEntryNames asks RasEnumEntries for the names with a buffer for one entry. When RAS reports
 * that buffer is too small, it retries once with the size RAS returned.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace UniCom.RAS
{
	/// <summary>A phone-book entry of the default phone book.</summary>
	internal class RasEntry
	{
		private string name;
		private string phoneNumber;
		private string deviceType;
		private string deviceName;
		private ArrayList alternateNumbers = new ArrayList();
		internal EntryProtocols NetProtocols = EntryProtocols.RASNP_Ip;
		internal EntryOptions Options = 0;
		internal int IdleDisconnectSeconds = 0;

		/// <summary>deviceType is "RASDT_Modem" or one of "RASET_Phone", "RASET_Vpn", "RASET_Direct", "RASET_Internet".</summary>
		internal RasEntry(string name, string phoneNumber, string deviceType, string deviceName)
		{
			this.name = name;
			this.phoneNumber = phoneNumber;
			this.deviceType = deviceType;
			this.deviceName = deviceName;
		}

		internal ArrayList AlternateNumbers
		{
			get { return alternateNumbers; }
		}

		internal static void SetEntry(RasEntry e)
		{
			RASENTRY re = new RASENTRY();
			// RAS reads dwSize to tell which structure layout it was given, so this must be the
			// marshalled size and not a fixed number.
			re.dwSize = Marshal.SizeOf(typeof(RASENTRY));
			re.dwfOptions = (uint)e.Options;
			re.szLocalPhoneNumber = e.phoneNumber;
			re.dwfNetProtocols = (int)e.NetProtocols;
			re.dwFramingProtocol = (int)EntryFramingProtocols.RASFP_Ppp;
			re.dwIdleDisconnectSeconds = e.IdleDisconnectSeconds;
			switch (e.deviceType)
			{
				case "RASET_Vpn": re.szDeviceType = "vpn"; re.dwType = 2; break;
				case "RASET_Direct": re.szDeviceType = "direct"; re.dwType = 3; break;
				case "RASET_Internet": re.szDeviceType = "PPPoE"; re.dwType = 4; break;
				// Any other string, including "RASDT_Modem" and "RASET_Phone", falls into the
				// modem case.
				default: re.szDeviceType = "modem"; re.dwType = 1; break;
			}
			re.szDeviceName = e.deviceName;
			Ras.RasCheck(Ras.RasSetEntryProperties(null, e.name, ref re, re.dwSize, null, 0));
		}

		/// <summary>Throws when there is no such entry.</summary>
		internal static void DeleteEntry(string name)
		{
			Ras.RasCheck(Ras.RasDeleteEntry(null, name));
		}

		internal static string[] GetEntryNames()
		{
			int size = Marshal.SizeOf(typeof(RASENTRYNAME));
			int cb = size;
			int count;
			IntPtr buf = Marshal.AllocHGlobal(cb);
			try
			{
				// RAS expects the dwSize of the first entry in the buffer to be filled in before
				// the call, and this must be repeated after the buffer is reallocated.
				Marshal.WriteInt32(buf, size);
				uint err = Ras.RasEnumEntries(null, null, buf, ref cb, out count);
				// With three entries, the first call fails with ERROR_BUFFER_TOO_SMALL and sets cb
				// to the room three entries need; the second call then fills all three.
				if (err == (uint)Ras.Error.ERROR_BUFFER_TOO_SMALL)
				{
					Marshal.FreeHGlobal(buf);
					buf = Marshal.AllocHGlobal(cb);
					Marshal.WriteInt32(buf, size);
					err = Ras.RasEnumEntries(null, null, buf, ref cb, out count);
				}
				Ras.RasCheck(err);
				string[] names = new string[count];
				for (int i = 0; i < count; i++)
				{
					// The entries lie back to back in the buffer, so entry i starts i * size bytes
					// in.
					names[i] = ((RASENTRYNAME)Marshal.PtrToStructure(buf + i * size, typeof(RASENTRYNAME))).szEntryName;
				}
				return names;
			}
			finally
			{
				Marshal.FreeHGlobal(buf);
			}
		}
	}
}
