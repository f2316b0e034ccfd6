using System;

namespace UniCom.Exceptions
{
	// Each derives directly from Exception: the receive code catches them side by side.

	/// <summary>The received bytes hold more than one datagram; the first is firstDatagramSize bytes.</summary>
	internal class DataContainsMoreDatagramsException : Exception
	{
		internal int firstDatagramSize;

		internal DataContainsMoreDatagramsException(int firstDatagramSize)
			: base("Data contains more datagrams")
		{
			this.firstDatagramSize = firstDatagramSize;
		}
	}

	internal class DatagramNotCompleteException : Exception
	{
		internal DatagramNotCompleteException(string message) : base(message) { }
	}

	internal class CRCException : Exception
	{
		internal CRCException(string message) : base(message) { }
	}

	internal class MessageTypeException : Exception
	{
		internal MessageTypeException(string message) : base(message) { }
	}

	internal class SequenceNumberException : Exception
	{
		internal SequenceNumberException(string message) : base(message) { }
	}
}
