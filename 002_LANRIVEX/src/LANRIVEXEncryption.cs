/*
 * Encrypts and decrypts strings with Rijndael in CBC mode, producing Base64 ciphertext from UTF-8
 * text and reversing it. Both methods rebuild the same key on every call from the instance's
 * passphrase, salt, hash name and iteration count through PasswordDeriveBytes, and they use the
 * same fixed initialisation vector. Nothing is kept between calls. Ciphertext can only be read
 * back by an instance whose field values match those used to encrypt it.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using System.IO;

namespace LANRIVEX
{
    public class LANRIVEXEncryption
    {
        private string passPhrase = "PASSPHRASE_PLACEHOLDER";        // can be any string
        private string saltValue = "SALT_PLACEHOLDER";        // can be any string
        private string hashAlgorithm = "SHA1";             // can be "MD5"
        private int passwordIterations = 2;                     // can be any number
        private string initVector = "IV_PLACEHOLDER16"; // must be 16 bytes
        /// <summary>
        /// Together with the derivation below, this gives 256 / 8 = 32 key bytes, which selects a
        /// 256-bit Rijndael key.
        /// </summary>
        private int keySize = 256;                          

        public LANRIVEXEncryption()
        {
            
        }

        
        // The plainText string will be converted to an array of bytes
        // and then returned as a Base64 string of the encrypted bytes. 
        public string Encrypt(string messageToBeEncrypted)
        {
            // Rijndael's default block is 128 bits, and CreateEncryptor rejects an IV whose ASCII
            // byte count is not 16.
            byte[] vectorArray = Encoding.ASCII.GetBytes(initVector);
            byte[] saltArray = Encoding.ASCII.GetBytes(saltValue);
            // The text is encoded as UTF-8 to match Decrypt's UTF8.GetString. A null message
            // throws here.
            byte[] plainText = Encoding.UTF8.GetBytes(messageToBeEncrypted);
            

            // A new deriver with the same inputs yields the same first 32 bytes every time. This
            // is what lets Decrypt rebuild the same key.
            PasswordDeriveBytes password = new PasswordDeriveBytes(passPhrase, saltArray,
                                                                    hashAlgorithm,
                                                                    passwordIterations);
            byte[] keyBytes = password.GetBytes(keySize / 8);
            RijndaelManaged symmetricKey = new RijndaelManaged();
            // Padding stays at the default PKCS7, so output is rounded up to whole 16-byte blocks.
            // For example, 5 plaintext bytes give 16 bytes, and exactly 16 give 32, because a full
            // padding block is added.
            symmetricKey.Mode = CipherMode.CBC;
            ICryptoTransform encryptor = symmetricKey.CreateEncryptor(keyBytes,
                                                                      vectorArray);
            MemoryStream memoryStream = new MemoryStream();
            
            CryptoStream cryptoStream = new CryptoStream(memoryStream, 
                                                         encryptor,
                                                         CryptoStreamMode.Write);
            
            cryptoStream.Write(plainText, 0, plainText.Length);
            // FlushFinalBlock writes the padded last block. Without it, the memory stream would be
            // missing the final block.
            cryptoStream.FlushFinalBlock();

            byte[] cipherTextBytes = memoryStream.ToArray();
            
            memoryStream.Close();
            cryptoStream.Close();

            // Base64 grows the length by about four thirds. For example, 16 cipher bytes give 24
            // characters and 32 give 44.
            string cipherText = Convert.ToBase64String(cipherTextBytes);

            return cipherText;
        }



        /// <summary>
        /// Decrypts specified ciphertext using Rijndael symmetric key algorithm.
        /// </summary>
        /// <param name="messageToBeEncrypted">
        /// Base64-formatted ciphertext value.
        /// </param>
        /// <returns>
        /// Decrypted string value.
        /// </returns>
        public string Decrypt(string messageToBeEncrypted)
        {
            // Convert strings defining encryption key characteristics into byte
            // arrays. Let us assume that strings only contain ASCII codes.
            // If strings include Unicode characters, use Unicode, UTF7, or UTF8
            // encoding.
            byte[] vectorArray = Encoding.ASCII.GetBytes(initVector);
            // Every value here must match what Encrypt used byte for byte. Otherwise a different
            // key comes out, and the final padding check usually fails with a
            // CryptographicException.
            byte[] saltArray = Encoding.ASCII.GetBytes(saltValue);
            // Convert our ciphertext into a byte array.
            byte[] cipherTextBytes = Convert.FromBase64String(messageToBeEncrypted);

            // First, we must create a password, from which the key will be 
            // derived. This password will be generated from the specified 
            // passphrase and salt value. The password will be created using
            // the specified hash algorithm. Password creation can be done in
            // several iterations.
            PasswordDeriveBytes password = new PasswordDeriveBytes(passPhrase, 
                                                                    saltArray, 
                                                                    hashAlgorithm, 
                                                                    passwordIterations);

            // Use the password to generate pseudo-random bytes for the encryption
            // key. Specify the size of the key in bytes (instead of bits).
            byte[] keyBytes = password.GetBytes(keySize / 8);

            // Create uninitialized Rijndael encryption object.
            RijndaelManaged symmetricKey = new RijndaelManaged();

            // It is reasonable to set encryption mode to Cipher Block Chaining
            // (CBC). Use default options for other symmetric key parameters.
            symmetricKey.Mode = CipherMode.CBC;        
            
            // Generate decryptor from the existing key bytes and initialization 
            // vector. Key size will be defined based on the number of the key 
            // bytes.
            ICryptoTransform decryptor = symmetricKey.CreateDecryptor(keyBytes, 
                                                                     vectorArray);

            // Define memory stream which will be used to hold encrypted data.
            MemoryStream memoryStream = new MemoryStream(cipherTextBytes);
                                                          
            // Define cryptographic stream (always use Read mode for decryption).
            CryptoStream cryptoStream = new CryptoStream(memoryStream, 
                                                          decryptor,
                                                          CryptoStreamMode.Read);

            // Since at this point we don't know what the size of decrypted data
            // will be, allocate the buffer long enough to hold ciphertext;
            // plaintext is never longer than ciphertext.
            byte[] plainTextBytes = new byte[cipherTextBytes.Length];

            // Start decrypting.
            int decryptedByteCount = cryptoStream.Read(plainTextBytes, 
                                                       0, 
                                                       plainTextBytes.Length);

            // Close both streams.
            memoryStream.Close();
            cryptoStream.Close();

            // Convert decrypted data into a string. 
            // Let us assume that the original plaintext string was UTF8-encoded.
            string plainText = Encoding.UTF8.GetString(plainTextBytes, 
                                                       0, 
                                                       decryptedByteCount);

            // Return decrypted string.   

            return plainText;
        }

    }

}
