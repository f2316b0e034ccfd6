using System;
using System.IO;
using System.Text;

namespace UniCom
{
	/// <summary>
	/// Daily log files (UniCom_yyyyMMdd.log) in the settings' log path, kept LogDays days.
	/// One lock for the whole process, because several UniCom objects may share one file.
	/// </summary>
	internal class Log
	{
		private static readonly object fileLock = new object();
		private string logPath;
		private int logDays;
		private DateTime day = DateTime.MinValue;

		internal Log(string logPath, int logDays)
		{
			if (!Directory.Exists(logPath))
			{
				throw new DirectoryNotFoundException(logPath);
			}
			this.logPath = logPath;
			this.logDays = logDays;
			lock (fileLock)
			{
				using (new FileStream(FileName(DateTime.Now), FileMode.Append, FileAccess.Write, FileShare.ReadWrite)) { }
			}
		}

		private string FileName(DateTime d)
		{
			return Path.Combine(logPath, "UniCom_" + d.ToString("yyyyMMdd") + ".log");
		}

		/// <summary>Writes one time-stamped line; never throws.</summary>
		internal void LogIntoFile(string s)
		{
			try
			{
				DateTime now = DateTime.Now;
				byte[] line = Encoding.UTF8.GetBytes(now.ToString("yyyy-MM-dd HH:mm:ss.fff") + "\t" + s + Environment.NewLine);
				lock (fileLock)
				{
					if (day != now.Date)
					{
						day = now.Date;
						foreach (string f in Directory.GetFiles(logPath, "UniCom_*.log"))
						{
							if (File.GetLastWriteTime(f) < day.AddDays(-logDays))
							{
								File.Delete(f);
							}
						}
					}
					using (FileStream fs = new FileStream(FileName(now), FileMode.Append, FileAccess.Write, FileShare.ReadWrite))
					{
						fs.Write(line, 0, line.Length);
					}
				}
			}
			catch (Exception)
			{
			}
		}
	}
}
