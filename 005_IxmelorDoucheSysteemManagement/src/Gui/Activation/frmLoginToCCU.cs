/*
 * Takes the credentials from MainForm.Instance, so the main form must exist; the trimmed address
 * goes to GetLoginToCCUUrl and the resulting address is opened by the shell.
 */
using System;
using System.Windows.Forms;

namespace Ixmelor.DoucheSysteem.Management.Gui.Activation
{
    /// <summary>
    /// Opens the controller's web interface, logged in with this program's credentials, in the
    /// system's browser, at the web address of the controller that the user gives.
    /// </summary>
    public class frmLoginToCCU : Form
    {
        public frmLoginToCCU()
        {
            InitializeComponent();
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            System.Diagnostics.Process.Start(MainForm.Instance.UserCredentials.GetLoginToCCUUrl(tbUrl.Text.Trim()));
            // Set only after Process.Start returns, so an exception from it leaves the dialog
            // open.
            DialogResult = DialogResult.OK;
        }

        private void InitializeComponent()
        {
            this.laUrl = new System.Windows.Forms.Label();
            this.tbUrl = new System.Windows.Forms.TextBox();
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // laUrl
            // 
            this.laUrl.AutoSize = true;
            this.laUrl.Location = new System.Drawing.Point(12, 15);
            this.laUrl.Name = "laUrl";
            this.laUrl.Text = "Webadres CCU";
            // 
            // tbUrl
            // 
            this.tbUrl.Location = new System.Drawing.Point(110, 12);
            this.tbUrl.Name = "tbUrl";
            this.tbUrl.Size = new System.Drawing.Size(180, 20);
            this.tbUrl.TabIndex = 0;
            // 
            // btnOk
            // 
            this.btnOk.Location = new System.Drawing.Point(134, 44);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 23);
            this.btnOk.TabIndex = 1;
            this.btnOk.Text = "OK";
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(215, 44);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "Annuleren";
            // 
            // frmLoginToCCU
            // 
            this.AcceptButton = this.btnOk;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(304, 79);
            this.Controls.Add(this.laUrl);
            this.Controls.Add(this.tbUrl);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmLoginToCCU";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Inloggen CCU";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private Label laUrl;
        private TextBox tbUrl;
        private Button btnOk;
        private Button btnCancel;
    }
}
