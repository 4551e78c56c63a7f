/*
 * Holds password-protection parameters and a password hash, and computes them from a password.
 * SetPassword sets the crypt fields and draws a random salt with no zero bytes. It hashes the salt
 * plus the UTF-16 password with SHA-1, then rehashes 100000 times with a little-endian counter
 * appended, and stores salt and hash as Base64. Reset empties every field, which is also the
 * starting state, and HasPassword reports whether a hash is present.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace PrivovanSoft.Document
{
    internal sealed class DocumentProtection
    {
        /// <summary>
        /// All fields start empty or zero through Reset in the constructor.
        /// </summary>
        public string CryptProviderType;
        public string CryptAlgorithmClass;
        public string CryptAlgorithmType;
        public int CryptAlgorithmSid;
        public int CryptSpinCount;
        public string Hash;
        public string Salt;        

        public DocumentProtection()
        {
            Reset();
        }

        /// <summary>
        /// Strong cryptographically random sequence of values is generated containing no zero bytes.
        /// </summary>
        /// <param name="saltLength"></param>
        /// <returns></returns>
        private byte[] GenerateSalt(int saltLength)
        {
            // Each pass draws two random bytes. If either is zero, both are dropped and the pass
            // repeats without advancing i; otherwise only the first byte is kept. So the salt
            // never contains 0x00, and a length of 0 returns an empty array at once.
            byte[] randomBytes = new byte[saltLength];
            byte[] buffer = new byte[2];
            System.Security.Cryptography.RandomNumberGenerator randomNumberGenerator = RandomNumberGenerator.Create();
            for (int i = 0; i < saltLength;)
            {
                randomNumberGenerator.GetBytes(buffer);
                if (buffer[0] == 0 || buffer[1] == 0)
                    // If either byte is equal to '0x00', then neither byte is put into the string.
                    continue;
                else
                {                    
                    randomBytes[i++] = buffer[0];
                }
            }            
            return randomBytes;
        }

        /// <summary>
        /// Returns a new array holding a followed by b, leaving both inputs unmodified; lengths 20
        /// and 4 give 24.
        /// </summary>
        private byte[] ConcatByteArrays(byte[] a, byte[] b)
        {
            // Join
            byte[] c = new byte[a.Length + b.Length];
            Buffer.BlockCopy(a, 0, c, 0, a.Length);
            Buffer.BlockCopy(b, 0, c, a.Length, b.Length);

            return c;
        }        


        /// <summary>
        /// True, if the password is set manually.
        /// </summary>
        public bool HasPassword
        {
            get
            {
                // True only after SetPassword with a non-empty password; Reset and an empty
                // password both clear Hash.
                return !String.IsNullOrEmpty(Hash);
            }
        }

        /// <summary>
        /// Reset all properties to empty strings.
        /// </summary>
        public void Reset()
        {
            CryptProviderType = String.Empty;
            CryptAlgorithmClass = String.Empty;
            CryptAlgorithmType = String.Empty;
            CryptAlgorithmSid = 0;
            CryptSpinCount = 0;
            Hash=String.Empty;
            Salt = String.Empty;
        }

        /// <summary>
        /// Protect with password.
        /// </summary>
        public void SetPassword(string password)
        {
            // A null or empty password removes protection instead of hashing.
            if (string.IsNullOrEmpty(password))
            {
                Reset();
                return;
            }
                

            // Length counts UTF-16 chars, and 16 or more is rejected before any field changes.
            if (password.Length > 15)
                throw new ArgumentException("Password for encryption should be 15 characters or fewer.");

            this.CryptProviderType = "rsaAES";
            this.CryptAlgorithmClass = "hash";
            this.CryptAlgorithmType = "typeAny";
            this.CryptAlgorithmSid = 4;  // SHA-1 Hash
            this.CryptSpinCount = 100000; // CryptAgility

            // 15 salt bytes encode to 20 Base64 characters.
            byte[] salt = this.GenerateSalt(15);
            this.Salt = Convert.ToBase64String(salt);

            // The hash input is the salt first, then the password as UTF-16 little-endian bytes,
            // 15 + 2 per char, so a 5-char password gives 25 bytes.
            byte[] password_byte = this.ConcatByteArrays(salt, Encoding.Unicode.GetBytes(password));

            using (SHA1 sha1 = SHA1.Create())
            {
                password_byte = sha1.ComputeHash(password_byte);
                byte[] Iterator = new byte[4];
                // Each round appends i as 4 little-endian bytes to the previous 20-byte digest and
                // rehashes; for i = 258 the bytes are 02 01 00 00. Changing the round count or
                // byte order yields a different hash.
                for (int i = 0; i < this.CryptSpinCount; i++)
                {
                    Iterator[0] = (byte)(i);
                    Iterator[1] = (byte)(i >> 8);
                    Iterator[2] = (byte)(i >> 16);
                    Iterator[3] = (byte)(i >> 24);
                    password_byte = this.ConcatByteArrays(password_byte, Iterator);
                    password_byte = sha1.ComputeHash(password_byte);
                }

            }
            // A 20-byte SHA-1 digest encodes to 28 Base64 characters.
            this.Hash = Convert.ToBase64String(password_byte);

        }

        /// <summary>
        /// Creates a deep copy.
        /// </summary>
        /// <returns></returns>
        public DocumentProtection Clone()
        {
            // The constructor's Reset values are overwritten field by field; strings are
            // immutable, so sharing them keeps the copy independent.
            DocumentProtection copy = new DocumentProtection();

            copy.CryptProviderType = this.CryptProviderType;
            copy.CryptAlgorithmClass = this.CryptAlgorithmClass;
            copy.CryptAlgorithmType = this.CryptAlgorithmType;
            copy.CryptAlgorithmSid = this.CryptAlgorithmSid;
            copy.CryptSpinCount = this.CryptSpinCount;
            copy.Hash = this.Hash;
            copy.Salt = this.Salt;

            return copy;
        }


    }
}
