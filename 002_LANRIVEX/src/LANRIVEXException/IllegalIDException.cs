/*
 * An exception that only carries a message string.
 */
using System;

namespace LANRIVEX.LANRIVEXException
{
	public class IllegalIDException: System.Exception
	{
		public IllegalIDException(string error)
			:base(error)
		{
		}
	}
}
