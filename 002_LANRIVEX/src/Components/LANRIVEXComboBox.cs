using Janus.Windows.EditControls;

namespace LANRIVEX.Components
{
	/// <summary>
	/// Combo box of Cmb items; ID is the ID of the chosen item, 0 when none is chosen.
	/// </summary>
	public class LANRIVEXComboBox : UIComboBox
	{
		public long ID
		{
			get
			{
				Cmb cmb = SelectedValue as Cmb;
				return cmb == null ? 0 : cmb.ID;
			}
		}
	}

	/// <summary>
	/// Lookup combo of Cmb items; ID as in LANRIVEXComboBox.
	/// </summary>
	public class LANRIVEXMultiColumnCombo : LANRIVEXComboBox
	{
	}
}
