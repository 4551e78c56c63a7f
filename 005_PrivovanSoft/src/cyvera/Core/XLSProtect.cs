/*
 * Holds a protected flag and a 16-bit password hash, and writes them as two BIFF records when the
 * flag is on. Protect sets the flag and hashes the password. ProtectEncode takes a hash that is
 * already computed, and Unprotect clears both.
 */
namespace cyvera.Core
{
    using System.Runtime.CompilerServices;

    /// <summary>
    /// File protection properties.
    /// </summary>
    public class XLSProtect
    {
        private bool isProtected;
        private ushort passwordHash;

        [MethodImpl(MethodImplOptions.NoInlining)]
        private ushort EncodePassword(string password)
        {
            // An empty password gives hash 0, which HasPassword treats as no password.
            ushort hash = 0;
            if (password.Length == 0)
            {
                return hash;
            }
            byte[] bytes = Blob.UnicodeToAnsi(password);
            int length = bytes.Length;
            for (int index = 0; index < length; index++)
            {
                // Each byte is shifted by its 1-based position. The next line folds bits 15 and
                // above back into the low 15 bits, and the results are XORed together.
                int value = bytes[index] << (index + 1);
                value = (value & 0x7fff) | ((value & 0x3fff8000) >> 15);
                hash = (ushort) (hash ^ (value & 0xffff));
            }
            // Finally the byte count and the constant are XORed in. For example, the one-byte
            // password 0x41 gives 0x82, then 0x83, then 0xCEC8.
            hash = (ushort) (hash ^ length);
            return (ushort) (hash ^ 0xce4b);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Protect(string Password)
        {
            this.isProtected = true;
            if (Password != string.Empty)
            {
                this.passwordHash = this.EncodePassword(Password);
            }
            else
            {
                this.passwordHash = 0;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ProtectEncode(ushort EncodedPassword)
        {
            // Does not set the flag, so StoreRecords writes nothing until SetProtected(true) or
            // Protect is called.
            this.passwordHash = EncodedPassword;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetProtected(bool value)
        {
            this.isProtected = value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Unprotect()
        {
            this.passwordHash = 0;
            this.isProtected = false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void StoreRecords(BlobList datalist, XlFileFormat aver)
        {
            if (this.isProtected)
            {
                // 12 bytes holds two records, each a 4-byte header plus one 2-byte word.
                Blob buff = datalist.GetBuff(12);
                buff.AddBiffHeader(18, 2);
                buff.AddWord(1);
                buff.AddBiffHeader(19, 2);
                buff.AddWord(this.passwordHash);
                datalist.Append(buff);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal bool IsProtected()
        {
            return this.isProtected;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal bool HasPassword()
        {
            // A stored hash of 0 counts as having no password.
            return (this.passwordHash > 0);
        }
    }
}
