/*
 * Builds a label and box per entry of a column table, tagging each box with its tblUsers column.
 * The fields list is what the edit constructor fills from the row and what Save hands to UpdateSQL
 * or InsertSQL. userID 0 means a new user. Save requires a name that no other active user has,
 * then updates the row, or inserts it with the SHA1 hash of the password; OK closes only when Save
 * succeeds.
 */
using System;
using System.Collections;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using LANRIVEX.Database;

namespace LANRIVEX.MinoZo
{
	/// <summary>
	/// New or edit user: one row of tblUsers, each box tagged with its column, the columns vwUser
	/// lists. A new user also gets a password; an existing one changes it with frmResetPassword.
	/// </summary>
	public class frmUser : LANRIVEX.Components.frmLanrivexBaseForm
	{
		private long userID = 0;
		/// <summary>
		/// Boxes in the order of the column table, so index 0 is the user name box.
		/// </summary>
		private ArrayList fields = new ArrayList();
		private TextBox tbUserName;
		private TextBox tbPassword;
		private Button btnOK;
		private Button btnCancel;

		public frmUser()
		{
			InitializeComponent();
			this.Text = "Nieuwe gebruiker toevoegen - Gebruiker";
		}

		public frmUser(long userID)
		{
			this.userID = userID;
			InitializeComponent();
			DataTable user = clsModule.DatabaseConnection.GetRecordSet("SELECT * FROM tblUsers WHERE userID=" + userID);
			if (user == null || user.Rows.Count != 1)
				throw new System.Exception("Gebruiker niet gevonden");
			foreach (Control c in fields)
			{
				object value = user.Rows[0][c.Tag.ToString()];
				// A NULL date leaves the picker unchecked rather than showing today's date.
				if (c is DateTimePicker)
				{
					((DateTimePicker)c).Checked = value != DBNull.Value;
					if (value != DBNull.Value) ((DateTimePicker)c).Value = (DateTime)value;
				}
				else
				{
					c.Text = value.ToString();
				}
			}
			// The administrator keeps its name: DeleteUser and CheckUserRight know it by that name.
			tbUserName.Enabled = tbUserName.Text.ToLower() != "administrator";
			tbPassword.Enabled = false;
			this.Text = tbUserName.Text + " - Gebruiker";
			// Reset after filling, so the loaded values do not count as an edit.
			base.SomethingChanged = false;
		}

		private void InitializeComponent()
		{
			string[,] columns = {
				{ "Gebruikersnaam:", "userName" }, { "Code:", "userInitials" }, { "Voornaam:", "userFirstName" },
				{ "Tussenvoegsel:", "userAdd" }, { "Achternaam:", "userSurName" }, { "Telefoon:", "userPhone" },
				{ "Mobiele telefoon:", "userMobile" }, { "Fax:", "userFax" }, { "Email:", "userEmail" },
				{ "Straat:", "userStreet" }, { "Huisnummer:", "userNr" }, { "Toevoeging:", "userNrAdd" },
				{ "Postcode:", "userZip" }, { "Plaats:", "userCity" }, { "Datum in dienst:", "userEmpSince" },
				{ "Geboortedatum:", "userBirthDate" } };
			this.SuspendLayout();
			for (int i = 0; i < columns.GetLength(0); i++)
			{
				Label label = new Label();
				label.Location = new Point(16, 16 + i * 26);
				label.Size = new Size(110, 20);
				label.Text = columns[i, 0];
				Control box;
				if (columns[i, 1].StartsWith("userEmp") || columns[i, 1].StartsWith("userBirth"))
				{
					DateTimePicker dtp = new DateTimePicker();
					dtp.ShowCheckBox = true;
					dtp.Checked = false;
					dtp.Format = DateTimePickerFormat.Short;
					box = dtp;
				}
				else
				{
					box = new TextBox();
				}
				box.Location = new Point(128, 16 + i * 26);
				box.Size = new Size(240, 20);
				box.Name = "tb" + columns[i, 1];
				box.Tag = columns[i, 1];
				box.TabIndex = i;
				fields.Add(box);
				this.Controls.Add(label);
				this.Controls.Add(box);
			}
			tbUserName = (TextBox)fields[0];
			int y = 16 + columns.GetLength(0) * 26;
			Label laPassword = new Label();
			laPassword.Location = new Point(16, y);
			laPassword.Size = new Size(110, 20);
			laPassword.Text = "Wachtwoord:";
			this.tbPassword = new TextBox();
			this.tbPassword.Location = new Point(128, y);
			this.tbPassword.Name = "tbPassword";
			this.tbPassword.PasswordChar = '*';
			this.tbPassword.Size = new Size(240, 20);
			this.tbPassword.TabIndex = columns.GetLength(0);
			this.btnOK = new Button();
			this.btnOK.Location = new Point(168, y + 36);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new Size(96, 24);
			this.btnOK.Text = "OK";
			this.btnOK.Click += new EventHandler(this.btnOK_Click);
			this.btnCancel = new Button();
			this.btnCancel.DialogResult = DialogResult.Cancel;
			this.btnCancel.Location = new Point(272, y + 36);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new Size(96, 24);
			this.btnCancel.Text = "Annuleren";
			this.AcceptButtonForSave = this.btnOK;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new Size(386, y + 72);
			this.Controls.AddRange(new Control[] { laPassword, tbPassword, btnOK, btnCancel });
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.Name = "frmUser";
			this.ResumeLayout(false);
		}

		private bool Save()
		{
			if (tbUserName.Text.Trim() == "")
			{
				tbUserName.Focus();
				MsgBox.Show("Het veld gebruikersnaam is verplicht.");
				return false;
			}
			// Only active users are compared, case-insensitively on the trimmed name, skipping the
			// user's own row: renaming "Jan" to "JAN" passes, another active "jan" fails. A null
			// result stops without a message.
			DataTable users = clsModule.DatabaseConnection.GetRecordSet("SELECT userID, userName FROM tblUsers WHERE inactive IS NULL OR inactive<>1");
			if (users == null)
				return false;
			foreach (DataRow row in users.Rows)
			{
				if (row["userName"].ToString().ToLower() == tbUserName.Text.Trim().ToLower() && long.Parse(row["userID"].ToString()) != userID)
				{
					tbUserName.Focus();
					MsgBox.Show("Gebruikersnaam bestaat al.");
					return false;
				}
			}
			if (userID > 0)
			{
				return clsModule.DatabaseConnection.UpdateSQL(fields.ToArray(), "tblUsers", userID, "userID");
			}
			// Only a new user gets the userPw column, the SHA1 hash of the trimmed password; the
			// update path leaves the password alone.
			ArrayList newFields = new ArrayList(fields);
			newFields.Add(new TableField("userPw", System.Web.Security.FormsAuthentication.HashPasswordForStoringInConfigFile(tbPassword.Text.Trim(), "sha1")));
			userID = clsModule.DatabaseConnection.InsertSQL(newFields, "tblUsers");
			// 0 from InsertSQL means failure; otherwise userID now holds the new key.
			return userID != 0;
		}

		private void btnOK_Click(object sender, EventArgs e)
		{
			if (Save())
			{
				DialogResult = DialogResult.OK;
				Close();
			}
		}
	}
}
