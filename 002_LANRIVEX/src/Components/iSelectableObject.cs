namespace LANRIVEX.Components
{
	/// <summary>
	/// An item that can be chosen in a tbMultipleSelectionBox.
	/// </summary>
	public interface iSelectableObject
	{
		string DisplayName { get; }
	}
}
