/*
 * Converts objects to and from bytes with BinaryFormatter, and can also give an uppercase
 * hexadecimal form of those bytes. ParseBytesToObject reverses ParseObjectToBytes; nothing here
 * reads the hex string back.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;

namespace LANRIVEX
{
	/// <summary>
	/// Summary description for LANRIVEXSerialisation.
	/// </summary>
	public class LANRIVEXSerialisation
	{
		/// <summary>
		/// This function parses an object into a byte array using .Net's Binary Formatter
		/// don't forget to make your classes [Serializable]
		/// </summary>
		/// <param name="o"></param>
		/// <returns>a byte array which represents a serialized version of the object</returns>
		public static byte[] ParseObjectToBytes(object o)
		{
			MemoryStream memStream = new MemoryStream();
			BinaryFormatter aFormatter = new BinaryFormatter();
			// The whole object graph must be serialisable, or Serialize throws.
			aFormatter.Serialize(memStream,o);
			byte[] result = memStream.ToArray();
			memStream.Close();
			return result;
		}

		public static string ParseObjectToHexString(object o)
		{
			byte[] bytes = ParseObjectToBytes(o);
			StringBuilder result = new StringBuilder("");
			foreach (byte aByte in bytes)
			{
				// Two uppercase digits per byte, so byte 10 becomes "0A" and the string is twice
				// as long as the byte count.
				result.Append(aByte.ToString("X2"));
			}
			return result.ToString();
		}

		/// <summary>
		/// this function does the exact opposite of ParseObjectToBytes, we can call it
		/// a deserialization function.
		/// </summary>
		/// <param name="bytes"></param>
		/// <returns>the unserialized object - which was serialized using ParseObjectToBytes function.</returns>
		public static object ParseBytesToObject(Byte[] bytes)
		{
			// Wraps the given array as a read-only stream with its buffer exposed; a null array
			// throws here, before any deserialising.
			MemoryStream some = new MemoryStream(bytes,0,bytes.Length,false,true);
			BinaryFormatter lohFormatter = new BinaryFormatter();
			// Throws on bytes that BinaryFormatter cannot read; the caller must cast the returned
			// object.
			object lohMsg = lohFormatter.Deserialize(some);
			some.Close();
			return lohMsg;
		}
	}
}
