using System;
using System.IO;
using System.Management;
using System.Runtime.InteropServices;

namespace LANRIVEX.LANRIVEXLicense
{
	/// <summary>
	/// Machine fingerprints for the licence code: the volume serial number of a drive and the
	/// hardware (processor) id. On Windows from the volume and WMI; on Linux from what the machine
	/// offers there: the file-system id of "/" and the machine id.
	/// </summary>
	internal static class SystemInfo
	{
		[DllImport("kernel32.dll")]
		private static extern bool GetVolumeInformation(string rootPathName, System.Text.StringBuilder volumeName, int volumeNameSize, out uint volumeSerialNumber, out uint maximumComponentLength, out uint fileSystemFlags, System.Text.StringBuilder fileSystemName, int fileSystemNameSize);

		[DllImport("libc", EntryPoint = "statvfs")]
		private static extern int StatVfs(string path, byte[] buf);

		private static bool IsUnix
		{
			get { return Environment.OSVersion.Platform == PlatformID.Unix; }
		}

		/// <summary>
		/// Volume serial number as hexadecimal text; drive null is the system drive. Throws when
		/// the drive has none (Linux has no drive letters, only the system drive "/").
		/// </summary>
		internal static string GetVolumeSerial(string drive)
		{
			uint serial, maxLength, flags;
			if (IsUnix)
			{
				// struct statvfs on 64-bit Linux: f_fsid is the ninth 8-byte field
				byte[] buf = new byte[256];
				if (drive != null || StatVfs("/", buf) != 0)
					throw new IOException("Geen volume " + (drive ?? "/"));
				serial = BitConverter.ToUInt32(buf, 64);
			}
			else if (!GetVolumeInformation(drive == null ? Path.GetPathRoot(Environment.SystemDirectory) : drive + ":\\", null, 0, out serial, out maxLength, out flags, null, 0))
			{
				throw new IOException("Geen volume " + drive);
			}
			return serial.ToString("X8");
		}

		/// <summary>
		/// Processor id (WMI Win32_Processor.ProcessorId); on Linux the machine id.
		/// </summary>
		internal static string GetHardWareId()
		{
			if (IsUnix)
				return File.ReadAllText("/etc/machine-id").Trim();
			foreach (ManagementObject mo in new ManagementObjectSearcher("SELECT ProcessorId FROM Win32_Processor").Get())
				if (mo["ProcessorId"] != null)
					return mo["ProcessorId"].ToString();
			throw new Exception("Geen processor-id");
		}
	}
}
