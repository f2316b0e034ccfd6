namespace LANRIVEX.Database
{
    partial class frmSQLServer : LANRIVEX.Components.frmLanrivexBaseForm
    {

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox tbUsername;
        private System.Windows.Forms.TextBox tbPassword;
        private LANRIVEX.Components.BButton btnCancel;
        private LANRIVEX.Components.BButton btnOK;
        private System.Windows.Forms.Label laWarning;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.OpenFileDialog openFileDialog1;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.ComboBox cmbServer;
        private System.Windows.Forms.ComboBox cmbDatabase;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.CheckBox cbUseNTVerification;


        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region InitializeComponent stuff
        private void InitializeComponent()
        {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(frmSQLServer));
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.tbUsername = new System.Windows.Forms.TextBox();
            this.tbPassword = new System.Windows.Forms.TextBox();
            this.btnCancel = new LANRIVEX.Components.BButton();
            this.btnOK = new LANRIVEX.Components.BButton();
            this.laWarning = new System.Windows.Forms.Label();
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.label3 = new System.Windows.Forms.Label();
            this.cbUseNTVerification = new System.Windows.Forms.CheckBox();
            this.cmbServer = new System.Windows.Forms.ComboBox();
            this.cmbDatabase = new System.Windows.Forms.ComboBox();
            this.label4 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(16, 80);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(96, 16);
            this.label1.TabIndex = 0;
            this.label1.Text = "Gebruikersnaam:";
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(16, 104);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(88, 16);
            this.label2.TabIndex = 1;
            this.label2.Text = "Wachtwoord:";
            // 
            // tbUsername
            // 
            this.tbUsername.Enabled = false;
            this.tbUsername.Location = new System.Drawing.Point(192, 80);
            this.tbUsername.Name = "tbUsername";
            this.tbUsername.Size = new System.Drawing.Size(256, 20);
            this.tbUsername.TabIndex = 2;
            this.tbUsername.Text = "";
            this.tbUsername.TextChanged += new System.EventHandler(this.tbUsername_TextChanged);
            // 
            // tbPassword
            // 
            this.tbPassword.Enabled = false;
            this.tbPassword.Location = new System.Drawing.Point(192, 104);
            this.tbPassword.MaxLength = 20;
            this.tbPassword.Name = "tbPassword";
            this.tbPassword.PasswordChar = '*';
            this.tbPassword.Size = new System.Drawing.Size(256, 20);
            this.tbPassword.TabIndex = 3;
            this.tbPassword.Text = "";
            this.tbPassword.TextChanged += new System.EventHandler(this.tbPassword_TextChanged);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(352, 168);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(96, 24);
            this.btnCancel.TabIndex = 5;
            this.btnCancel.Text = "Annuleren";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);

            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(248, 168);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(96, 24);
            this.btnOK.TabIndex = 4;
            this.btnOK.Text = "OK";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);

            // 
            // laWarning
            // 
            this.laWarning.BackColor = System.Drawing.Color.Transparent;
            this.laWarning.ForeColor = System.Drawing.Color.Red;
            this.laWarning.Location = new System.Drawing.Point(16, 0);
            this.laWarning.Name = "laWarning";
            this.laWarning.Size = new System.Drawing.Size(504, 32);
            this.laWarning.TabIndex = 6;
            this.laWarning.Text = "Let op: Caps Lock staat aan! Wachtwoorden zijn hoofdletter gevoelig.";
            this.laWarning.Visible = false;
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(16, 32);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(104, 16);
            this.label3.TabIndex = 7;
            this.label3.Text = "SQL-Server:";
            // 
            // cbUseNTVerification
            // 
            this.cbUseNTVerification.Checked = true;
            this.cbUseNTVerification.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbUseNTVerification.Location = new System.Drawing.Point(16, 56);
            this.cbUseNTVerification.Name = "cbUseNTVerification";
            this.cbUseNTVerification.Size = new System.Drawing.Size(280, 16);
            this.cbUseNTVerification.TabIndex = 11;
            this.cbUseNTVerification.Text = "Gebruik windows NT-verificatie";
            this.cbUseNTVerification.CheckedChanged += new System.EventHandler(this.chUseNTVerification_CheckedChanged);
            // 
            // cmbServer
            // 
            this.cmbServer.Location = new System.Drawing.Point(192, 32);
            this.cmbServer.Name = "cmbServer";
            this.cmbServer.Size = new System.Drawing.Size(256, 21);
            this.cmbServer.TabIndex = 14;
            this.cmbServer.DropDown += new System.EventHandler(this.cmbServer_DropDown);
            this.cmbServer.TextChanged += new System.EventHandler(this.cmbServer_TextChanged);
            this.cmbServer.Click += new System.EventHandler(this.cmbServer_Click);
            this.cmbServer.SelectedIndexChanged += new System.EventHandler(this.cmbServer_SelectedIndexChanged);
            this.cmbServer.Enter += new System.EventHandler(this.cmbServer_Enter);
            // 
            // cmbDatabase
            // 
            this.cmbDatabase.Location = new System.Drawing.Point(192, 128);
            this.cmbDatabase.Name = "cmbDatabase";
            this.cmbDatabase.Size = new System.Drawing.Size(256, 21);
            this.cmbDatabase.TabIndex = 16;
            this.cmbDatabase.DropDown += new System.EventHandler(this.cmbDatabase_DropDown);
            this.cmbDatabase.Click += new System.EventHandler(this.cmbDatabase_Click);
            this.cmbDatabase.SelectedIndexChanged += new System.EventHandler(this.cmbDatabase_SelectedIndexChanged);
            this.cmbDatabase.Enter += new System.EventHandler(this.cmbDatabase_Entered);
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(17, 128);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(104, 16);
            this.label4.TabIndex = 15;
            this.label4.Text = "Database:";
            // 
            // frmSQLServer
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(466, 207);
            this.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                           this.cmbDatabase,
                                                                           this.label4,
                                                                           this.cmbServer,
                                                                           this.cbUseNTVerification,
                                                                           this.label3,
                                                                           this.laWarning,
                                                                           this.btnOK,
                                                                           this.btnCancel,
                                                                           this.tbPassword,
                                                                           this.tbUsername,
                                                                           this.label2,
                                                                           this.label1});
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmSQLServer";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Selecteer Database";
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmSQLServer_KeyDown);
            this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.frmSQLServer_KeyUp);
            this.ResumeLayout(false);

        }


        #endregion

    }
}
