using System.Windows.Forms;

namespace LANRIVEX
{
	/// <summary>
	/// Modal message box with the application's name as caption; returns the button pressed.
	/// </summary>
	public class MsgBox
	{
		public static DialogResult Show(string text)
		{
			return Show(text, MessageBoxIcon.Information);
		}

		public static DialogResult Show(string text, MessageBoxIcon icon)
		{
			return Show(text, icon, MessageBoxButtons.OK);
		}

		public static DialogResult Show(string text, MessageBoxIcon icon, MessageBoxButtons buttons)
		{
			return MessageBox.Show(text, Application.ProductName, buttons, icon);
		}
	}
}
