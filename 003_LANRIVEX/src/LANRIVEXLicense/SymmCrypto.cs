/*
 * Wraps one .NET SymmetricAlgorithm to turn a string and a text key into either a digit string or
 * decrypted text. Every method derives both Key and IV from the same text key through GetLegalKey
 * and sets them on the shared provider before it creates a transform. Encrypting cuts the input to
 * 30 characters, URL-encodes and encrypts it, MD5-hashes the Base64 ciphertext and packs the
 * resulting bytes into decimal numbers. FullEncrypting does the same with the whole input and no
 * hash. Decrypting takes Base64 ciphertext and reverses the encryption and URL-encoding.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using System.Web; //For the UrlEncode / UrlDecode methods
using System.IO;
using System.Web.Security;

namespace LANRIVEX.LANRIVEXLicense
{
    class SymmCrypto
    {
        /// <summary>
        /// Set once by a constructor; its Key and IV are overwritten on every call.
        /// </summary>
        private SymmetricAlgorithm mobjCryptoService;

        /// <summary>
        /// Het gewenste cryptoscehma wordt aan het crypto-object toegekend
        /// </summary>
        internal SymmCrypto(SymmProvEnum NetSelected)
        {
            // An enum value outside these three cases leaves the provider null, and every later
            // call then throws NullReferenceException.
            switch (NetSelected)
            {
                case SymmProvEnum.DES:
                    mobjCryptoService = new DESCryptoServiceProvider();
                    break;
                case SymmProvEnum.RC2:
                    mobjCryptoService = new RC2CryptoServiceProvider();
                    break;
                case SymmProvEnum.Rijndael:
                    mobjCryptoService = new RijndaelManaged();
                    break;
            }
        }

        /// <summary>
        /// Bepaal welk Symmetrisch Algoritme Er zal worden gebruikt
        /// </summary>
        internal enum SymmProvEnum
        {
            DES,
            RC2,
            Rijndael
        }

        internal SymmCrypto(SymmetricAlgorithm ServiceProvider)
        {
            mobjCryptoService = ServiceProvider;
        }

        /// <summary>
        /// Onderstaand algoritme bekijkt en weet welke hoeveelheid key lengtes 
        /// mogelijk en toegelaten zijn door het gekozen algoritme.
        /// </summary>
        /// <param name="Key"></param>
        /// <returns></returns>
        private byte[] GetLegalKey(string Key)
        {
            // Only the first KeySizes entry is used. A key longer than the maximum is cut, and a
            // shorter one is padded with spaces. For DES (min and max 64 bits, skip 0), a
            // 5-character key is padded to 8 characters and a 12-character key is cut to 8. For
            // Rijndael (min 128 bits, skip 64), a 10-character key gives 80 bits, the while loop
            // does not run, and the key is padded to 16 characters.
            string sTemp = Key;
            if (mobjCryptoService.LegalKeySizes.Length > 0)
            {
                //Laagste mogelijke key sizes, in bits
                int lessSize = mobjCryptoService.LegalKeySizes[0].MinSize;
                // Gapingen in mogelijke key sizes, i bits
                if (sTemp.Length * 8 > mobjCryptoService.LegalKeySizes[0].MaxSize)
                {
                    sTemp = sTemp.Substring(0, mobjCryptoService.LegalKeySizes[0].MaxSize / 8);
                }
                else if (sTemp.Length * 8 < lessSize)
                {
                    if (mobjCryptoService.LegalKeySizes[0].SkipSize == 0)
                    {
                        sTemp = sTemp.PadRight(lessSize / 8, ' ');
                    }
                    else
                    {
                        while (sTemp.Length * 8 > lessSize)
                        {
                            lessSize += mobjCryptoService.LegalKeySizes[0].SkipSize;
                        }
                        sTemp = sTemp.PadRight(lessSize / 8, ' ');
                    }
                }
            }
            // ASCII gives one byte per character, so the byte length matches the size chosen
            // above; characters outside ASCII become '?'.
            return ASCIIEncoding.ASCII.GetBytes(sTemp);
        }

        /// <summary>
        /// Data encryptie wordt hier gedaan
        /// </summary>
        internal string Encrypting(string Source, string Key)
        {
            string sOut;
            ulong lTemp;
            int i, j, k;

            // Substring throws ArgumentOutOfRangeException when Source has fewer than 30
            // characters; anything after the 30th is ignored.
            Source = Source.Substring(0, 30);
            // Data to Byte Arrays, to prepare for streaming
            byte[] bytIn = System.Text.Encoding.ASCII.GetBytes(System.Web.HttpUtility.UrlEncode(Source));

            // Create a memory stream
            MemoryStream ms = new MemoryStream();

            // Set the symmetric key and initialization vector
            byte[] rgbKey = GetLegalKey(Key);
            mobjCryptoService.Key = rgbKey;
            mobjCryptoService.IV = rgbKey;

            // Create Crypto Stream that transforms a stream using the encryption
            ICryptoTransform encrypto = mobjCryptoService.CreateEncryptor();
            CryptoStream cs = new CryptoStream(ms, encrypto, CryptoStreamMode.Write);

            // Write Encrypted Data to the Memory Stream
            cs.Write(bytIn, 0, bytIn.Length);
            // FlushFinalBlock writes the final padded block, so the ciphertext is a whole number
            // of blocks.
            cs.FlushFinalBlock();

            // GetBuffer returns the stream's whole internal array, which can be longer than the
            // bytes written, and everything below works on that full array.
            byte[] bytOut = ms.GetBuffer();
            i = 0;

            // Loop through data to find out how much of the array is NOT used.
            for (i = 0; i < bytOut.Length; i++)
                if (bytOut[i] == 0) break;


            //create a hash of the encrypted data
            sOut = FormsAuthentication.HashPasswordForStoringInConfigFile(Convert.ToBase64String(bytOut), "md5");
            //Convert back to Byte Array for more Conversions
            bytOut = Convert.FromBase64CharArray(sOut.ToCharArray(), 0, sOut.ToCharArray().Length);

            // bytOut now holds the 24 bytes obtained by reading the 32-character MD5 hex digest as
            // Base64, so the packing below gives at most three numbers.
            lTemp = 0;
            sOut = "";      // Variable for storing the integers
            j = 0;
            k = 0;

            // Each group of 8 bytes becomes one ulong, little-endian: byte i is weighted by 2 to
            // the power 8*(i%8). For example, bytes 01 02 followed by six zeros give 1 + 2*256 =
            // 513. The decimal values are joined with no separator, so the output length varies
            // and cannot be split back into groups.
            for (i = 0; i < bytOut.Length; i++)
            {

                //A Long can hold 8 character, so bundle them
                if (i % 8 == 0)
                {
                    // A group whose value is zero adds nothing to the output.
                    if (lTemp != 0)
                    {
                        sOut += lTemp.ToString(); // Add long to output
                    }
                    j = 0;      // Reset counter, for bit calcs
                    lTemp = 0;      // Zero out the long
                }
                // bytes are accumulated here
                lTemp += (System.Convert.ToUInt64(bytOut[i])) * (ulong)(System.Math.Pow(2, j));

                j += 8;     // another byte in the long, add to counter/bit calculator
            }

            //Add the remaining long
            if (lTemp != 0)
            {
                // The last group is only complete after the loop, so it is appended here.
                sOut += lTemp.ToString();
            }

            return sOut;
        }

        /// <summary>
        /// De volledige string maakt nu deel uit van de encryptie
        /// </summary>
        public string FullEncrypting(string Source, string Key)
        {
            // Unlike Encrypting, this method uses the whole Source and skips the MD5 step, so the
            // digits come straight from the ciphertext buffer.
            ulong lTemp;
            int i, j, k;

            // Data to Byte Arrays, to prepare for streaming
            byte[] bytIn = System.Text.Encoding.ASCII.GetBytes(System.Web.HttpUtility.UrlEncode(Source));

            // Create a memory stream
            MemoryStream ms = new MemoryStream();

            // Set the symetric key and initialization vector
            byte[] rgbKey = GetLegalKey(Key);
            mobjCryptoService.Key = rgbKey;
            mobjCryptoService.IV = rgbKey;

            // Create Crypto Stream that transforms a stream using the encryption
            ICryptoTransform encrypto = mobjCryptoService.CreateEncryptor();
            CryptoStream cs = new CryptoStream(ms, encrypto, CryptoStreamMode.Write);

            // Write Encrypted Data to the Memory Stream
            cs.Write(bytIn, 0, bytIn.Length);
            cs.FlushFinalBlock();

            byte[] bytOut = ms.GetBuffer();
            i = 0;

            // Loop through data to find out how much of the array is NOT used.
            for (i = 0; i < bytOut.Length; i++)
                if (bytOut[i] == 0) break;


            lTemp = 0;
            string sOut = "";      // Variable for storing the integers
            j = 0;
            k = 0;

            // The same little-endian packing as in Encrypting, one ulong per 8 buffer bytes, with
            // zero groups skipped.
            for (i = 0; i < bytOut.Length; i++)
            {

                //A Long can hold 8 character, so bundle them
                if (i % 8 == 0)
                {
                    if (lTemp != 0)
                    {
                        sOut += lTemp.ToString(); // Add long to output
                    }
                    j = 0;      // Reset counter, for bit calcs
                    lTemp = 0;      // Zero out the long
                }
                // bytes are accumulated here
                lTemp += (System.Convert.ToUInt64(bytOut[i])) * (ulong)(System.Math.Pow(2, j));

                j += 8;     // another byte in the long, add to counter/bit calculator
            }

            //Add the remaining long
            if (lTemp != 0)
            {
                sOut += lTemp.ToString();
            }

            return sOut;


        }

        /// <summary>
        /// Data wordt hier gedecrypt
        /// </summary>
        internal string Decrypting(string Source, string Key)
        {
            // Convert Base64 strings to byte array and make MemoryStream
            byte[] bytIn = Convert.FromBase64String(Source);
            // Source must be Base64 of raw ciphertext; Convert.FromBase64String throws
            // FormatException otherwise, so the digit strings from the two encrypting methods
            // cannot be passed here.
            MemoryStream ms = new MemoryStream(bytIn, 0, bytIn.Length);

            // Set the symmetric key and initialization vector
            byte[] rgbKey = GetLegalKey(Key);
            mobjCryptoService.Key = rgbKey;
            mobjCryptoService.IV = rgbKey;

            // Create Crypto Stream that reads and de-codes with CryptoAPI 
            ICryptoTransform decrypto = mobjCryptoService.CreateDecryptor();
            // In read mode, padding or key mismatches surface as a CryptographicException during
            // ReadToEnd.
            CryptoStream cs = new CryptoStream(ms, decrypto, CryptoStreamMode.Read);
            StreamReader sr = new StreamReader(cs);
            string val = sr.ReadToEnd();
            // URL-decoding reverses the UrlEncode applied before encryption.
            return HttpUtility.UrlDecode(val);
        }




    }
}
