namespace LANRIVEX
{
	/// <summary>
	/// Combo box item: a record ID with its description.
	/// </summary>
	public class Cmb
	{
		public long ID { get; set; }
		public string Description { get; set; }

		public override string ToString()
		{
			return Description;
		}
	}
}
