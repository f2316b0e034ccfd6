/*
 * Exercises the controller's database backup and network settings code, which reads and writes
 * fixed system paths. Each test first checks that /etc, /usr/share and /root are overlay mounts.
 * The network tests write the configuration files themselves, let a Network object refresh from
 * them or save into them, and then compare either the files or the values read back. The tests
 * share the Linux collection, so they never run at the same time as the other tests that change
 * process-wide state.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using Ixmelor.Linux;
using Tests.Domain;
using Xunit;

namespace Tests.Linux
{
    /// <summary>
    /// Jobs that write the controller's files at the fixed paths the code names (/etc, /usr/share,
    /// /root). They run only where those are scratch copies (stubs/controller-root.sh, which
    /// scripts/test.sh runs the tests in), never on this machine's own files.
    /// </summary>
    [Collection("Linux")]
    public class ControllerFilesTests
    {
        const string EthernetFile = "/etc/sysconfig/network-scripts/ifcfg-eth0";

        static void OnScratchCopies()
        {
            // In mountinfo, the filesystem type follows the " - " separator and the fifth field is
            // the mount point. All three directories must match.
            int copies = File.ReadAllLines("/proc/self/mountinfo").Count(l => l.Contains(" - overlay ")
                && new[] { "/etc", "/usr/share", "/root" }.Contains(l.Split(' ')[4]));
            Assert.True(copies == 3, "/etc, /usr/share and /root must be scratch copies: run the tests through scripts/test.sh");
        }

        static string Gunzip(string file)
        {
            // Decompresses a whole gzip file to text. Disposing the reader also closes the gzip
            // and file streams beneath it.
            using (var reader = new StreamReader(new GZipStream(File.OpenRead(file), CompressionMode.Decompress)))
                return reader.ReadToEnd();
        }

        static string Settings(Network n)
        {
            // Joins the fields in a fixed order so that one string compare checks them all.
            // UseDHCP prints as True or False.
            return string.Join(" ", n.HostName, n.UseDHCP, n.Ipddress, n.SubnetMask, n.Gateway, n.Dns);
        }

        static void WriteNetworkFiles(string network, string ethernet, string nameServer)
        {
            File.WriteAllText("/etc/sysconfig/network", network);
            File.WriteAllText(EthernetFile, ethernet);
            File.WriteAllText("/etc/resolv.conf", nameServer);
        }

        [Fact]
        public void BackupWritesAGzipDumpAndKeepsThePreviousOne()
        {
            OnScratchCopies();
            // A fixed database name is used, so it is dropped first in case an earlier run left it
            // behind.
            DisinfectionTests.Admin("DROP DATABASE IF EXISTS ixmelor_test_backup; CREATE DATABASE ixmelor_test_backup;"
                + "CREATE TABLE ixmelor_test_backup.unit (id INT, name VARCHAR(20)); INSERT INTO ixmelor_test_backup.unit VALUES (1, 'first');");
            try
            {
                DatabaseBackup backup = new DatabaseBackup("ixmelor_test_backup", "ixmelor", "ixmelor");
                string file = backup.Backup();
                DisinfectionTests.Admin("INSERT INTO ixmelor_test_backup.unit VALUES (2, 'second')");
                // The second backup returns the same path, and the previous file survives as
                // mysql.old.gz. That file therefore holds only the first row.
                Assert.Equal(file, backup.Backup());

                Assert.Contains("(2,'second')", Gunzip(file));
                string previous = Gunzip("/usr/share/mcheck/backup/mysql.old.gz");
                Assert.Contains("(1,'first')", previous);
                Assert.DoesNotContain("second", previous);
            }
            finally
            {
                DisinfectionTests.Admin("DROP DATABASE ixmelor_test_backup");
            }
        }

        [Fact]
        public void NetworkFilesAreReadWithIndentedLines()
        {
            OnScratchCopies();
            // Lines indented with spaces or a tab must still be read as key=value pairs.
            WriteNetworkFiles("NETWORKING=yes\n  HOSTNAME=ctrl-7\n GATEWAY=10.1.2.1\n",
                "DEVICE=eth0\n BOOTPROTO=static\n  IPADDR=10.1.2.30\n\tNETMASK=255.255.255.0\n", " nameserver 10.1.2.2\n");
            Network network = LinuxSystem.GetSystem().NetworkSettings;
            network.Refresh();

            // BOOTPROTO=static reads as UseDHCP False.
            Assert.Equal("ctrl-7 False 10.1.2.30 255.255.255.0 10.1.2.1 10.1.2.2", Settings(network));
        }

        [Fact]
        public void FixedSettingsAreSavedOnlyWithTheGatewayInTheSubnet()
        {
            OnScratchCopies();
            WriteNetworkFiles("NETWORKING=yes\nHOSTNAME=ctrl-7\n", "DEVICE=eth0\nBOOTPROTO=dhcp\n", "nameserver 10.1.2.2\n");
            File.WriteAllText("/etc/hosts", "127.0.0.1 localhost ctrl-7\n");
            Network network = LinuxSystem.GetSystem().NetworkSettings;
            network.Refresh();
            network.UseDHCP = false;
            network.HostName = "ctrl-8";
            network.Ipddress = IPAddress.Parse("10.1.2.31");
            network.SubnetMask = IPAddress.Parse("255.255.255.0");
            network.Dns = IPAddress.Parse("10.1.2.3");

            network.Gateway = IPAddress.Parse("10.1.3.1");
            Assert.False(network.Save());
            Assert.Equal("DEVICE=eth0\nBOOTPROTO=dhcp\n", File.ReadAllText(EthernetFile));

            network.Gateway = IPAddress.Parse("10.1.2.1");
            Assert.True(network.Save());
            Assert.Contains("BROADCAST=10.1.2.255", File.ReadAllText(EthernetFile));
            // The old host name in /etc/hosts is replaced, and the line ends with
            // Environment.NewLine.
            Assert.Equal("127.0.0.1 localhost ctrl-8" + Environment.NewLine, File.ReadAllText("/etc/hosts"));

            // Refresh rereads the written files, which shows that Save writes what Refresh parses.
            network.Refresh();
            Assert.Equal("ctrl-8 False 10.1.2.31 255.255.255.0 10.1.2.1 10.1.2.3", Settings(network));
        }
    }
}
