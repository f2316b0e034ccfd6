/*
 * Tests LinuxSystem by controlling what the external commands it starts see. Env sets an
 * environment variable for the length of a using block and then restores the earlier value.
 * Command writes a shell script into a fresh temporary directory and puts that directory first on
 * PATH, so the script runs in place of the real command. Both change process-wide state, so the
 * test class sits in the "Linux" collection. InDutch runs a read under the nl-NL culture, whose
 * decimal separator is a comma, to show that numbers from command output are parsed the same in
 * any culture.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Ixmelor.Linux;
using Xunit;

namespace Tests.Linux
{
    /// <summary>
    /// Sets an environment variable (which the commands started by the code inherit) until disposed.
    /// The controller's commands answer from the stand-ins in stubs/bin, first on PATH in scripts/test.sh.
    /// </summary>
    class Env : IDisposable
    {
        readonly string name, old;
        /// <summary>
        /// old is null when the variable was unset; setting null on Dispose then removes the
        /// variable again.
        /// </summary>
        public Env(string name, string value) { this.name = name; old = Environment.GetEnvironmentVariable(name); Environment.SetEnvironmentVariable(name, value); }
        public virtual void Dispose() { Environment.SetEnvironmentVariable(name, old); }
    }

    /// <summary>Puts a command of the test's own (a shell script body) first on PATH until disposed.</summary>
    class Command : Env
    {
        /// <summary>
        /// Write runs while the base constructor's argument is evaluated, so the directory exists
        /// before PATH names it, ahead of the previous PATH.
        /// </summary>
        public Command(string name, string script) : base("PATH", Write(name, script) + ":" + Environment.GetEnvironmentVariable("PATH")) { }
        /// <summary>
        /// The first PATH entry is this command's directory, which is deleted before base.Dispose
        /// restores the old PATH; nested usings dispose in reverse order, so this holds.
        /// </summary>
        public override void Dispose() { Directory.Delete(Environment.GetEnvironmentVariable("PATH").Split(':')[0], true); base.Dispose(); }
        static string Write(string name, string script)
        {
            string dir = Path.Combine(Path.GetTempPath(), "ixmelor-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            // The "#!/bin/sh" line lets the script be executed directly as a command.
            File.WriteAllText(Path.Combine(dir, name), "#!/bin/sh\n" + script + "\n");
            // The script must be executable before it is found on PATH, so the chmod is awaited.
            Process.Start("chmod", "+x " + Path.Combine(dir, name)).WaitForExit();
            return dir;
        }
    }

    [Collection("Linux")] // the environment is shared: no two of these at once
    public class LinuxSystemTests
    {
        static T InDutch<T>(Func<T> read)
        {
            CultureInfo old = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("nl-NL");
            // The culture is restored in finally, even when the read throws.
            try { return read(); } finally { Thread.CurrentThread.CurrentCulture = old; }
        }

        [Fact]
        public void HardwareIdIsTheHashOfMacTailBiosVersionAndUuid()
        {
            LinuxSystem system = LinuxSystem.GetSystem();
            // The commands the hardware id is built from read these variables, which fixes their
            // output.
            using (new Env("IFCONFIG_HWADDR", "00:1A:2B:3C:4D:5E"))
            using (new Env("DMIDECODE_BIOS_VERSION", "A07"))
            using (new Env("DMIDECODE_SYSTEM_UUID", "4c4c4544-0031-3510-8052-b4c04f4a4d31"))
            {
                // SHA-256 of "5E" + "A07" + the UUID without dashes, in capitals
                string id = system.GetHardwareId();
                // The expected value is the result for exactly these three inputs.
                Assert.Equal("8034CED8074839A0D413FCB56D18047E1C07DB8379852708DE842A1EC3F1AC29", id);
                Assert.True(system.IsValidHarwareId(id));
                // Changing only the UUID's last digit makes the same id invalid, so
                // IsValidHarwareId recomputes the id from the current readings.
                using (new Env("DMIDECODE_SYSTEM_UUID", "4c4c4544-0031-3510-8052-b4c04f4a4d32"))
                    Assert.False(system.IsValidHarwareId(id));
            }
        }

        [Fact]
        public void DisksComeFromDfAndTheRootMountIsPrimary()
        {
            // a device name too long for its column is wrapped by df onto a line of its own
            string df = "cat <<'EOF'\n"
                + "Filesystem     1K-blocks    Used Available Use% Mounted on\n"
                + "/dev/sda2        7999992 3100000   4496000  41% /\n"
                + "tmpfs             513000       0    513000   0% /dev/shm\n"
                + "/dev/mapper/VolGroup-lv_very_long_name\n"
                + "                 2097152 1048576   1048576  50% /var\n"
                + "/dev/sda1         495844   52000    418244  12% /boot\n"
                + "/dev/sdb1     3906885632 1048576 3905837056   1% /data\nEOF";
            using (new Command("df", df))
            {
                LinuxSystem system = LinuxSystem.GetSystem();
                system.Refresh(); // the singleton may hold the disks of an earlier read (the CCU's state)
                // "/var" is missing: the entry wrapped over two lines is not among the disks.
                Assert.Equal(new[] { "/", "/dev/shm", "/boot", "/data" }, system.Disks.ConvertAll(d => d.MountPoint));
                // Disks[3] is /data; 3906885632 is above the 32-bit signed maximum of 2147483647.
                Assert.Equal(3906885632, system.Disks[3].DiskSize);
                // The primary disk is the one mounted at "/".
                Disk primary = system.PrimaryDisk;
                Assert.Equal("/dev/sda2", primary.Device);
                Assert.Equal(4496000, primary.FreeSpace);
                Assert.Equal("41%", primary.Capacity);
                // MegiByte: 7999992 KiB / 1024 = 7812.492…, shown as 7812.49, to two decimals.
                primary.Unit = Disk.DiskUnit.MegiByte;
                Assert.Equal(7812.49, primary.DiskSize);
                primary.Unit = Disk.DiskUnit.GigaByte; // df counts blocks of 1024 bytes
                // 7999992 × 1024 = 8191991808 bytes, divided by 10^9 gives 8.19.
                Assert.Equal(8.19, primary.DiskSize);
            }
        }

        [Fact]
        public void CpuUseAddsUpThePsColumnInAnyCulture()
        {
            // The script chooses its output from its second argument: "pcpu" prints the first four
            // characters of each line, "pcpu,user" the first thirteen, anything else the whole
            // table.
            string ps = "case \"$2\" in pcpu) cut -c1-4;; pcpu,user) cut -c1-13;; *) cat;; esac <<'EOF'\n"
                + "%CPU USER     COMMAND\n"
                + " 1.5 root     /sbin/init\n"
                + "12.0 mysql    /usr/libexec/mysqld\n"
                + " 3.5 apache   /usr/sbin/httpd\n"
                + " 7.0 root     mono MConsole.exe\nEOF";
            LinuxSystem system = LinuxSystem.GetSystem();
            using (new Command("ps", ps))
            {
                // Sum of the column: 1.5 + 12.0 + 3.5 + 7.0 = 24.0, with the header skipped; under
                // nl-NL a culture-dependent parse would misread "1.5".
                Assert.Equal(24.0, InDutch(system.GetTotalCpuUtilization), 6);
                // Only the mysql line (12.0) counts here, the apache line (3.5) for the web
                // server, and the "mono MConsole.exe" line (7.0) for the server process.
                Assert.Equal(12.0, InDutch(system.GetMySqlCpuUtilization), 6);
                Assert.Equal(3.5, InDutch(system.GetWebServerCpuUtilization), 6);
                Assert.Equal(7.0, InDutch(system.GetMCheckServerCpuUtilization), 6);
            }
        }

        [Fact]
        public void TheUpdateServerStaysOnlineOverRepeatedChecks()
        {
            // a proxy on this machine answers every request with 200 on a kept-alive connection
            byte[] ok = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: 0\r\n\r\n");
            // Port 0 lets the system pick a free port, read back below for the proxy URL.
            TcpListener proxy = new TcpListener(IPAddress.Loopback, 0);
            proxy.Start();
            new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        TcpClient client = proxy.AcceptTcpClient();
                        new Thread(() =>
                        {
                            try
                            {
                                StreamReader reader = new StreamReader(client.GetStream());
                                // A blank line ends a request's headers, so one response is
                                // written per request, and the connection stays open for the next
                                // one.
                                for (string line; (line = reader.ReadLine()) != null; )
                                    if (line == "")
                                        client.GetStream().Write(ok, 0, ok.Length);
                            }
                            catch (Exception) { } // the client went
                        }) { IsBackground = true }.Start();
                    }
                }
                catch (Exception) { } // stopped
            }) { IsBackground = true }.Start();
            IWebProxy old = WebRequest.DefaultWebProxy;
            // Requests using the default proxy now go to the local listener, which answers every
            // one with 200.
            WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + ((IPEndPoint)proxy.LocalEndpoint).Port);
            try
            {
                // Four checks in a row on kept-alive connections must each report the server
                // online.
                for (int i = 0; i < 4; i++)
                    Assert.True(LinuxSystem.GetSystem().IsUpdateServerOnline(), "check " + (i + 1));
            }
            finally
            {
                // The previous proxy is restored and the listener stopped even when a check fails.
                WebRequest.DefaultWebProxy = old;
                proxy.Stop();
            }
        }

        [Fact]
        public void CpuTemperatureIsTheHighestSensorsLine()
        {
            // Three readings are given; the highest, 47.5, must be returned, parsed under nl-NL.
            using (new Env("SENSORS_TEMPERATURES", "38.0 47.5 44.0"))
                Assert.Equal(47.5, InDutch(LinuxSystem.GetSystem().GetCpuTemperature));
        }

        [Fact]
        public void ServiceStatesAreReadFromTheirStatusLines()
        {
            LinuxSystem system = LinuxSystem.GetSystem();
            // Stopping and then starting leaves the time service running once the test is done.
            system.StopTimeServer();
            Assert.False(system.IsTimeServiceRunning());
            system.StartTimeServer();
            Assert.True(system.IsTimeServiceRunning());
            Assert.True(system.IsMysqlServiceRunning()); // the local MariaDB the tests use
        }

        [Fact]
        public void LongOutputIsReadWhileTheCommandRuns()
        {
            // Output this large is more than a pipe buffer holds, so it has to be read while seq
            // still runs; all 100000 lines must come back in order.
            List<string> lines = LinuxSystem.ExecuteShellCommando("seq", "1 100000", 10000);
            Assert.Equal(100000, lines.Count);
            Assert.Equal("100000", lines[99999]);
        }

        [Fact]
        public void MissingCommandsAreReportedAsTheCodeReportsThem()
        {
            // With PATH pointing at a directory that does not exist, no command can be found.
            using (new Env("PATH", "/nonexistent"))
            {
                // ExecuteShellCommando lets the Win32Exception from starting a missing program
                // through.
                Assert.Throws<Win32Exception>(() => LinuxSystem.ExecuteShellCommando("sensors", "", 1000));
                // GetHardwareId turns the failure into its own exception type.
                Assert.Throws<LinuxSystem.GenerateHardwareIdFailedException>(() => LinuxSystem.GetSystem().GetHardwareId());
                // IsLinuxSystem answers false rather than throwing.
                Assert.False(LinuxSystem.IsLinuxSystem());
            }
        }
    }
}
