/*
 * Wraps a Linux host behind one lazily created LinuxSystem instance that callers reach through
 * GetSystem. Most operations go through ExecuteShellCommando, which runs a program, waits up to a
 * timeout and returns its standard output as lines. Callers then scan those lines for marker text
 * or numbers to answer status, CPU, temperature and hardware-identity questions. Network and disk
 * details are cached in instance fields, filled on first access and re-read by Refresh.
 * Configuration update, database maintenance and factory reset chain these helpers, and several of
 * them end by rebooting or halting the machine.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Diagnostics;
using System.Threading;
using System.IO;
using System.Net;
using System.Globalization;

namespace Ixmelor.Linux
{
  public class LinuxSystem
  {
    #region Constants
    /// <summary>
    /// EnsureServiceStart writes the current process id into this file.
    /// </summary>
    const string LockFile = "/tmp/mcheck.lock";
    /// <summary>
    /// IsUpdateServerOnline counts the server as online only if this URL answers HTTP 200 within 3
    /// seconds.
    /// </summary>
    const string ServerAdress = "http://updates.example/repository/repodata/repomd.xml";
    /// <summary>
    /// IsUsbStickAttached matches this name as the end of a line from "ls -l /dev/".
    /// </summary>
    const string UsbStickDev = "sda1";
    const string SerialDev = "ttyUSB0";
    /// <summary>
    /// GetFirmware appends the generation number and ".bin", so generation 3 reads FirmwarePath +
    /// "3.bin".
    /// </summary>
    const string FirmwarePath = "/usr/share/mcheck/firmware/";

    /// <summary>
    /// CheckApacheConfiguration copies the update file over the live file, but its cp arguments
    /// spell both paths out literally, so changing these constants alone does not change the copy.
    /// </summary>
    const string AppacheMCheckConfigPath = "/etc/httpd/conf.d/mcheck.conf";
    const string AppacheMCheckUpdateConfigPath = "/usr/share/mcheck/config/mcheck.conf";
    #endregion constants



    #region Singleton methods
    /// <summary>
    /// Created on the first GetSystem call and returned unchanged on every later call.
    /// </summary>
    static LinuxSystem sCentos = null;
    #endregion Singleton methods

    #region Instance variables
    /// <summary>
    /// Disk.GetInformation(this) fills these fields, which is why they are internal; while a field
    /// is null, the matching property starts a load.
    /// </summary>
    internal Disk diPrimary = null;
    internal Network dfNetwork = null;
    internal List<Disk> lsDisk = null;
    #endregion Instance variables

    public Network NetworkSettings
    {
      get 
      {
          // Calling ToString on a null dfNetwork throws, and the catch turns that into a fresh
          // Network.GetInformation; any other exception from ToString also causes a reload.
          try
          {
              dfNetwork.ToString();
              return dfNetwork;
          }
          catch (Exception)
          {
              dfNetwork = Network.GetInformation();
              return dfNetwork;
          }

         
      }
    }
    public Disk PrimaryDisk
    {
      get
      {
        // PrimaryDisk and Disks both load through the same GetDiskInformation call.
        if( diPrimary == null)
        {
          GetDiskInformation();
        }

        return diPrimary;
      }
    }
    public List<Disk> Disks
    {
      get
      {
        if (lsDisk == null)
        {
          GetDiskInformation();
        }

        return lsDisk;
      }
    }

    public class GenerateHardwareIdFailedException : Exception
    {
        public GenerateHardwareIdFailedException(string Message)
            : base(Message)
        {

        }
    }

    public class FirmwareNotFoundException : Exception
    {
        public FirmwareNotFoundException(string Message)
            : base(Message)
        {

        }
    }

    public class ApacheConfigUpdateException : Exception
    {
        public ApacheConfigUpdateException(string Message)
            : base(Message)
        {

        }
    }

  

    public byte[] GetFirmware(int Generation)
    {

        // The inner "not found" exception is caught by the outer catch and rethrown with the same
        // message, so every failure, including read errors, reaches the caller as
        // FirmwareNotFoundException.
        try
        {
            if (File.Exists(FirmwarePath + Generation.ToString() + ".bin"))
            {
                
                return File.ReadAllBytes(FirmwarePath + Generation.ToString() + ".bin");
            }
            else
            {
                throw new LinuxSystem.FirmwareNotFoundException("Firmware version not found"); 
            }

           
        }
        catch (Exception Ex)
        {
            throw new LinuxSystem.FirmwareNotFoundException(Ex.Message);
        }
    
    }

    /// <summary>
    /// Returns false when the live config already contains DEFLATE and true after a successful copy
    /// and httpd restart; otherwise it throws ApacheConfigUpdateException.
    /// </summary>
    public bool CheckApacheConfiguration()
    {
      

        if (IsApacheConfigurationUpToDate())
        {
            return false; //no update
        }
        else
        {
            List<string> RetVal = ExecuteShellCommando("cp", "/usr/share/mcheck/config/mcheck.conf /etc/httpd/conf.d/mcheck.conf", 100);

            // cp prints nothing on success, so any output other than a single empty line counts as
            // an error; ExecuteShellCommando captures only standard output and returns no lines if
            // cp has not exited within 100 ms.
            if (RetVal.Count > 1 || (RetVal.Count > 0 && RetVal[0] != string.Empty))
            {
                string Msg = string.Empty;
                foreach (string Line in RetVal)
                {
                    Msg += Line;
                }

                throw new LinuxSystem.ApacheConfigUpdateException("Error during copying: " + Msg);
              
            }

            // The check runs again on the copied file, so httpd is restarted only when the new
            // config carries the DEFLATE marker.
            if (IsApacheConfigurationUpToDate())
            {
                ExecuteShellCommando("service", "httpd restart", 40000);
                
                return true;
            }
            else
            {
                throw new LinuxSystem.ApacheConfigUpdateException("An unknown error occured during copying.");
            }
            
        }
       

    }

    /// <summary>
    /// The config counts as current when any line contains "DEFLATE"; if the file is missing,
    /// LoadTextFile throws and the exception passes through uncaught.
    /// </summary>
    private bool IsApacheConfigurationUpToDate()
    {
       
        List<string> CurrentConfig = LoadTextFile(AppacheMCheckConfigPath);

        bool retval = false;

        foreach (string Line in CurrentConfig)
        {
            if (Line.Contains("DEFLATE"))
            {
                retval = true;
                break;
            }

        }

        return retval;
    }
  

    #region Constructor
    /// <summary>
    /// The constructor is private, so instances can only be obtained through GetSystem.
    /// </summary>
    LinuxSystem()
    {
      dfNetwork = null;
    }
    #endregion Constructor

    #region Get/Release instance methods
    public static LinuxSystem GetSystem()
    {
      if( sCentos == null)
      {
        sCentos = new LinuxSystem();
        
      }

      return sCentos;
    }
    #endregion Instance methods

    /// <summary>
    /// Only caches that are already loaded get refreshed; caches never read stay null and load on
    /// first access.
    /// </summary>
    public void Refresh()
    {
      if (dfNetwork != null)
      {
        dfNetwork.Refresh();
      }

      if( lsDisk != null || diPrimary != null)
      {
        GetDiskInformation();
      }
    }

    public void Reboot()
    {
      ExecuteSimpleShellCommando("reboot");
    }
    public void Halt()
    {
      ShutDown();
    }
   
    /// <summary>
    /// The steps run in order, each given up to 600000 ms (10 minutes). The stick is mounted before
    /// the yum steps and unmounted before Reboot. A step that outlasts its wait is not stopped, and
    /// the next step starts anyway.
    /// </summary>
    public void Update()
    {
      ExecuteShellCommando("mount", "-t vfat /dev/sda1 /mnt/stick", 600000);
      ExecuteShellCommando("yum", "clean all", 600000);
      ExecuteShellCommando("yum", "--nogpgcheck -y update mcheck", 600000);
      ExecuteShellCommando("umount", "/mnt/stick", 600000);
      Reboot();
    }

    public void ShutDown()
    {
      ExecuteSimpleShellCommando("halt");
      
    }

    public int GetCurrentProcessId()
    {
      return Process.GetCurrentProcess().Id;
    }

    /// <summary>
    /// WriteAllText replaces the whole lock file with the process id.
    /// </summary>
    public void EnsureServiceStart()
    {
      SaveTextFile(LockFile, GetCurrentProcessId().ToString(), true);
      
    }

    void GetDiskInformation()
    {
      Disk.GetInformation(this);
    }

    /// <summary>
    /// Builds the raw ID from the MAC address, the BIOS version and the system UUID; the offsets 8
    /// and 5 are the lengths of "Version:" and "UUID:". A field that dmidecode does not report
    /// stays an empty string.
    /// </summary>
    string GenerateHardwareId()
    {
        try
        {
            List<string> Lines = ExecuteShellCommando("dmidecode", "--type bios", 1000);
            string BiosVersion = "";
            string ProductId = "";


            foreach (string Line in Lines)
            {
                if (Line.Contains("Version:"))
                {
                    BiosVersion = Line.Substring(Line.IndexOf("Version:") + 8).Trim();
                    break;
                }
            }        

            

            Lines = ExecuteShellCommando("dmidecode", "--type system", 1000);

            foreach (string Line in Lines)
            {
                if (Line.Contains("UUID:"))
                {
                    ProductId = Line.Substring(Line.IndexOf("UUID:") + 5).Trim();
                    break;
                }
            }

            string MacAdress = Network.GetMacAdress();

            // For example, MAC "00:1A:2B:3C:4D:5E", BIOS "1.02" and UUID "ab-cd" become
            // "001A2B3C4D5E1.02ABCD".
            string HardwareId = (MacAdress + BiosVersion + ProductId).Replace(":", string.Empty).Replace("-", string.Empty).Trim().ToUpper();

            

            return HardwareId;
        }
        catch (Network.MacAdressRetrievalException Ex)
        {
            throw new LinuxSystem.GenerateHardwareIdFailedException(Ex.Message);
        }
        catch (Exception Ex)
        {
            throw new LinuxSystem.GenerateHardwareIdFailedException(Ex.Message);
        }
    }

    /// <summary>
    /// Only the SHA-256 hex of the raw ID leaves this class.
    /// </summary>
    public string GetHardwareId()
    {
      return CalculateHash(GenerateHardwareId());
    }

    public bool IsValidHarwareId(string HardwareIdHash)
    {
        // The string comparison is case-sensitive, and CalculateHash gives uppercase hex, so a
        // lowercase hash string never matches.
        return CalculateHash(GenerateHardwareId()) == HardwareIdHash;
    }

    public string SetSystemTime(DateTime Date)
    {
      // The time is formatted in 24-hour form and passed to date -s inside double quotes.
      string Parameters = "'+%Y-%m-%d %T' -s \"" + Date.ToString("yyyy-MM-dd HH:mm:ss") + "\"";

      ExecuteShellCommando("date", Parameters, 2000);
      // hwclock --systohc copies the newly set system time into the hardware clock.
      ExecuteShellCommando("hwclock", "--systohc", 2000);
        Console.Out.WriteLine("date " + Parameters);
      // Returns the same command text that was just written to the console.
      return "date " + Parameters;

    }

    public void StartTimeServer()
    {
      ExecuteShellCommando("service", "ntpd start", 2000);
    }
    public void StopTimeServer()
    {
      ExecuteShellCommando("service", "ntpd stop", 2000);
    }

    public void RepairDatabase()

    {
      string Parameters = "-uroot -pYOUR_MYSQL_PASSWORD --database=douchesystem --execute=\"REPAIR TABLE config "
        + ", disinfection "
        + ",disinfectiondetail "
        + ", eventlog "
        + ", setting "
        + ", splashreport "
        + ", task "
        + ",unitstate "
        + ", unitstatehistory\"";
        // A timeout of Int32.MaxValue - 2 ms means the call waits, in practice, until mysql
        // finishes.
        ExecuteShellCommando("mysql", Parameters, Int32.MaxValue - 2);
    }

    public void RepairDatabaseWithIndicies()
    {

        string Parameters = "-uroot -pYOUR_MYSQL_PASSWORD --all-database --auto-repair --use-frm";
        ExecuteShellCommando("mysqlcheck", Parameters, Int32.MaxValue - 2);
    }

    public void ClearDatabaseToFactoryDefault()
    {
    // Empties the listed tables and keeps only the setting rows whose Id is 1 or 3.
    string Parameters = "-uroot -pYOUR_MYSQL_PASSWORD --database=douchesystem --execute=\"TRUNCATE config;"
      + "TRUNCATE disinfection;"
      + "TRUNCATE disinfectiondetail;"
      + "TRUNCATE eventlog;"
      + "TRUNCATE splashreport;"
      + "TRUNCATE task;"
      + " TRUNCATE unitstate;"
      + " TRUNCATE unitstatehistory;"
      + "DELETE FROM setting WHERE Id !='1' AND Id != '3';\"";

        ExecuteShellCommando("mysql", Parameters, Int32.MaxValue - 2);
    }

    public void ResetToFactoryDefaults()
    {
      

      // The database is cleared first. The network defaults then go through NetworkSettings, which
      // loads the Network on first access, and are stored by ResetSave before Halt stops the
      // machine.
      ClearDatabaseToFactoryDefault();
      NetworkSettings.Ipddress = 
        Network.ConvertStringToIpAddress("192.168.0.100");
      NetworkSettings.Gateway = 
        Network.ConvertStringToIpAddress("192.168.0.100");
      NetworkSettings.Dns =
        Network.ConvertStringToIpAddress("192.168.0.100");
      NetworkSettings.HostName = "mcheck.device.example";
      NetworkSettings.SubnetMask = Network.ConvertStringToIpAddress("255.255.255.0");
      NetworkSettings.UseDHCP = false;
        NetworkSettings.ResetSave();

        Halt();
	
    }

    public bool IsTimeServiceRunning()
    {
      List<string> RetVal = ExecuteShellCommando("service", "ntpd status", 2000);

      // Any output line containing "running" counts as the service running.
      foreach (string Line in RetVal)
      {
        if (Line.Contains("running"))
        {
          return true;
        }
      }

      return false;

    }

    public bool IsUsbStickAttached()
    {
      List<string> Lines = ExecuteShellCommando("ls", "-l /dev/", 10000);

      foreach (string Line in Lines)
      {
        // The check is a suffix match, so any device name ending in "sda1" also counts.
        if (Line.EndsWith(UsbStickDev))
        {
          return true;
        }
      }

      return false;
    }

    public bool IsUpdateServerOnline()
    {
      // GetResponse throws WebException for timeouts, name-resolution failures and error statuses,
      // and the empty catch turns every exception into false.
      try
      {
        HttpWebRequest Request = (HttpWebRequest) WebRequest.Create(ServerAdress);
        Request.Timeout = 3000;
        using (HttpWebResponse Result = (HttpWebResponse) Request.GetResponse())
        {
          if (Result.StatusCode == HttpStatusCode.OK)
          {
            return true;
          }
        }
      }
      catch (Exception)
      {
       
      }

      return false;
    }

    public bool IsSerialDeviceConnected()
    {
      List<string> Lines = ExecuteShellCommando("ls", "-l /dev/", 10000);

      foreach (string Line in Lines)
      {
        if (Line.EndsWith(SerialDev))
        {
          return true;
        }
      }

      return false;
    }

    public bool IsMysqlServiceRunning()
    {
      List<string> Lines = ExecuteShellCommando("service", "mysqld status", 10000);

      foreach (string Line in Lines)
      {
        // This check needs "running.." with two dots, unlike IsTimeServiceRunning, which accepts
        // any "running".
        if (Line.Contains("running.."))
        {
          return true;
        }
      }

      return false;
    }

    public bool IsHttpServiceRunning()
    {
      List<string> Lines = ExecuteShellCommando("service", "httpd status", 10000);

      foreach (string Line in Lines)
      {
        if (Line.Contains("running.."))
        {
          return true;
        }
      }

      return false;
    }

  

    public double GetTotalCpuUtilization()
    {
      List<string> Lines = ExecuteShellCommando("ps", "-eo pcpu", 1000);

      double Total = 0;

      // Index starts at 1 to skip the ps header line "%CPU"; lines that fail to parse are ignored.
      // The sum can exceed 100 on multi-core machines.
      for (int i = 1; i < Lines.Count; i++)
      {
        
        try
        {
          Total += double.Parse(Lines[i].Trim(), CultureInfo.InvariantCulture);
        }
        catch (Exception )
        {
         
        }


      }

      return Total;
    }

    public double GetMySqlCpuUtilization()
    {
      List<string> Lines = ExecuteShellCommando("ps", "-eo pcpu,user", 1000);

      double Total = 0;

      for (int i = 1; i < Lines.Count; i++)
      {
        if (Lines[i].Contains("mysql"))
        {
          // Removing the user name leaves only the pcpu field; for example, " 2.5 mysql" becomes
          // "2.5".
          string Temp = Lines[i].Replace("mysql", string.Empty).Trim();
          
          try
          {
            Total += double.Parse(Temp, CultureInfo.InvariantCulture);
          }
          catch (Exception )
          {
            
          }
        }


      }

      return Total;

    }

    public double GetWebServerCpuUtilization()
    {
      List<string> Lines = ExecuteShellCommando("ps", "-eo pcpu,user", 1000);

      double Total = 0;

      for (int i = 1; i < Lines.Count; i++)
      {
        if (Lines[i].Contains("apache"))
        {
          string Temp = Lines[i].Replace("apache", string.Empty).Trim();

          try
          {
            Total += double.Parse(Temp, CultureInfo.InvariantCulture);
          }
          catch (Exception )
          {
           
          }
        }


      }

      return Total;
    }

    public double GetMCheckServerCpuUtilization()
    {
      List<string> Lines = ExecuteShellCommando("ps", "-eo pcpu,user,args", 1000);

      double Total = 0;

      for (int i = 1; i < Lines.Count; i++)
      {
        if (Lines[i].Contains("MConsole.exe"))
        {
          // The first five characters hold the right-aligned pcpu column; for example, " 12.3 mono
          // MConsole.exe" gives "12.3".
          string Temp = Lines[i].Substring(0, 5).Trim();

          try
          {
            Total += double.Parse(Temp, CultureInfo.InvariantCulture);
          }
          catch (Exception )
          {
            
          }
        }


      }

      return Total;
    }

    /// <summary>
    /// Returns the highest parsed "temp" reading, or 0 when none parses, so readings that are all
    /// below zero also give 0.
    /// </summary>
    public double GetCpuTemperature()
    {
      List<string> Lines = ExecuteShellCommando("sensors", "", 1000);

      double HighestTemp = 0;

      foreach (string Line in Lines)
      {
        if (Line.StartsWith("temp"))
        {
          // For example, "temp1:  +45.0°C  (high = +80.0°C)" loses its spaces and first six
          // characters and becomes "+45.0°C(high=+80.0°C)". The loop skips '+', collects "45.0",
          // and stops at '°', giving 45.0.
          string Temp = Line.Replace(" ", string.Empty).Substring(6); //remove junk in front

          string Celcius = "";
          bool Done = false;
          for (int i = 0; i < Temp.Length; i++)
          {
            if (char.IsDigit(Temp[i]) || Temp[i] == '.' || Temp[i] == '-')
            {
              
              Done = true;
              Celcius += Temp[i];
            }
            else if (Done) //we are passed the number. Strip the rest
            {
              // Setting i to the length ends the loop after the first number, so later values such
              // as the high limit are ignored.
              i = Temp.Length;
            }
          }

          try
          {
            double NewTemp = double.Parse(Celcius, CultureInfo.InvariantCulture);
            if (NewTemp > HighestTemp)
            {
              HighestTemp = NewTemp;
            }
          }
          catch (Exception)
          {
            
          }

        }
      }

      return HighestTemp;
    }

    

    /// <summary>
    /// Returns standard output split into lines. If the process is still running after TimeOut
    /// milliseconds, it returns an empty list and leaves the process running.
    /// </summary>
    public static List<string> ExecuteShellCommando(string Commando, string Parameters, int TimeOut)
    {
      List<string> Lines = new List<string>();

      ProcessStartInfo Info = new ProcessStartInfo(Commando);
      Info.Arguments = Parameters;
      Info.RedirectStandardOutput = true;
      Info.WindowStyle = ProcessWindowStyle.Hidden;
      Info.UseShellExecute = false;

      Process Proc = Process.Start(Info);
      // Read while the command runs, so a long output cannot fill the pipe and stall it
      System.Threading.Tasks.Task<string> Output = Proc.StandardOutput.ReadToEndAsync();
      Proc.WaitForExit(TimeOut);

      if (Proc.HasExited)
      {
        // Output.Result blocks until the process closes standard output.
        StringReader Reader = new StringReader(Output.Result);
        for (string Line = Reader.ReadLine(); Line != null; Line = Reader.ReadLine())
        {
          Lines.Add(Line);
        }
      }

      return Lines;
    }

    /// <summary>
    /// Starts the program without waiting for it and without capturing any output.
    /// </summary>
    public static void ExecuteSimpleShellCommando(string Commando)
    {
        ProcessStartInfo Info = new ProcessStartInfo(Commando);
        
        Info.WindowStyle = ProcessWindowStyle.Hidden;
        Info.UseShellExecute = true;
        Process.Start(Info);
    }

    /// <summary>
    /// Reads the file line by line as ASCII; a missing file throws FileNotFoundException from the
    /// StreamReader constructor.
    /// </summary>
    internal static List<string> LoadTextFile(string Path)
    {
      List<string> Retval = new List<string>();

      StreamReader Reader = new StreamReader(Path, Encoding.ASCII);
      while (!Reader.EndOfStream)
      {
        Retval.Add(Reader.ReadLine());
      }
      Reader.Close();

      return Retval;
    }

    internal static void SaveTextFile(string File, string Content, bool OverWrite)
    {
      
      Content.Replace(Environment.NewLine, '\r' + string.Empty + '\n');

      // Writes ASCII and replaces any existing file contents.
      System.IO.File.WriteAllText(File, Content, Encoding.ASCII);
    }

    /// <summary>
    /// A non-empty MAC address counts as a Linux system, and any exception counts as not one.
    /// </summary>
    public static bool IsLinuxSystem()
    {
      try
      {
        return Network.GetMacAdress() != string.Empty;
      }
      catch (Exception)
      {
        return false;
      }
     
    }

    /// <summary>
    /// Hashes the ASCII bytes of input, where non-ASCII characters become '?', with SHA-256; the 32
    /// result bytes become 64 uppercase hex characters.
    /// </summary>
    public static string CalculateHash(string input)
    {
      using (System.Security.Cryptography.SHA256 SHA256Manager = System.Security.Cryptography.SHA256Managed.Create())
      {
        byte[] HashArray = System.Text.Encoding.ASCII.GetBytes(input);
        byte[] HashResult = SHA256Manager.ComputeHash(HashArray);

        StringBuilder Builder = new StringBuilder();
        for (int i = 0; i < HashResult.Length; i++)
        {
          Builder.Append(HashResult[i].ToString("X2"));
        }
        return Builder.ToString();
      }
    }
  }
}
