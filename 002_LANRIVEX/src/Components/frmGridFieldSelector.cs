/*
 * Lets the user choose which columns of a Janus grid are visible. The constructor lists each
 * column that has a caption and is not NeverPrint, checked when it is visible, and records in
 * dcColumns which column each list index belongs to. Each check change shows or hides the grid
 * column at once. OK stores the visibility of every root column under a current-user registry key
 * built from viewName, then closes.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace LANRIVEX.Components
{
	/// <summary>
	/// Summary description for frmGridFieldSelector.
	/// </summary>
	public class frmGridFieldSelector : LANRIVEX.Components.frmLanrivexBaseForm
	{

		/// <summary>
		/// Maps a CheckedListBox item index to a grid column index; the two differ because columns
		/// left out of the list leave gaps.
		/// </summary>
		System.Collections.Generic.Dictionary<int, int> dcColumns = new System.Collections.Generic.Dictionary<int, int>();

		private Janus.Windows.GridEX.GridEX grid;
		private System.Windows.Forms.CheckedListBox clbFields;
		private LANRIVEX.Components.BButton btnOK;

		private System.ComponentModel.Container components = null;

		string viewName = "";
		public frmGridFieldSelector(Janus.Windows.GridEX.GridEX grid, string viewName)
		{
			this.grid = grid;
			this.viewName = viewName;
			InitializeComponent();

			for (int i = 0; i < grid.RootTable.Columns.Count; i++)
			{
				if (grid.RootTable.Columns[i].Caption != "" && grid.RootTable.Columns[i].PrintMode != Janus.Windows.GridEX.ColumnPrintMode.NeverPrint)
				{
					int ind = clbFields.Items.Add(grid.RootTable.Columns[i].Caption, grid.RootTable.Columns[i].Visible);
					dcColumns.Add(ind, i);
				}
			}

		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if ( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}


		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmGridFieldSelector));
			this.clbFields = new System.Windows.Forms.CheckedListBox();
			this.btnOK = new LANRIVEX.Components.BButton();
			this.SuspendLayout();
			// 
			// clbFields
			// 
			this.clbFields.CheckOnClick = true;
			this.clbFields.Location = new System.Drawing.Point(16, 17);
			this.clbFields.Name = "clbFields";
			this.clbFields.Size = new System.Drawing.Size(208, 228);
			this.clbFields.TabIndex = 0;
			this.clbFields.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.clbFields_ItemCheck);
			// 
			// btnOK
			// 
			this.btnOK.Location = new System.Drawing.Point(128, 258);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(96, 26);
			this.btnOK.TabIndex = 1;
			this.btnOK.Text = "OK";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// frmGridFieldSelector
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6, 13);
			this.ClientSize = new System.Drawing.Size(240, 296);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.clbFields);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "frmGridFieldSelector";
			this.Text = "Selecteer velden";
			this.ResumeLayout(false);
		}
		#endregion

		private void btnOK_Click(object sender, System.EventArgs e)
		{
			for (int i = 0; i < grid.RootTable.Columns.Count; i++)
			{
				// Writes every column, listed or not, under a value named by its column index,
				// holding "1" for visible or "0".
				WindowsRegister.SetRegistryValue(enHKeys.HKEY_CURRENT_USER, (this.viewName) + "\\" + "GrMainColVisible", i.ToString(), grid.RootTable.Columns[i].Visible ? "1" : "0");
			}

			this.Close();
		}

		private void clbFields_ItemCheck(object sender, System.Windows.Forms.ItemCheckEventArgs e)
		{
			// Also raised while the constructor adds the items, before their column is known.
			int column;
			if (dcColumns.TryGetValue(e.Index, out column))
				grid.RootTable.Columns[column].Visible = e.NewValue == System.Windows.Forms.CheckState.Checked;
		}
	}
}
