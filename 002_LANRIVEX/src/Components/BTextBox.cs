using System.Drawing;

namespace LANRIVEX.Components
{
	/// <summary>
	/// Text box in the application's style.
	/// </summary>
	public class BTextBox : Janus.Windows.GridEX.EditControls.EditBox
	{
		public BTextBox()
		{
			switch (GeneralSettings.Style)
			{
				case eStyles.Standard:
					this.VisualStyle = Janus.Windows.GridEX.VisualStyle.Office2003;
					break;

				case eStyles.Office2007Blue:
					this.VisualStyle = Janus.Windows.GridEX.VisualStyle.Office2007;
					this.Office2007ColorScheme = Janus.Windows.GridEX.Office2007ColorScheme.Blue;
					break;

				case eStyles.Office2007Silver:
					this.VisualStyle = Janus.Windows.GridEX.VisualStyle.Office2007;
					this.Office2007ColorScheme = Janus.Windows.GridEX.Office2007ColorScheme.Silver;
					break;

				case eStyles.Woman:
					this.VisualStyle = Janus.Windows.GridEX.VisualStyle.Office2007;
					this.Office2007ColorScheme = Janus.Windows.GridEX.Office2007ColorScheme.Custom;
					this.Office2007CustomColor = Color.SteelBlue;
					break;
			}
		}
	}
}
