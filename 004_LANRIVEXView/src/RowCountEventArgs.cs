/*
 * Event data for a change in row count, with an optional extra line of text that is null when the
 * one-argument constructor is used.
 */
using System;

namespace LANRIVEX.View
{
	/// <summary>
	/// Summary description for RowCountEventArgs.
	/// </summary>
	public class RowCountEventArgs : EventArgs
	{
		private int rowCount;
		private string extraLine;

		public RowCountEventArgs(int rowCount) : this(rowCount, null)
		{
		}
		
		public RowCountEventArgs(int rowCount, string extraLine)
		{
			this.rowCount = rowCount;
			this.extraLine = extraLine;
		}

		public int RowCount
		{
			get {return rowCount;}
		}
		
		public string ExtraLine
		{
			get {return extraLine;}
		}
	}
}
