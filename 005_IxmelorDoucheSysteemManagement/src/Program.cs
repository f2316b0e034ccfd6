/*
 * Starts the Windows Forms management application by loading the stored user credentials, offering
 * an activation dialog when they are not valid, and opening the main window only for valid
 * credentials. After the dialog succeeds, the credentials are read again through the same call, so
 * activation reaches this code through storage, not through the dialog. Exceptions escaping
 * start-up are shown in a message box.
 */
using System;
using System.Windows.Forms;
using Ixmelor.DoucheSysteem.Common;
using Ixmelor.DoucheSysteem.Management.Gui.Activation;
using LANRIVEX;

namespace Ixmelor.DoucheSysteem.Management
{
    static class Program
    {
        /// <summary>
        /// De hoofdingang voor de toepassing.
        /// </summary>
        [STAThread]
        static void Main()
        {
            // Both settings must be applied before the first form is created, which the activation
            // dialog can be.
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            LH.CurrentLanguage = LH.eLanguages.English;
            try
            {
                UserCredentials uc = null;
                try
                {
                    uc = UserCredentials.GetUserCredentialsFromRegister();
                    if (!uc.IsValid)
                    {
                        frmActivate frm = new frmActivate();
                        // Only an OK result rereads the credentials; otherwise the invalid ones
                        // stay and no main window opens.
                        if (frm.ShowDialog() == DialogResult.OK)
                        {
                            uc = UserCredentials.GetUserCredentialsFromRegister();
                        }
                    }
                }
                catch (Exception) { }

                AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);
                // When the credentials are still invalid, Main returns and the application ends
                // without a window.
                if (uc.IsValid)
                {
                    Application.Run(new MainForm(uc));
                }
            }
            catch (Exception ex)
            {
                MsgBox.Show("Er is een fout opgetreden: " + ex.Message);
            }
        }

        static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
        }
    }
}
