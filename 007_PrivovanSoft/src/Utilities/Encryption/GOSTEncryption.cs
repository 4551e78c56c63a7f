/*
 * Converts a string to Base64 ciphertext and back with a GOST 28147-89 block cipher in CBC mode
 * from Ufaev.Cryptography. Both methods build the key the same way: PasswordDeriveBytes combines
 * the password, salt, hash name and iteration count and yields keySize / 8 bytes. Decrypt recovers
 * the text only when every optional argument matches the one passed to Encrypt. Text is encoded as
 * UTF-8, while the salt and initialization vector are encoded as ASCII.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Ufaev.Cryptography;

namespace Utilities.Encryption
{
    /// <summary>
    ///     Provides methods for encrypting and decrypting strings using the GOST 28147-89 algorithm.
    /// </summary>
    internal static class GOSTEncryption
    {
        /// <summary>
        ///     Encrypt the string.
        /// </summary>
        /// <param name="plainText">Text to be encrypted</param>
        /// <param name="password">Password to encrypt with</param>
        /// <returns>Encrypted string</returns>
        public static string Encrypt(string plainText, string password, string salt = "SoSaltyMuch", string hashAlgorithm = "SHA1", int passwordIterations = 2, string initVector = "EkmEijfEfkULersA", int keySize = 256)
        {
            // Null or empty text gives an empty string instead of ciphertext, and Decrypt turns an
            // empty string back into an empty string, so the round trip still holds.
            if (string.IsNullOrEmpty(plainText))
            {
                return string.Empty;
            }
            
            var initVectorBytes = Encoding.ASCII.GetBytes(initVector);
            var saltValueBytes = Encoding.ASCII.GetBytes(salt);
            var plainTextBytes = Encoding.UTF8.GetBytes(plainText);
            var password_ = new PasswordDeriveBytes(password, saltValueBytes, hashAlgorithm, passwordIterations);
            // With the default keySize of 256 this asks for 256 / 8 = 32 bytes, which is the key
            // length GOST 28147-89 uses.
            var keyBytes = password_.GetBytes(keySize / 8);
            var symmetricKey = new Gost28147Managed();
            symmetricKey.Mode = System.Security.Cryptography.CipherMode.CBC;

            byte[] cipherTextBytes = null;

            using (ICryptoTransform encryptor = symmetricKey.CreateEncryptor(keyBytes, initVectorBytes))
            {
                using (var memoryStream = new MemoryStream())
                {
                    using (var cryptoStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write))
                    {
                        cryptoStream.Write(plainTextBytes, 0, plainTextBytes.Length);
                        // FlushFinalBlock writes the padded last block into the memory stream, so
                        // the bytes must be read after this call or the final block is lost.
                        cryptoStream.FlushFinalBlock();
                        // The array is copied while the streams are still open, before the using
                        // blocks dispose them.
                        cipherTextBytes = memoryStream.ToArray();
                        memoryStream.Close();
                        cryptoStream.Close();
                    }
                }
            }

            password_.Dispose();
            // Clear releases the cipher object's resources once it is no longer used.
            symmetricKey.Clear();
            return Convert.ToBase64String(cipherTextBytes);
        }

        /// <summary>
        ///     Decrypt the string.
        /// </summary>
        /// <param name="cipherText">Text to be decrypted</param>
        /// <param name="password">Password to decrypt with</param>
        /// <returns>Decrypted string</returns>
        public static string Decrypt(string cipherText, string password, string salt = "SoSaltyMuch", string hashAlgorithm = "SHA1", int passwordIterations = 2, string initVector = "EkmEijfEfkULersA", int keySize = 256)
        {
            if (string.IsNullOrEmpty(cipherText))
            {
                return string.Empty;
            }
            
            var initVectorBytes = Encoding.ASCII.GetBytes(initVector);
            var saltValueBytes = Encoding.ASCII.GetBytes(salt);
            // A string that is not valid Base64 throws FormatException here, before any key is
            // derived.
            var cipherTextBytes = Convert.FromBase64String(cipherText);
            var password_ = new PasswordDeriveBytes(password, saltValueBytes, hashAlgorithm, passwordIterations);
            var keyBytes = password_.GetBytes(keySize / 8);
            var symmetricKey = new Gost28147Managed();
            symmetricKey.Mode = System.Security.Cryptography.CipherMode.CBC;
            // Padding only adds bytes, so the plaintext is never longer than the ciphertext and
            // this buffer is large enough.
            var plainTextBytes = new byte[cipherTextBytes.Length];
            var byteCount = 0;

            using (ICryptoTransform decryptor = symmetricKey.CreateDecryptor(keyBytes, initVectorBytes))
            {
                using (var memoryStream = new MemoryStream(cipherTextBytes))
                {
                    using (var cryptoStream = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Read))
                    {
                        int read;
                        // Read may return fewer bytes than requested, so the loop adds up the
                        // counts until Read returns zero. At that point byteCount holds the
                        // plaintext length with the padding removed.
                        while ((read = cryptoStream.Read(plainTextBytes, byteCount, plainTextBytes.Length - byteCount)) > 0)
                        {
                            byteCount += read;
                        }
                        memoryStream.Close();
                        cryptoStream.Close();
                    }
                }
            }

            password_.Dispose();
            symmetricKey.Clear();
            // Only the first byteCount bytes are decoded, so the unused zero bytes at the end of
            // the buffer are dropped.
            return Encoding.UTF8.GetString(plainTextBytes, 0, byteCount);
        }
    }
}
