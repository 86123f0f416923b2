using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace VALMEBEX.Update.Repositories
{
    /// <summary>
    /// Encrypts and decrypts stored passwords with AES. The key is derived from the constants
    /// below, so Decrypt works only with the same SharedSecret and Salt. The output is Base64 of a
    /// 4-byte IV length, then the IV, then the ciphertext.
    /// </summary>
    public static class PasswordCrypt
    {
        #region Declarations

        private const string SharedSecret = "SHARED_SECRET_PLACEHOLDER";
        private static readonly byte[] Salt = Encoding.ASCII.GetBytes("SALT_PLACEHOLDER");

        #endregion

        #region Methods

        /// <summary>
        /// Encrypt the given string using AES.  The string can be decrypted using 
        /// Decrypt().
        /// </summary>
        /// <param name="plainText">The text to encrypt.</param>
        public static string Encrypt(string plainText)
        {
            // An empty string is rejected as well, with ArgumentNullException.
            if(string.IsNullOrEmpty(plainText))
                throw new ArgumentNullException("plainText");

            string outStr;
            RijndaelManaged aesAlg = null;
            try
            {
                // Uses the default PBKDF2 settings (HMAC-SHA1, 1000 iterations). Decrypt must
                // derive the key with identical arguments to get the same key.
                var key = new Rfc2898DeriveBytes(SharedSecret, Salt);

                // Create a RijndaelManaged object
                // with the specified key and IV.
                aesAlg = new RijndaelManaged();
                // RijndaelManaged defaults to a 256-bit key and 128-bit block, so KeySize/8 takes
                // 32 bytes.
                aesAlg.Key = key.GetBytes(aesAlg.KeySize/8);

                // Create an encryptor to perform the stream transform.
                var encryptor = aesAlg.CreateEncryptor(aesAlg.Key, aesAlg.IV);

                using(var msEncrypt = new MemoryStream())
                {
                    // Each new instance generates a random IV, so the same password encrypts
                    // differently each time. The IV therefore travels with the output, length
                    // first, e.g. 16 for the default 16-byte IV.
                    msEncrypt.Write(BitConverter.GetBytes(aesAlg.IV.Length), 0, 4);
                    msEncrypt.Write(aesAlg.IV, 0, aesAlg.IV.Length);

                    // The writer and crypto stream must be disposed before ToArray so the final
                    // padded block is written.
                    using(var csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write))
                    using(var swEncrypt = new StreamWriter(csEncrypt))
                        swEncrypt.Write(plainText);

                    // For example, a password of up to 15 bytes gives 4 + 16 + 16 = 36 bytes,
                    // which is 48 Base64 characters.
                    outStr = Convert.ToBase64String(msEncrypt.ToArray());
                }
            }
            finally
            {
                // Clear the RijndaelManaged object.
                if(aesAlg != null)
                    aesAlg.Clear();
            }

            // Return the encrypted bytes from the memory stream.
            return outStr;
        }

        /// <summary>
        /// Decrypt the given string.  Assumes the string was encrypted using 
        /// Encrypt().
        /// </summary>
        /// <param name="cipherText">The text to decrypt.</param>
        public static string Decrypt(string cipherText)
        {
            // Input that is not valid Base64 throws FormatException. A wrong key or altered data
            // usually throws CryptographicException when the padding is checked.
            if(string.IsNullOrEmpty(cipherText))
                throw new ArgumentNullException("cipherText");

            // Declare the RijndaelManaged object
            // used to decrypt the data.
            RijndaelManaged aesAlg = null;

            // Declare the string used to hold
            // the decrypted text.
            string plaintext;

            try
            {
                var key = new Rfc2898DeriveBytes(SharedSecret, Salt);
                // Create the streams used for decryption.                
                using(var msDecrypt = new MemoryStream(Convert.FromBase64String(cipherText)))
                {
                    // Create a RijndaelManaged object
                    // with the specified key and IV.
                    aesAlg = new RijndaelManaged();
                    aesAlg.Key = key.GetBytes(aesAlg.KeySize / 8);
                    // Reads past the length prefix and the IV, so the CryptoStream below sees only
                    // the ciphertext.
                    aesAlg.IV = ReadByteArray(msDecrypt);

                    // Create a decrytor to perform the stream transform.
                    var decryptor = aesAlg.CreateDecryptor(aesAlg.Key, aesAlg.IV);

                    // StreamReader defaults to UTF-8, matching the UTF-8 default of the
                    // StreamWriter in Encrypt.
                    using(var csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read))
                    using(var srDecrypt = new StreamReader(csDecrypt))

                    	// Read the decrypted bytes from the decrypting stream
                    	// and place them in a string.
                    	plaintext = srDecrypt.ReadToEnd();
                }
            }
            finally
            {
                // Clear the RijndaelManaged object.
                if(aesAlg != null)
                    aesAlg.Clear();
            }

            return plaintext;
        }

        /// <summary>
        /// Reads a 4-byte length and then that many bytes, throwing SystemException if either read
        /// comes up short.
        /// </summary>
        private static byte[] ReadByteArray(Stream s)
        {
            var rawLength = new byte[sizeof(int)];
            if(s.Read(rawLength, 0, rawLength.Length) != rawLength.Length)
            {
                throw new SystemException("Stream did not contain properly formatted byte array");
            }

            var buffer = new byte[BitConverter.ToInt32(rawLength, 0)];
            if(s.Read(buffer, 0, buffer.Length) != buffer.Length)
            {
                throw new SystemException("Did not read byte array properly");
            }

            return buffer;
        }

        #endregion
    }
}
