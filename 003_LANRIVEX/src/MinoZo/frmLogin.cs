/*
 * Log-on dialog that pre-fills the user name from the HKCU value and checks the entry by
 * constructing clsUser, which signals bad input by throwing. On success it keeps the name and ID,
 * saves them for auto-logon when asked, and closes with OK. An unknown name and a wrong password
 * show the same message, and on any failure the form stays open for another try.
 */
using System;
using System.Windows.Forms;

namespace LANRIVEX.MinoZo
{
	/// <summary>
	/// Log-on dialog: user name and password, checked against tblUsers. After a valid log-on
	/// UserName and UserID are set; with auto-logon the name and password are stored for the next
	/// start (HKCU Username / UserPassword, as clsUser.Login reads them back).
	/// </summary>
	public class frmLogin : Form
	{
		private Label label1;
		private Label label2;
		private TextBox tbUserName;
		private TextBox tbPassword;
		private Button btnOK;
		private Button btnCancel;

		private bool useAutoLogon;
		/// <summary>
		/// Stays null until a log-on succeeds, so UserName is null after Cancel.
		/// </summary>
		private string userName = null;
		private long userID;

		public frmLogin(bool useAutoLogon)
		{
			InitializeComponent();
			this.useAutoLogon = useAutoLogon;
			tbUserName.Text = WindowsRegister.GetRegistryValue(enHKeys.HKEY_CURRENT_USER, "", "Username", "");
		}

		public string UserName
		{
			get { return userName; }
		}

		public long UserID
		{
			get { return userID; }
		}

		private void InitializeComponent()
		{
			this.label1 = new Label();
			this.label2 = new Label();
			this.tbUserName = new TextBox();
			this.tbPassword = new TextBox();
			this.btnOK = new Button();
			this.btnCancel = new Button();
			this.SuspendLayout();
			this.label1.Location = new System.Drawing.Point(16, 16);
			this.label1.Size = new System.Drawing.Size(100, 20);
			this.label1.Text = "Gebruikersnaam:";
			this.label2.Location = new System.Drawing.Point(16, 44);
			this.label2.Size = new System.Drawing.Size(100, 20);
			this.label2.Text = "Wachtwoord:";
			this.tbUserName.Location = new System.Drawing.Point(128, 16);
			this.tbUserName.Name = "tbUserName";
			this.tbUserName.Size = new System.Drawing.Size(200, 20);
			this.tbUserName.TabIndex = 0;
			this.tbPassword.Location = new System.Drawing.Point(128, 44);
			this.tbPassword.Name = "tbPassword";
			this.tbPassword.PasswordChar = '*';
			this.tbPassword.Size = new System.Drawing.Size(200, 20);
			this.tbPassword.TabIndex = 1;
			this.btnOK.Location = new System.Drawing.Point(128, 80);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(96, 24);
			this.btnOK.TabIndex = 2;
			this.btnOK.Text = "OK";
			this.btnOK.Click += new EventHandler(this.btnOK_Click);
			this.btnCancel.DialogResult = DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(232, 80);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(96, 24);
			this.btnCancel.TabIndex = 3;
			this.btnCancel.Text = "Annuleren";
			this.AcceptButton = this.btnOK;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(344, 120);
			this.Controls.AddRange(new Control[] { label1, label2, tbUserName, tbPassword, btnOK, btnCancel });
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmLogin";
			this.StartPosition = FormStartPosition.CenterScreen;
			this.Text = "Inloggen";
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private void btnOK_Click(object sender, EventArgs e)
		{
			try
			{
				// The name is trimmed; the password is passed exactly as typed.
				clsUser user = new clsUser(tbUserName.Text.Trim(), tbPassword.Text);
				userName = user.UserName;
				userID = user.UserID;
				if (useAutoLogon)
				{
					WindowsRegister.SetRegistryValue(enHKeys.HKEY_CURRENT_USER, "", "Username", userName);
					// The lowercased machine name is appended before encrypting, so reading the
					// value back needs the same machine name.
					WindowsRegister.SetRegistryValue(enHKeys.HKEY_CURRENT_USER, "", "UserPassword", new LANRIVEXEncryption().Encrypt(tbPassword.Text + Environment.MachineName.ToLower()));
				}
				DialogResult = DialogResult.OK;
				Close();
			}
			catch (clsUser.UserNotFoundException)
			{
				MsgBox.Show("Onbekende gebruikersnaam of onjuist wachtwoord.");
			}
			catch (clsUser.IncorrectPasswordException)
			{
				MsgBox.Show("Onbekende gebruikersnaam of onjuist wachtwoord.");
			}
			catch (Exception ex)
			{
				MsgBox.Show(ex.Message);
			}
		}
	}
}
