/*
 * Runs the management program's static Main on its own STA thread, as a WinForms message loop
 * needs, and drives its activation dialog from the test thread. A wrong password is refused, and
 * the refusal message box is read and closed. The same dialog form must still be open afterwards.
 * Cancelling it must then end Main without a main window and without changing MainForm.Instance.
 */
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Ixmelor.DoucheSysteem.Common;
using Ixmelor.DoucheSysteem.Management;
using Xunit;

namespace Tests.Management
{
    public class ProgramTests
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so this runs before each one.
        /// </summary>
        public ProgramTests()
        {
            Ui.Init();
        }

        /// <summary>
        /// With no stored activation the program asks for one; the activation server (its stand-in
        /// refuses everyone) refuses, the dialog says so and stays open, and once it is cancelled
        /// the program ends without opening its main window.
        /// </summary>
        [Fact]
        public void StartWithoutActivation_RefusedActivation_EndsWithoutMainForm()
        {
            MainForm before = MainForm.Instance;
            // The current language is kept so the finally block can put it back, whatever the
            // program run changes.
            LH.eLanguages language = LH.CurrentLanguage;
            MethodInfo main = typeof(MainForm).Assembly.GetType("Ixmelor.DoucheSysteem.Management.Program").GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic);
            Thread program = new Thread(() => main.Invoke(null, null));
            program.SetApartmentState(ApartmentState.STA);
            program.Start();
            try
            {
                Form activate = Ui.WaitFor("frmActivate");
                Assert.NotNull(activate);
                Ui.Do(activate, () =>
                {
                    activate.Controls["tbUserName"].Text = "service";
                    activate.Controls["tbPassword"].Text = "wrong";
                    // The click is posted with BeginInvoke, so this callback returns before the
                    // activation work and its message box occupy the dialog's thread.
                    activate.BeginInvoke(new MethodInvoker(((Button)activate.Controls["btnActivate"]).PerformClick));
                });

                Assert.StartsWith("Activeren is mislukt", Ui.ReadAndCloseMessageBox(60));
                Assert.True(Ui.Until(() => Ui.Find("MessageBoxForm") == null, 10));
                Assert.Same(activate, Ui.Find("frmActivate"));

                Ui.Do(activate, () => activate.BeginInvoke(new MethodInvoker(((Button)activate.Controls["btnCancel"]).PerformClick)));
                // Join fails the test if Main has not returned within 30000 ms of the cancel.
                Assert.True(program.Join(30000));
                Assert.Same(before, MainForm.Instance);
                Assert.Null(Ui.Find("MainForm"));
            }
            finally
            {
                LH.CurrentLanguage = language;
            }
        }
    }
}
