namespace LANRIVEX.Database
{
	/// <summary>
	/// SQL dialect of a connection (date literals).
	/// </summary>
	public enum DatabaseTypes
	{
		MSAccess,
		MSSQLServer
	}

	/// <summary>
	/// Kind of value of a TableField.
	/// </summary>
	public enum DataTypes
	{
		Text,
		Numeric,
		DateTime
	}
}
