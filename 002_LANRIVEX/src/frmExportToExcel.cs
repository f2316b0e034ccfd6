using System;
using System.Windows.Forms;

namespace LANRIVEX
{
	/// <summary>
	/// Non-modal progress window of an export: a bar from 0 to the number of rows.
	/// </summary>
	public class frmExportToExcel : Form
	{
		private ProgressBar pbProgress;

		public frmExportToExcel(int maximum)
		{
			this.pbProgress = new ProgressBar();
			this.pbProgress.Dock = DockStyle.Fill;
			this.pbProgress.Maximum = Math.Max(maximum, 0);
			this.ClientSize = new System.Drawing.Size(300, 24);
			this.Controls.Add(this.pbProgress);
			this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterScreen;
			this.Text = "Bezig met exporteren...";
		}

		/// <summary>
		/// Rows done; kept within 0 and the maximum, and shown at once (the export runs on the UI thread).
		/// </summary>
		public int Value
		{
			get { return pbProgress.Value; }
			set
			{
				pbProgress.Value = Math.Max(0, Math.Min(value, pbProgress.Maximum));
				pbProgress.Update();
			}
		}
	}
}
