using System.Windows.Forms;

namespace LANRIVEX.Components
{
	/// <summary>
	/// Title bar of a view; the base form leaves its colours alone.
	/// </summary>
	public class BTitleBar : Panel
	{
	}
}
