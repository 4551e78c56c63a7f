/*
 * Common contract for stream decrypters: CheckPassword validates a password against header bytes
 * and prepares the key, after which Skip and Decrypt advance through the data. UnicodeToAnsi
 * converts a string to the system default ANSI code page.
 */
using System;
using System.Text;

namespace cyvera.Encryption
{
    abstract class Decrypter
    {
        public abstract int  CheckPassword(byte[] header, string password);
        public abstract void Skip(int count);
        public abstract void Decrypt(byte[] data, int count);

        protected Decrypter()
        {
        }

        public static byte[] UnicodeToAnsi(string s)
        {
            byte[] unicodeBytes = Encoding.Unicode.GetBytes(s);
            byte[] ansiBytes = Encoding.Convert(Encoding.Unicode, Encoding.GetEncoding(0), unicodeBytes);
            return ansiBytes;
        }
    }
}
