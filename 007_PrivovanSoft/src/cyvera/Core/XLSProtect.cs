/*
 * Keeps a protection flag and a 16-bit password hash and, when protection is on, emits them as two
 * small records. The hash comes either from Protect, which hashes a plain password, or from
 * ProtectEncode, which stores a ready-made hash. IsPassword treats a hash of 0 as no password.
 */
namespace cyvera.Core
{
    class XLSProtect
    {
        private bool protectedFlag;
        private ushort passwordHash;

        public XLSProtect()
        {
        }

        /// <summary>
        /// Each ANSI byte is shifted left by its position plus one and folded to 15 bits by moving
        /// bits 15 to 29 down; the results are XORed together, then with the byte count and a fixed
        /// constant. An empty string returns 0. For "A": 65 &lt;&lt; 1 = 130, then 130 ^ 1 = 131,
        /// then 131 ^ 52811 = 52936.
        /// </summary>
        private ushort HashPassword(string password)
        {
            ushort result;

            ushort hash = 0;
            if (password.Length == 0)
			{
                result = hash;
			}
            else
            {
                byte[] bytes = Blob.UnicodeToAnsi(password);
                int length = bytes.Length;
                for (int i = 0; i < length; i++)
                {
                    int value = (int)bytes[i] << i + 1;
                    value = (value & 32767 | (value & 1073709056) >> 15);
                    hash = (ushort)((uint)hash ^ (uint)value & 65535U);
                }
                hash = (ushort)((uint)hash ^ (uint)length);
                hash = (ushort)((uint)hash ^ 52811U);
                result = hash;
            }
            return result;
        }

        public void Protect(string Password)
        {
            protectedFlag = true;
            if (Password != string.Empty)
            {
                passwordHash = this.HashPassword(Password);
            }
            else
			{
                passwordHash = 0;
			}
        }

        internal bool IsProtected
        {
            get
            {
                return protectedFlag;
            }
        }

        internal bool IsPassword
        {
            get
            {
                return (int)passwordHash != 0;
            }
        }

        public void Unprotect()
        {
            passwordHash = 0;
            protectedFlag = false;
        }

        public void SetProtected(bool value)
        {
            protectedFlag = value;
        }

        public void ProtectEncode(ushort hash)
        {
            passwordHash = hash;
        }

        /// <summary>
        /// Writes nothing unless protected; otherwise a 12-byte buffer holds two 4-byte headers,
        /// each followed by one word: first 1, then the hash, which is 0 without a password.
        /// </summary>
        internal void Store(BlobList list, XlFileFormat format)
        {
            if (protectedFlag)
            {
			    Blob buff = list.GetBuff(12);
			    buff.AddBiffHeader(18, 2);
			    buff.AddWord(1);
			    buff.AddBiffHeader(19, 2);
			    buff.AddWord(passwordHash);
			    list.Append(buff);
            }
        }
    }
}
