/*
 * Activation dialog whose button has no DialogResult of its own, so only the handler decides when
 * it closes with OK; Cancel closes through its DialogResult.
 */
using System;
using System.Windows.Forms;
using Ixmelor.DoucheSysteem.Common;
using LANRIVEX;

namespace Ixmelor.DoucheSysteem.Management.Gui.Activation
{
    /// <summary>
    /// Activates this program: the user name and password are sent to the activation server of the
    /// setting ActivationServerUrl. Valid credentials are stored in the register and close the
    /// dialog with OK; otherwise a message is shown and the dialog stays open.
    /// </summary>
    public class frmActivate : Form
    {
        public frmActivate()
        {
            InitializeComponent();
        }

        private void btnActivate_Click(object sender, EventArgs e)
        {
            // The name and password are passed as typed, untrimmed, together with the configured
            // server address.
            ActivationProcess activation = new ActivationProcess(tbUserName.Text, tbPassword.Text, System.Configuration.ConfigurationManager.AppSettings["ActivationServerUrl"]);
            UserCredentials uc = activation.Activate();

            // A null result and an invalid one are treated alike, so a failed request and rejected
            // credentials give the same message.
            if (uc != null && uc.IsValid)
            {
                uc.SaveToRegister();
                DialogResult = DialogResult.OK;
            }
            else
            {
                MsgBox.Show("Activeren is mislukt. Controleer de gebruikersnaam, het wachtwoord en de internetverbinding.");
            }
        }

        private void InitializeComponent()
        {
            this.laUserName = new System.Windows.Forms.Label();
            this.tbUserName = new System.Windows.Forms.TextBox();
            this.laPassword = new System.Windows.Forms.Label();
            this.tbPassword = new System.Windows.Forms.TextBox();
            this.btnActivate = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // laUserName
            // 
            this.laUserName.AutoSize = true;
            this.laUserName.Location = new System.Drawing.Point(12, 15);
            this.laUserName.Name = "laUserName";
            this.laUserName.Text = "Gebruikersnaam";
            // 
            // tbUserName
            // 
            this.tbUserName.Location = new System.Drawing.Point(110, 12);
            this.tbUserName.Name = "tbUserName";
            this.tbUserName.Size = new System.Drawing.Size(180, 20);
            this.tbUserName.TabIndex = 0;
            // 
            // laPassword
            // 
            this.laPassword.AutoSize = true;
            this.laPassword.Location = new System.Drawing.Point(12, 41);
            this.laPassword.Name = "laPassword";
            this.laPassword.Text = "Wachtwoord";
            // 
            // tbPassword
            // 
            this.tbPassword.Location = new System.Drawing.Point(110, 38);
            this.tbPassword.Name = "tbPassword";
            this.tbPassword.Size = new System.Drawing.Size(180, 20);
            this.tbPassword.TabIndex = 1;
            this.tbPassword.UseSystemPasswordChar = true;
            // 
            // btnActivate
            // 
            this.btnActivate.Location = new System.Drawing.Point(134, 70);
            this.btnActivate.Name = "btnActivate";
            this.btnActivate.Size = new System.Drawing.Size(75, 23);
            this.btnActivate.TabIndex = 2;
            this.btnActivate.Text = "Activeren";
            this.btnActivate.Click += new System.EventHandler(this.btnActivate_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(215, 70);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "Annuleren";
            // 
            // frmActivate
            // 
            this.AcceptButton = this.btnActivate;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(304, 105);
            this.Controls.Add(this.laUserName);
            this.Controls.Add(this.tbUserName);
            this.Controls.Add(this.laPassword);
            this.Controls.Add(this.tbPassword);
            this.Controls.Add(this.btnActivate);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmActivate";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Activeren";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private Label laUserName;
        private TextBox tbUserName;
        private Label laPassword;
        private TextBox tbPassword;
        private Button btnActivate;
        private Button btnCancel;
    }
}
