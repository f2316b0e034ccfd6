namespace LANRIVEX.Components
{
	/// <summary>
	/// Text box in the application's style.
	/// </summary>
	public class BTextBox : Janus.Windows.GridEX.EditControls.EditBox
	{
	}
}
