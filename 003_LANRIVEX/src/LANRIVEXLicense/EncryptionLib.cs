/*
 * Checks product keys and machine-bound activation codes. CheckProductKeyHash tests a key on its
 * own, by comparing part of it with digits derived from a hash of its start. CheckActivationCode
 * combines the key with a machine value and compares an encryption of the result with the code.
 * GetCPUHash supplies that machine value from a volume serial, and GetCPUId supplies the hardware
 * ID for a second accepted form.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using System.Web;
using System.Web.Security;
using System.IO;
using System.Globalization;

namespace LANRIVEX.LANRIVEXLicense
{
	/// <summary>
	/// Summary description for EncryptionLib.
	/// </summary>
	internal class EncryptionLib
	{
		/// <summary>
		/// Plain enum; no member of this class reads it.
		/// </summary>
		public enum HardwareType { HarddiskId = 1, CpuId = 2 };
		public EncryptionLib()
		{
		}

		internal static byte[] GetHash( string Source )
		{
			string esString = HttpUtility.UrlEncode( Source );
			byte[] abHash = Encoding.ASCII.GetBytes( esString );

			return HashAlgorithm.Create( "SHA" ).ComputeHash(abHash);
		}

		/// <summary>
		/// Needs a key of at least 25 characters: characters 0–19 are hashed and characters 20–24
		/// must equal the first five digits derived from that hash.
		/// </summary>
		internal static bool CheckProductKeyHash( string productKey )
		{
			// The MD5 result is a 32-character hex string, and hex characters are valid Base64
			// characters, so it decodes as Base64 to 24 bytes, which is three 8-byte blocks.
			string decodedSerial = FormsAuthentication.HashPasswordForStoringInConfigFile(productKey.Substring(0,20),"md5");
			byte[] serialDecoded = System.Convert.FromBase64CharArray(decodedSerial.ToCharArray(), 0, decodedSerial.ToCharArray().Length);
			ulong longVal = 0;
			string realSerial = "";

			int position = 0;
			for(int i=0; i<serialDecoded.Length; i++)
			{
				if (i % 8 == 0)
				{
					if (longVal != 0)
					{
						realSerial += longVal.ToString();
					}
					position = 0;
					longVal = 0;
				}

				// Each block is read little-endian: byte k of a block is weighted by 2^(8·k), so
				// bytes 01 02 then zeros give 1 + 512 = 513.
				longVal =longVal + (ulong)(serialDecoded[i] * Math.Pow(2,(position)));
				position +=8;
			}
			if (longVal != 0)
			{
				realSerial += longVal.ToString();
			}
			// A block that sums to zero adds nothing to realSerial.
			return (realSerial.Substring(0,5) == productKey.Substring(20,5));
		}

		/// <summary>
		/// Always returns ten characters. A serial of hex 1A2B becomes 6699, padded to 66990000000,
		/// and cut to 6699000000; the seven zeros make short serials reach ten characters.
		/// </summary>
		internal static string GetCPUHash()
		{
			string cpuInfo = "0123456789";
			
			try
			{
				cpuInfo = long.Parse(SystemInfo.GetVolumeSerial(null).ToString(),NumberStyles.HexNumber).ToString() + "0000000";
			}
			catch(Exception)
			{
				//pc zonder C:\ drive, of moederbord fabrikant die eigen GetVolumeSerialnr functie implementeerd. 
				try
				{
					cpuInfo = long.Parse(SystemInfo.GetVolumeSerial("D").ToString(),NumberStyles.HexNumber).ToString() + "0000000";
				}
				catch(Exception)
				{
					//Disk D niet beschikbaar. Gebruik hard-coded serial nummer. 
					cpuInfo = "0123456789";
				}
			}
			return cpuInfo.Substring(0,10);
		}

		internal static string GetCPUId()
		{
			/*get hardware ID*/
			string hardwareID = SystemInfo.GetHardWareId();
			return hardwareID;
		}

		/// <param name="productKey">The customers productKey</param>
		/// <param name="activationCode">The CPU specific activation code</param>
		internal static bool CheckActivationCode(string productKey, string activationCode)
		{
			string Key = "";
			
			// get CPU Hash
			string cpuKey = GetCPUHash();
			
			if (activationCode.Length < 25)
				throw new InvalidActivationCodeLength();

			// Interleaves the first ten characters: cpuKey "0123456789" and key "ABCDEFGHIJ…" give
			// "0A1B2C3D4E5F6G7H8I9J". productKey must therefore have at least 10 characters.
			for (int i=0; i<10; i++)
			{
				Key += cpuKey[i].ToString() + productKey[i].ToString();
			}

			/*now add second part of product key to check code*/
			Key +=  productKey.Substring(10);

			string checkCode = new SymmCrypto(SymmCrypto.SymmProvEnum.DES).Encrypting(Key, "<activation-key>");

			// Only the first 25 characters of the encrypted string are compared.
			checkCode = checkCode.Substring(0,25);

			if (checkCode == activationCode)
				return true;

			// Second accepted form: the full encryption of productKey followed by the hardware ID
			// must equal the whole activation code.
			string hardwareId = GetCPUId();
			return new SymmCrypto(SymmCrypto.SymmProvEnum.DES).FullEncrypting(productKey + hardwareId, "<activation-key>") == activationCode;
		}
	}
}
