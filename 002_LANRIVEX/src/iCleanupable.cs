namespace LANRIVEX
{
	/// <summary>
	/// A form or control that frees its resources when the owning form closes.
	/// </summary>
	public interface iCleanupable
	{
		void Cleanup();
	}
}
