/*
 * Holds the process-wide visual style that the LANRIVEX controls read when they are constructed,
 * and derives two accent colours from it. ColorDark and ColorLight return fixed RGB values for the
 * Office 2007 schemes and pink shades for Woman. For Standard or any other value both return
 * SystemColors.ControlDark, so under Standard they are the same colour.
 */
using System.Windows.Forms;
using System.Drawing;

namespace LANRIVEX
{
	/// <summary>
	/// Summary description for GeneralSettings.
	/// </summary>
	public class GeneralSettings
	{
		/// <summary>
		/// Static, so one setting applies to every control created after it is set.
		/// </summary>
		private static eStyles style = eStyles.Standard;
		
		public static eStyles Style
		{
			get { return style; }
			set { style = value; }
		}

		public static Color ColorDark
		{
			get
			{
				switch (Style)
				{
					case eStyles.Office2007Blue:
						return Color.FromArgb(195,213,235);

					case eStyles.Office2007Silver:
						return Color.FromArgb(198, 200, 211);

					case eStyles.Woman:
						return Color.Pink;

					case eStyles.Standard:
						return System.Drawing.SystemColors.ControlDark;

					default:
						return System.Drawing.SystemColors.ControlDark;
				}
			}
		}

		public static Color ColorLight
		{
			get
			{
				switch (Style)
				{
					case eStyles.Office2007Blue:
						return Color.FromArgb(213, 228, 242);

					case eStyles.Office2007Silver:
						return Color.FromArgb(241, 241, 243);

					case eStyles.Woman:
						return Color.LightPink;

					case eStyles.Standard:
						return System.Drawing.SystemColors.ControlDark;

					default:
						return System.Drawing.SystemColors.ControlDark;
				}
			}
		}

		public static Color DarkGray
		{
			get
			{
				return Color.FromArgb(90, 90, 90);
			}
		}
	}
}
