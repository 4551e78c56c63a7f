/*
 * Checks a password against an RC4-protected header and then decrypts data in 1024-byte blocks,
 * rekeying RC4 from the stored key hash and the block number at block boundaries. CheckPassword
 * must succeed before Skip or Decrypt are used, since it sets cipher, keyHash and block. position
 * counts every byte skipped or decrypted so that block boundaries stay aligned across calls.
 */
using System;
using System.Text;

namespace cyvera.Encryption
{
    class DecrypterRC4: Decrypter
    {
        uint position;
        string currentPassword;
        RC4 cipher;
        /// <summary>
        /// Number of the 1024-byte block the cipher is keyed for; set to -1 after a successful
        /// password check.
        /// </summary>
        int block;
        /// <summary>
        /// Scratch bytes run through the cipher by Skip to advance the keystream without touching
        /// caller data.
        /// </summary>
        byte[] skipBuffer;
        byte[] keyHash;

        public DecrypterRC4(): base()
        {
            position = 0;
            skipBuffer = new byte[1024];
            keyHash = null;

            cipher = null;
            block = 0;
        }

        /// <summary>
        /// Returns 1 on success, -1004 for passwords over 31 characters, and -1005 when the
        /// password does not match. header holds a 16-byte salt at offset 6, the encrypted verifier
        /// at 22 and its encrypted hash at 38.
        /// </summary>
        public override int CheckPassword(byte[] header, string password)
        {
            int result = 1;
            currentPassword = password;
            int length = currentPassword.Length;
            RC4 rC = null;
            MD5Hash mD = null;
            byte[] salt = new byte[16];
            byte[] verifier = new byte[64];
            byte[] digest = new byte[16];
            byte[] workBuffer = new byte[64];
            byte[] verifierHash = new byte[16];
            byte[] key = new byte[16];
            if (length > 31)
            {
                result = -1004;
            }
            if (result == 1)
            {
                System.Buffer.BlockCopy(header, 6, salt, 0, 16);
                System.Buffer.BlockCopy(header, 22, verifier, 0, 16);
                System.Buffer.BlockCopy(header, 38, verifierHash, 0, 16);
                // Builds MD5 padding by hand: the UTF-16 password, a 128 byte, and the bit length
                // near the end of a 64- or 128-byte block, where length << 4 equals characters
                // times 16 bits. For a 5-character password, byte 10 is 128 and byte 56 is 80.
                byte[] padded = new byte[128];
                System.Buffer.BlockCopy(Encoding.Unicode.GetBytes(password), 0, padded, 0, length * 2);
                padded[length * 2] = 128;
                int end = (length * 2 < 56) ? 64 : 128;
                padded[end - 8] = (byte)(length << 4);
                padded[end - 7] = (byte)(length >> 4);
                mD = new MD5Hash();
                System.Buffer.BlockCopy(padded, 0, workBuffer, 0, 64);
                mD.Update(workBuffer, 64);
                if (end == 128)
                {
                    System.Buffer.BlockCopy(padded, 64, workBuffer, 0, 64);
                    mD.Update(workBuffer, 64);
                }
                mD.Store(digest);
                // Fills the second MD5 input with 16 repetitions of the first 5 digest bytes
                // followed by the 16-byte salt, 21 bytes each. MD5 is updated whenever 64 bytes
                // are full, and a 5-byte chunk split across a block boundary continues in the next
                // block. The loop ends with 16 bytes pending after 336 bytes in all.
                int offset = 0;
                int sourceOffset = 0;
                int chunk = 5;
                mD = new MD5Hash();
                while (offset != 16)
                {
                    if (64 - offset < 5)
                    {
                        chunk = 64 - offset;
                    }
                    System.Buffer.BlockCopy(digest, sourceOffset, workBuffer, offset, chunk);
                    offset += chunk;
                    if (offset == 64)
                    {
                        mD.Update(workBuffer, 64);
                        sourceOffset = chunk;
                        chunk = 5 - chunk;
                        offset = 0;
                    }
                    else
                    {
                        sourceOffset = 0;
                        chunk = 5;
                        System.Buffer.BlockCopy(salt, 0, workBuffer, offset, 16);
                        offset += 16;
                    }
                }
                // Pads the 16 pending bytes; bytes 56 and 57 encode a length of 10 * 256 + 128 =
                // 2688 bits, which is the 336 bytes fed in.
                workBuffer[16] = 128;
                System.Array.Clear(workBuffer, 17, 47);
                workBuffer[56] = 128;
                workBuffer[57] = 10;
                mD.Update(workBuffer, 64);
                mD.Store(key);
                // The block-0 key decrypts the verifier and then its hash as one continuous
                // keystream; the verifier is then padded in place as a 16-byte MD5 input and
                // hashed for comparison.
                rC = new RC4();
                rC.MakeKey(0U, key);
                rC.Process(verifier, 0, 16);
                rC.Process(verifierHash, 0, 16);
                verifier[16] = 128;
                System.Array.Clear(verifier, 17, 47);
                verifier[56] = 128;
                MD5Hash.Calculate(verifier, 64, digest);
                for (int j = 0; j < 16; j++)
                {
                    if (digest[j] != verifierHash[j])
                    {
                        result = -1005;
                        break;
                    }
                }
                if (result == 1)
                {
                    block = -1;
                    // keyHash comes from the MD5 object's Hash property and is what MakeKey
                    // receives for every later block.
                    keyHash = mD.Hash;
                    cipher = rC;
                    mD = null;
                    rC = null;
                }
            }
            return result;
        }

        /// <summary>
        /// Advances the keystream by count bytes without producing output. When the end position
        /// falls in a different block, the cipher is rekeyed for that block and only the bytes into
        /// it are generated; e.g. position 1000 and count 100 give block 1 and 76 processed bytes.
        /// </summary>
        public override void Skip(int count)
        {
            if (count > 0)
            {
                int total = count;
                int newBlock = (int)((position + (long)count) / (long)((ulong)1024));
                if (newBlock != block)
                {
                    block = newBlock;
                    cipher.MakeKey((uint)block, keyHash);
                    count = (int)((position + (long)count) % (long)((ulong)1024));
                }
                cipher.Process(skipBuffer, 0, count);
                position = (uint)((long)position + (long)total);
            }
        }

        /// <summary>
        /// Decrypts in place. It finishes the current block, increments block and rekeys, and
        /// repeats until the rest ends inside the keyed block. With position 1000, count 100 and
        /// block 0, it processes 24 bytes, rekeys block 1, then processes 76 bytes.
        /// </summary>
        public override void Decrypt(byte[] data, int count)
        {
            if (count <= 0)
            {
                return;
            }
            int total = count;
            int offset = 0;
            uint current = position;
            while (block != (int)(current + (long)count) / 1024)
            {
                int chunk = 1024 - (int)(current & 1023U);
                cipher.Process(data, offset, chunk);
                offset += chunk;
                current += (uint)chunk;
                count -= chunk;
                block++;
                cipher.MakeKey((uint)(block), keyHash);
            }
            cipher.Process(data, offset, count);
            position += (uint)total;
        }

	}
}
