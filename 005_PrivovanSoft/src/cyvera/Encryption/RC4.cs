/*
 * Implements the RC4 stream cipher over a 256-byte permutation, with MakeKey deriving a per-block
 * key from a digest and a block number through MD5. PrepareKey or MakeKey must run before Process,
 * and Process carries its state across calls, so data must be processed in stream order.
 */
using System;


namespace cyvera.Encryption
{
    public class RC4
    {
        private byte[] state;
        private byte x;
        private byte y;

        public RC4()
        {
            state = new byte[256];
        }

        private void swap_byte(ref byte a,
        ref byte b)
        {
            byte swapByte = a;
            a = b;
            b = swapByte;
        }

        /// <summary>
        /// Key scheduling cycles through keydata modulo keydatalen, so keydatalen must be at least
        /// 1 and no larger than keydata; x and y restart at 0.
        /// </summary>
        public void PrepareKey(byte[] keydata, int keydatalen)
        {
            int n;
            for(n = 0; n < 256; n++)
            {
                state[n] = (byte)n;
            }
            x = 0;
            y = 0;

            int id1 = 0;
            int id2 = 0;
            for(n = 0; n < 256; n++)
            {
                id2 = ((keydata[id1] + state[n] + id2) & 255);
                swap_byte(ref state[n],ref state[id2]);
                id1 = ((id1 + 1) % keydatalen);
            }
        }

        public void Process(byte[] buffer, int startindex, int count)
        {
            if(count == 0) return;

            for(int n = 0; n < count; n++)
            {
                // x and y are bytes, so ++x and the sums wrap at 256; XOR makes the same call
                // encrypt and decrypt.
                y += state[++x];
                swap_byte(ref state[x], ref state[y]);
                buffer[startindex + n] ^= state[(byte)(state[x] + state[y])];
            }
        }

        public void MakeKey(uint block, byte[] valDigest)
        {
            byte[] pwarray = new byte[16];
            byte[] md5Key = new byte[64];
            Array.Clear(md5Key, 0, 64);
            // The 5 digest bytes plus the 4 little-endian bytes of block form a 9-byte message,
            // laid out as one padded MD5 block: 0x80 after it, bit length 72 (0x48) at offset 56.
            Buffer.BlockCopy(valDigest, 0, md5Key, 0, 5);
            for(int i = 0; i < 4; i++)
            {
                md5Key[5 + i] = (byte)(block >> (i * 8));
            }
            md5Key[9] = 0x80;
            md5Key[56] = 0x48;
            MD5Hash.Calculate(md5Key, 64, pwarray);
            PrepareKey(pwarray, 16);
        }
    }
}
