using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Janus.Windows.GridEX;
using LANRIVEX.Database;

namespace LANRIVEX.Components
{
	/// <summary>
	/// Read-only grid over the result of a query: hides the columns given width 0 and the ones the
	/// user switched off (HKCU &lt;gridName&gt;\GrMainColVisible), reports a double-click with the
	/// row's ID and tells when the number of rows changes.
	/// </summary>
	public class LANRIVEXGrid : GridEX
	{
		public delegate void LANRIVEXDoubleClickedHandler(long ID);
		public event LANRIVEXDoubleClickedHandler LANRIVEXDoubleClicked;
		public event EventHandler RowCountChanged;

		private string sql;
		private string gridName;
		private DBConnection con;
		private int[] columnWidths;
		private int rowImageIndex = -1;
		private int lastRowCount;

		public bool AutomaticLinkExecution { get; set; }
		public bool RefreshAfterDoubleClick { get; set; }
		public bool UseEmailLink { get; set; }
		public bool UseFieldSelector { get; set; }

		public GridEX GridEX { get { return this; } }

		public void SetDataSource(string sql, string gridName, DBConnection con, int[] columnWidths, bool showGroupByBox)
		{
			SetDataSource(sql, gridName, con, columnWidths, showGroupByBox, -1);
		}

		/// <summary>
		/// Runs sql on con and shows the result; rowImageIndex picks the ExternalImageList image
		/// shown before every row (-1: none).
		/// </summary>
		public void SetDataSource(string sql, string gridName, DBConnection con, int[] columnWidths, bool showGroupByBox, int rowImageIndex)
		{
			this.sql = sql;
			this.gridName = gridName;
			this.con = con;
			this.columnWidths = columnWidths;
			this.rowImageIndex = rowImageIndex;
			this.GroupByBoxVisible = showGroupByBox;
			this.RowHeadersVisible = rowImageIndex >= 0;
			RefreshQuery(false);
		}

		public void RefreshQuery()
		{
			RefreshQuery(true);
		}

		/// <summary>
		/// Runs the query again; keepPosition returns to the row that was current.
		/// </summary>
		public void RefreshQuery(bool keepPosition)
		{
			if (con == null) return; // no query given yet
			int row = CurrentCell == null ? -1 : CurrentCell.RowIndex;
			DataSource = con.GetRecordSet(sql);
			if (keepPosition && row >= 0 && row < Rows.Count)
			{
				foreach (DataGridViewCell cell in Rows[row].Cells)
					if (cell.Visible) { CurrentCell = cell; break; }
			}
			CheckRowCount();
		}

		protected override void OnDataBindingComplete(DataGridViewBindingCompleteEventArgs e)
		{
			base.OnDataBindingComplete(e);
			if (e.ListChangedType != System.ComponentModel.ListChangedType.Reset) return;
			for (int i = 0; i < Columns.Count; i++)
			{
				if (columnWidths != null && i < columnWidths.Length)
				{
					if (columnWidths[i] == 0) Columns[i].Visible = false;
					else Columns[i].Width = columnWidths[i];
				}
				if (!string.IsNullOrEmpty(gridName))
				{
					string visible = WindowsRegister.GetRegistryValue(enHKeys.HKEY_CURRENT_USER, gridName + "\\GrMainColVisible", i.ToString(), "");
					if (visible != "") Columns[i].Visible = visible == "1";
				}
			}
			CheckRowCount();
		}

		private void CheckRowCount()
		{
			if (RowCount == lastRowCount) return;
			lastRowCount = RowCount;
			if (RowCountChanged != null) RowCountChanged(this, EventArgs.Empty);
		}

		protected override void OnCellDoubleClick(DataGridViewCellEventArgs e)
		{
			base.OnCellDoubleClick(e);
			if (e.RowIndex < 0 || !Columns.Contains("ID")) return;
			if (LANRIVEXDoubleClicked != null) LANRIVEXDoubleClicked(Convert.ToInt64(Rows[e.RowIndex].Cells["ID"].Value));
			if (RefreshAfterDoubleClick) RefreshQuery(true);
		}

		/// <summary>
		/// A right-click on the column headers lets the user choose the columns shown.
		/// </summary>
		protected override void OnColumnHeaderMouseClick(DataGridViewCellMouseEventArgs e)
		{
			base.OnColumnHeaderMouseClick(e);
			if (e.Button == MouseButtons.Right && UseFieldSelector)
				new frmGridFieldSelector(this, gridName).ShowDialog();
		}

		protected override void OnRowPostPaint(DataGridViewRowPostPaintEventArgs e)
		{
			base.OnRowPostPaint(e);
			if (rowImageIndex >= 0 && ExternalImageList != null && rowImageIndex < ExternalImageList.Images.Count)
				e.Graphics.DrawImage(ExternalImageList.Images[rowImageIndex], e.RowBounds.Left + 2, e.RowBounds.Top + (e.RowBounds.Height - 16) / 2, 16, 16);
		}
	}
}
