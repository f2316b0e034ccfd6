/*
 * Offers autocomplete suggestions from the names in TableName whose fieldTypeID equals
 * FieldTypeID, and reloads them each time the box gets focus and after the add or edit dialog
 * closes. The context menu opens frmField empty (id 0) or for the row whose name matches the
 * trimmed text. GetNames builds its query from all five properties, so they must be set before the
 * box is entered or the menu is used.
 */
using System;
using System.Data;
using System.Windows.Forms;
using LANRIVEX.Database;

namespace LANRIVEX.Components
{
	/// <summary>
	/// Text box that offers the names of one FieldTypeID in TableName as it is typed; its menu adds
	/// a name or renames the one typed (frmField).
	/// </summary>
	public class LANRIVEXTextBoxWithSelection : TextBox
	{
		public DBConnection DataBaseConnection { get; set; }
		public string TableName { get; set; }
		public string IDFieldName { get; set; }
		public string NameFieldName { get; set; }
		public long FieldTypeID { get; set; }

		public LANRIVEXTextBoxWithSelection()
		{
			AutoCompleteMode = AutoCompleteMode.SuggestAppend;
			AutoCompleteSource = AutoCompleteSource.CustomSource;
			ContextMenu = new ContextMenu(new MenuItem[] {
				new MenuItem("Toevoegen...", delegate { ShowField(0); }),
				new MenuItem("Wijzigen...", delegate { ShowField(FindID()); }) });
		}

		private DataTable GetNames()
		{
			return DataBaseConnection.GetRecordSet("SELECT " + IDFieldName + ", " + NameFieldName + " FROM " + TableName + " WHERE fieldTypeID=" + FieldTypeID);
		}

		private long FindID()
		{
			DataTable dt = GetNames();
			if (dt != null)
				foreach (DataRow row in dt.Rows)
					if (row[NameFieldName].ToString() == Text.Trim()) return Convert.ToInt64(row[IDFieldName]);
			// Returns 0 when no name equals the trimmed text or the query gave null, so the edit
			// item then opens the dialog as if adding a new name.
			return 0;
		}

		private void ShowField(long id)
		{
			frmField f = id == 0 ? new frmField(this) : new frmField(this, id);
			f.ShowDialog();
			LoadNames();
		}

		private void LoadNames()
		{
			AutoCompleteCustomSource.Clear();
			DataTable dt = GetNames();
			if (dt != null)
				foreach (DataRow row in dt.Rows)
					AutoCompleteCustomSource.Add(row[NameFieldName].ToString());
		}

		protected override void OnEnter(EventArgs e)
		{
			base.OnEnter(e);
			// Skips loading until a connection is assigned, because GetNames calls it directly.
			if (DataBaseConnection != null) LoadNames();
		}
	}
}
