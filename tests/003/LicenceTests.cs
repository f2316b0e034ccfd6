using System;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using LANRIVEX.LANRIVEXLicense;
using Xunit;

namespace Tests.Licensing
{
    public class LicenceTests
    {
        // application 123; a check group never starts with 0 (it is the start of a non-zero
        // number), so this key is refused whatever its body
        const string Key = "1230100000311209900000000";

        [Fact]
        public void KeyWithAWrongCheckGroupIsRefused()
        {
            var validator = new LANRIVEXLicenseValidator(Key, 123, 0, 0, 0, false, null);
            Assert.Throws<InvalidKeyException>(() => validator.CheckLicense());
        }

        [Fact]
        public void ActivationCodeNotMadeForThisMachineIsRefused()
        {
            Assert.False(EncryptionLib.CheckActivationCode(Key, "1234512345123451234512345"));
            Assert.Throws<InvalidActivationCodeLength>(() => EncryptionLib.CheckActivationCode(Key, "12345"));
        }

        [Fact]
        public void InternetActivationIsRefusedByTheActivationServer()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory, cwd = Environment.CurrentDirectory;
            var server = new ActivationServer.ActivationServer(Path.Combine(dir, "activation_server.ini"));
            // frmEnterLicense reads unicom_act.ini from the working folder
            Environment.CurrentDirectory = dir;
            try
            {
                using (var form = new frmEnterLicense(123, 0, 0, 0, true, Key))
                using (var dialogs = new Dialogs())
                {
                    form.Show();
                    // "Voltooien" with "Via het internet" checked
                    MethodInfo complete = typeof(frmEnterLicense).GetMethod("btnCompleteActivation_Click", BindingFlags.NonPublic | BindingFlags.Instance);
                    FieldInfo status = typeof(frmEnterLicense).GetField("actLog", BindingFlags.NonPublic | BindingFlags.Instance);
                    complete.Invoke(form, new object[] { null, EventArgs.Empty });
                    for (DateTime until = DateTime.Now.AddSeconds(30); dialogs.Messages.Count == 0 && DateTime.Now < until; Thread.Sleep(50))
                    {
                        Application.DoEvents();
                        dialogs.Handle();
                        // the server's monitor starts on its own task thread: a form that came
                        // first cannot connect, and "Voltooien" is clicked again
                        if ((string)status.GetValue(form) == "Kan niet verbinden met activatie-server")
                            complete.Invoke(form, new object[] { null, EventArgs.Empty });
                    }
                    Assert.Equal(new[] { "Activatie geweigerd voor productsleutel " + Key + "." }, dialogs.Messages);
                    Assert.Null(form.LANRIVEXLicense);
                }
            }
            finally
            {
                Environment.CurrentDirectory = cwd;
                server.Close();
            }
        }
    }
}
