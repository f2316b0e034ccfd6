/*
 * Builds a small fixed dialog in code that asks for a user name and password. userName is filled
 * only by the OK click, so after Cancel or closing the window it stays null. Password follows that
 * value and then returns null too, so callers test one property.
 */
using System.Drawing;
using System.Windows.Forms;

namespace LANRIVEX.Database
{
	/// <summary>
	/// Asks the user name and password of a data source; UserName is null when cancelled.
	/// </summary>
	public class frmLoginDB : Form
	{
		private TextBox tbUserName;
		private TextBox tbPassword;
		private string userName;

		public frmLoginDB()
		{
			Label laUserName = new Label { Text = "Gebruikersnaam:", Location = new Point(8, 11), AutoSize = true };
			Label laPassword = new Label { Text = "Wachtwoord:", Location = new Point(8, 37), AutoSize = true };
			this.tbUserName = new TextBox { Location = new Point(110, 8), Width = 160 };
			this.tbPassword = new TextBox { Location = new Point(110, 34), Width = 160, UseSystemPasswordChar = true };
			Button btnOK = new Button { Text = "OK", Location = new Point(114, 64), DialogResult = DialogResult.OK };
			Button btnCancel = new Button { Text = "Annuleren", Location = new Point(195, 64), DialogResult = DialogResult.Cancel };
			// Copying the name here is what marks OK as chosen; Enter reaches the same handler
			// through AcceptButton.
			btnOK.Click += delegate { userName = tbUserName.Text; };
			this.Controls.AddRange(new Control[] { laUserName, laPassword, tbUserName, tbPassword, btnOK, btnCancel });
			this.AcceptButton = btnOK;
			this.CancelButton = btnCancel;
			this.ClientSize = new Size(280, 96);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.StartPosition = FormStartPosition.CenterScreen;
			this.Text = "Aanmelden database";
		}

		public string UserName { get { return userName; } }
		/// <summary>
		/// After OK with an empty name box this gives the typed password, because the name is then
		/// an empty string rather than null.
		/// </summary>
		public string Password { get { return userName == null ? null : tbPassword.Text; } }
	}
}
