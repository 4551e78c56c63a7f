/*
 * Verifies a password against a 16-bit hash stored in the header and then undoes a byte-wise XOR
 * using a 16-byte key derived from that password. CheckPassword must succeed first because it
 * fills key. position tracks the bytes skipped or decrypted and decides where in the key each
 * Decrypt call starts.
 */
using System;

namespace cyvera.Encryption
{
    class DecrypterXOR: Decrypter
    {
        uint position;
        string currentPassword;
        byte[] key;

        public DecrypterXOR(): base()
        {
            position = 0;
            key = new byte[16];
        }

        /// <summary>
        /// Uses the same folding as the protection hash: each ANSI byte is shifted by its position
        /// plus one, bits 15 to 29 are moved down, and all results are XORed together. Unlike that
        /// hash, an empty password still has the length and the constant XORed in.
        /// </summary>
        private UInt16 HashPassword(string password)
        {
            UInt16 result;

            byte[] bytes = Decrypter.UnicodeToAnsi(password);
            int length = bytes.Length;
            UInt16 hash = 0;
            if (length > 0)
            {
                for (int i = 0; i < length; i++)
                {
                    uint value = (uint)bytes[i] << i + 1;
                    value = (value & 32767U | (value & 1073709056U) >> 15);
                    hash ^= (UInt16)value;
                }
            }
            hash = (UInt16)((uint)hash ^ (uint)length ^ 52811U);
            result = hash;
            return result;
        }

        /// <summary>
        /// Copies up to 16 ANSI password bytes into key and fills the rest from the fixed table; a
        /// 3-byte password uses table bytes 0 to 12 for key[3..15]. Even positions are then XORed
        /// with the low byte of keyValue and odd positions with the high byte, and every byte is
        /// rotated left by 2.
        /// </summary>
        private void BuildKey(UInt16 keyValue, string password)
        {
            byte[] array = new byte[]
            {
                187,
                byte.MaxValue,
                byte.MaxValue,
                186,
                byte.MaxValue,
                byte.MaxValue,
                185,
                128,
                0,
                190,
                15,
                0,
                191,
                15,
                0,
                0
            };
            byte[] bytes = Decrypter.UnicodeToAnsi(password);
            int length = bytes.Length;
            byte lowByte = (byte)keyValue;
            byte highByte = (byte)(keyValue >> 8);
            if (length > 16)
            {
                length = 16;
            }
            Buffer.BlockCopy(bytes, 0, key, 0, length);
            if (length < 16)
            {
                Buffer.BlockCopy(array, 0, key, length, 16 - length);
            }
            for (int i = 0; i < 8; i++)
            {
                key[i * 2] ^= lowByte;
                key[i * 2 + 1] ^= highByte;
            }
            for (int i = 0; i < 16; i++)
            {
                key[i] = (byte)(key[i] << 2 | key[i] >> 6);
            }
        }

        /// <summary>
        /// A 4-byte header holds the little-endian key word followed by the hash; a longer header
        /// holds them at offsets 2 and 4. Shorter headers return -1001, a hash mismatch returns
        /// -1005, and success returns 1.
        /// </summary>
        public override int CheckPassword(byte[] header, string password)
        {
            int result = 1;
            currentPassword = password;
            UInt16 hash = this.HashPassword(currentPassword);
            UInt16 storedHash = 0;
            UInt16 keyValue = 0;
            int length = header.Length;
            if (length == 4)
            {
                keyValue = (UInt16)((int)header[0] | (int)header[1] << 8);
                storedHash = (UInt16)((int)header[2] | (int)header[3] << 8);
            }
            else
            {
                if (length > 4)
                {
                    keyValue = (UInt16)((int)header[2] | (int)header[3] << 8);
                    storedHash = (UInt16)((int)header[4] | (int)header[5] << 8);
                }
                else
                {
                    result = -1001;
                }
            }
            if (result == 1 && (int)storedHash != (int)hash)
            {
                result = -1005;
            }
            if (result == 1)
            {
                this.BuildKey(keyValue, currentPassword);
            }
            return result;
        }

        /// <summary>
        /// Only moves position, because XOR decryption consumes no keystream.
        /// </summary>
        public override void Skip(int count)
        {
            position += (uint)count;
        }

        /// <summary>
        /// Rotates each byte left by 3 and XORs it with a key byte. The key index starts at
        /// (position + count) &amp; 15 and wraps through all 16 bytes; e.g. position 0 and count 20
        /// start at key[4].
        /// </summary>
        public override void Decrypt(byte[] data, int count)
        {
            if (count == 0)
            {
                return;
            }
            int keyIndex = (int)(position + (uint)count & 15U);
            for (int i = 0; i < count; i++)
            {
                byte value = data[i];
                value = (byte)(value << 3 | value >> 5);
                data[i] = (byte)((int)value ^ (int)key[keyIndex]);
                keyIndex = (keyIndex + 1 & 15);
            }
            position += (uint)count;
        }
    }
}
