/*
 * A radio button that restyles itself from the application-wide GeneralSettings.Style each time
 * its visibility changes. The constructor runs InitializeComponent, which hooks that handler. The
 * Standard style uses the plain visual style. The Office 2007 styles pick a colour scheme and
 * clear the background to transparent.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Janus.Windows.UI;

namespace LANRIVEX.Components
{
	public class BRadioButton : Janus.Windows.EditControls.UIRadioButton
	{
		private System.ComponentModel.IContainer components = null;
		public BRadioButton()
        {
			InitializeComponent();
		}
		/// <summary>
		/// Reads always return true, and assignments are ignored, so a caller cannot switch this
		/// off.
		/// </summary>
		public Boolean UseVisualStyleBackColor
		{
			get
			{
				return true;
			}
			set
			{
			}
		}
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
            this.SuspendLayout();
            this.VisibleChanged+=new EventHandler(BRadioButton_VisibleChanged);
			this.ResumeLayout(false);
		}

		private void BRadioButton_VisibleChanged(object sender, EventArgs e)
		{
			// A style value with no case here leaves the current look unchanged.
			switch (GeneralSettings.Style)
			{
				case eStyles.Standard:
					this.VisualStyle = Janus.Windows.UI.VisualStyle.Standard;
					break;
				case eStyles.Office2007Blue:
					this.VisualStyle = Janus.Windows.UI.VisualStyle.Office2007;
					this.Office2007ColorScheme = Office2007ColorScheme.Blue;
					this.BackColor = Color.Transparent;
					break;
				case eStyles.Office2007Silver:
					this.VisualStyle = Janus.Windows.UI.VisualStyle.Office2007;
					this.Office2007ColorScheme = Office2007ColorScheme.Silver;
					this.BackColor = Color.Transparent;
					break;
				case eStyles.Woman:
					this.VisualStyle = Janus.Windows.UI.VisualStyle.Office2007;
					this.Office2007ColorScheme = Office2007ColorScheme.Custom;
					this.Office2007CustomColor = Color.SeaGreen;
					this.BackColor = Color.Transparent;
					break;

			}
		}

	}
}
