/*
 * Checks that values written through WindowsRegister read back, that a missing value or key gives
 * the caller's default without creating the key, and that frmSQLServer fills its fields from
 * stored settings. The static constructor runs once, before any test, so both tests share one
 * scratch registry and an entry assembly.
 */
using System;
using System.IO;
using System.Windows.Forms;
using LANRIVEX;
using LANRIVEX.Database;
using Xunit;

namespace Tests.Lanrivex
{
    public class RegistryTests
    {
        static RegistryTests()
        {
            // HKLM of Mono's emulated registry lives here instead of /etc/mono/registry
            string scratch = Path.Combine(Path.GetTempPath(), "ixmelor_test_registry");
            Directory.CreateDirectory(scratch);
            // Set before EntryAssembly.Ensure and any registry access, so every key written lands
            // in the scratch folder.
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", scratch);
            EntryAssembly.Ensure();
        }

        [Fact]
        public void ValueWrittenIsReadBackAndMissingGivesDefault()
        {
            // The "N" format gives 32 hex digits without dashes, so each run writes under a fresh
            // key that no earlier run could have filled.
            string path = "test\\" + Guid.NewGuid().ToString("N");
            WindowsRegister.SetRegistryValue(enHKeys.HKEY_LOCAL_MACHINE, path, "server", "db1");
            Assert.Equal("db1", WindowsRegister.GetRegistryValue(enHKeys.HKEY_LOCAL_MACHINE, path, "server", ""));
            Assert.Equal("none", WindowsRegister.GetRegistryValue(enHKeys.HKEY_LOCAL_MACHINE, path, "database", "none"));
            // reading under a key that is not there leaves it out
            Assert.Equal("none", WindowsRegister.GetRegistryValue(enHKeys.HKEY_LOCAL_MACHINE, path + "\\missing", "database", "none"));
            // Null here shows that the read above did not create the missing key.
            Assert.Null(Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"Software\Example Vendor\" + WindowsRegister.ApplicationName + @"\" + path + "\\missing"));
        }

        [Fact]
        public void SqlServerDialogShowsTheSettingsItStored()
        {
            string name = "test" + Guid.NewGuid().ToString("N");
            string key = @"database\" + name;
            WindowsRegister.SetRegistryValue(enHKeys.HKEY_LOCAL_MACHINE, key, "userName", "sa");
            // The password is stored encrypted, and "encrypted" = "1" marks it so; the form must
            // decrypt it to show "geheim".
            WindowsRegister.SetRegistryValue(enHKeys.HKEY_LOCAL_MACHINE, key, "password", new LANRIVEXEncryption().Encrypt("geheim"));
            WindowsRegister.SetRegistryValue(enHKeys.HKEY_LOCAL_MACHINE, key, "encrypted", "1");
            // "0" is what makes the check box expected unchecked below.
            WindowsRegister.SetRegistryValue(enHKeys.HKEY_LOCAL_MACHINE, key, "useNTVerification", "0");
            using (var form = new frmSQLServer(name, ""))
            {
                Assert.Equal("sa", form.Controls.Find("tbUsername", true)[0].Text);
                Assert.Equal("geheim", form.Controls.Find("tbPassword", true)[0].Text);
                Assert.False(((CheckBox)form.Controls.Find("cbUseNTVerification", true)[0]).Checked);
            }
        }
    }
}
