/*
 * Modal dialog that replaces one user's stored password. The caller supplies the user ID, and the
 * typed text is trimmed, SHA1-hashed and written to tblUsers.userPW. The dialog closes with OK
 * only when that update succeeds, and a red label follows the Caps Lock state while it is open.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using LANRIVEX.View;
using LANRIVEX.Database;
using LANRIVEX.Components;

namespace LANRIVEX.MinoZo
{
	/// <summary>
	/// Summary description for frmResetPassword.
	/// </summary>
	public class frmResetPassword : LANRIVEX.Components.frmLanrivexBaseForm
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox tbPassword;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnOK;

		private long userID;
        private System.Windows.Forms.Label laWarning;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public frmResetPassword(long userID)
		{
			InitializeComponent();
			this.userID = userID;
            // Sets the warning when the dialog opens, because no key event has fired yet.
            laWarning.Visible = Control.IsKeyLocked(Keys.CapsLock);
		}

		#region Component Designer generated code

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}


		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmResetPassword));
            this.label1 = new System.Windows.Forms.Label();
            this.tbPassword = new System.Windows.Forms.TextBox();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.laWarning = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(16, 16);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(100, 23);
            this.label1.TabIndex = 0;
            this.label1.Text = "Wachtwoord:";
            // 
            // tbPassword
            // 
            this.tbPassword.Location = new System.Drawing.Point(128, 16);
            this.tbPassword.Name = "tbPassword";
            this.tbPassword.PasswordChar = '*';
            this.tbPassword.Size = new System.Drawing.Size(224, 20);
            this.tbPassword.TabIndex = 0;
            this.tbPassword.Tag = "password";
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(256, 72);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(96, 24);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "Annuleren";
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(152, 72);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(96, 24);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "OK";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // laWarning
            // 
            this.laWarning.BackColor = System.Drawing.Color.Transparent;
            this.laWarning.ForeColor = System.Drawing.Color.Red;
            this.laWarning.Location = new System.Drawing.Point(16, 40);
            this.laWarning.Name = "laWarning";
            this.laWarning.Size = new System.Drawing.Size(352, 16);
            this.laWarning.TabIndex = 55;
            this.laWarning.Text = "Let op: Caps Lock staat aan! Wachtwoorden zijn hoofdletter gevoelig.";
            this.laWarning.Visible = false;
            // 
            // frmResetPassword
            // 
            this.AcceptButtonForSave = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.ClientSize = new System.Drawing.Size(370, 111);
            this.Controls.Add(this.laWarning);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.tbPassword);
            this.Controls.Add(this.label1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "frmResetPassword";
            this.Text = "Wachtwoord opnieuw instellen";
            this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.frmResetPassword_KeyDown);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmResetPassword_KeyDown);
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion

		private bool Save()
		{
			// Leading and trailing spaces are dropped before hashing, so " abc " and "abc" store
			// the same hash, and an empty box is not refused. Doubling single quotes keeps the SQL
			// string literal well formed.
			return clsModule.DatabaseConnection.ExecuteQuery("UPDATE tblUsers SET userPW='" + 
				System.Web.Security.FormsAuthentication.HashPasswordForStoringInConfigFile(tbPassword.Text.Trim(), "sha1").Replace("'", "''") + 
				"' WHERE userID=" + userID);
		}

		private void btnOK_Click(object sender, System.EventArgs e)
		{
			// When the update reports false, the dialog stays open so the user can retry or
			// cancel.
			if(Save())
			{
				DialogResult = DialogResult.OK;
				Close();
			}
		}

		private void frmResetPassword_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
            // This handler is wired to both KeyDown and KeyUp, so the label is refreshed on every
            // key event.
            laWarning.Visible = Control.IsKeyLocked(Keys.CapsLock);
		}

	}
}
