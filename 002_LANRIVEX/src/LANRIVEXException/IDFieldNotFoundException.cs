/*
 * Declares an exception for a missing ID field, with an optional message that defaults to empty.
 */
namespace LANRIVEX.LANRIVEXException
{
	using System;
	using System.Windows.Forms;
	using Janus.Windows.GridEX;


	public class IDFieldNotFoundException : Exception
	{
		public IDFieldNotFoundException(string message) : base(message)
		{
		}

		public IDFieldNotFoundException() : this("")
		{
		}
	}
}
