/*
 * Implements the MD4 digest. Init resets the four-word state and the counters, Update buffers
 * input and runs Transform on each full 64-byte block, and MDFinal pads, appends the bit count and
 * writes the 16-byte digest. The 64-byte buffer and bufferLength carry partial blocks between
 * Update calls, while countLow and countHigh form a 64-bit count of the bits hashed. MDFinal does
 * not reset anything, so Init is needed before the same object hashes new data.
 */
using System;

namespace cyvera.Encryption
{
    class MD4Hash
    {
        /// <summary>
        /// Chaining values A to D; each Transform adds its block result into them.
        /// </summary>
        uint[] state;

        /// <summary>
        /// 64-bit bit count split across two words: countLow holds the low 32 bits, and countHigh
        /// holds the carries and the high bits.
        /// </summary>
        uint countHigh;
        uint countLow;
        int bufferLength;

        byte[] buffer;
        uint[] words;

        public MD4Hash()
        {
            state = new UInt32[4];
            buffer = new byte[64];
            words = new uint[16];
            Init();
        }

        /// <summary>
        /// Sets the standard MD4 initial chaining values and clears the counters, buffer and word
        /// array.
        /// </summary>
        public void Init()
        {
            countLow = 0;
            countHigh = 0;
            bufferLength = 0;
            state[0] = 0x67452301;
            state[1] = 0xefcdab89;
            state[2] = 0x98badcfe;
            state[3] = 0x10325476;
            Array.Clear(buffer, 0, 64);
            Array.Clear(words, 0, 16);
        }

        /// <summary>
        /// length is in bytes. length &lt;&lt; 3 adds its bits to countLow, a wrap below the added
        /// amount carries into countHigh, and length &gt;&gt; 29 adds the high bits. Each pass
        /// fills buffer's free space and transforms a full block at once; e.g. with 60 bytes
        /// buffered and 10 new ones, 4 complete a block and 6 stay buffered.
        /// </summary>
        public void Update(byte[] data, int length)
        {
            countLow += (uint)(length << 3);
            if (countLow < (uint)(length << 3))
            {
                countHigh++;
            }
            countHigh += (uint)length >> 29;
            int i = 0;
            while (length > 0)
            {
                int free = 64 - bufferLength;
                if (free <= length)
                {
                    Buffer.BlockCopy(data, i, buffer, bufferLength, free);
                    length -= free;
                    i += free;
                    Transform();
                }
                else
                {
                    Buffer.BlockCopy(data, i, buffer, bufferLength, length);
                    bufferLength += length;
                    length = 0;
                }
            }
        }

        /// <summary>
        /// Reads the 64-byte block as sixteen little-endian 32-bit words, with the count taken from
        /// target's length.
        /// </summary>
        private void Decode(byte[] source, uint[] target)
        {
            int count = target.Length;
            int index = 0;
            int offset = 0;
            while (index < count)
            {
                target[index] = ((uint)source[offset] | (uint)source[offset + 1] << 8 | (uint)source[offset + 2] << 16 | (uint)source[offset + 3] << 24);
                index++;
                offset += 4;
            }
        }

        /// <summary>
        /// Writes each word little-endian, so the four state words give the 16 digest bytes.
        /// </summary>
        private void Encode(uint[] source, byte[] target)
        {
            int count = source.Length;
            int offset = 0;
            for (int i = 0; i < count; i++)
            {
                uint value = source[i];
                target[offset++] = (byte)value;
                target[offset++] = (byte)(value >> 8);
                target[offset++] = (byte)(value >> 16);
                target[offset++] = (byte)(value >> 24);
            }
        }

        /// <summary>
        /// Little-endian store of one word, used for the two length fields at offsets 56 and 60.
        /// </summary>
        private void StoreWord(uint value, byte[] target, int offset)
        {
            for (int i = 0; i < 4; i++)
            {
                target[offset + i] = (byte)(value >> i * 8);
            }
        }

        /// <summary>
        /// Runs three rounds of 16 steps on the current buffer, rotating the roles of A, B, C and D
        /// each step, then adds the results into state. It also clears buffer and resets
        /// bufferLength, which both Update and MDFinal rely on.
        /// </summary>
        public void Transform()
        {
            Decode(buffer, words);
            uint stateA = state[0];
            uint stateB = state[1];
            uint stateC = state[2];
            uint stateD = state[3];
            Round1(ref stateA, stateB, stateC, stateD, words[0], 3);
            Round1(ref stateD, stateA, stateB, stateC, words[1], 7);
            Round1(ref stateC, stateD, stateA, stateB, words[2], 11);
            Round1(ref stateB, stateC, stateD, stateA, words[3], 19);
            Round1(ref stateA, stateB, stateC, stateD, words[4], 3);
            Round1(ref stateD, stateA, stateB, stateC, words[5], 7);
            Round1(ref stateC, stateD, stateA, stateB, words[6], 11);
            Round1(ref stateB, stateC, stateD, stateA, words[7], 19);
            Round1(ref stateA, stateB, stateC, stateD, words[8], 3);
            Round1(ref stateD, stateA, stateB, stateC, words[9], 7);
            Round1(ref stateC, stateD, stateA, stateB, words[10], 11);
            Round1(ref stateB, stateC, stateD, stateA, words[11], 19);
            Round1(ref stateA, stateB, stateC, stateD, words[12], 3);
            Round1(ref stateD, stateA, stateB, stateC, words[13], 7);
            Round1(ref stateC, stateD, stateA, stateB, words[14], 11);
            Round1(ref stateB, stateC, stateD, stateA, words[15], 19);
            // Round 2 visits words column-wise (0, 4, 8, 12, then 1, 5, ...) with shifts 3, 5, 9
            // and 13.
            Round2(ref stateA, stateB, stateC, stateD, words[0], 3);
            Round2(ref stateD, stateA, stateB, stateC, words[4], 5);
            Round2(ref stateC, stateD, stateA, stateB, words[8], 9);
            Round2(ref stateB, stateC, stateD, stateA, words[12], 13);
            Round2(ref stateA, stateB, stateC, stateD, words[1], 3);
            Round2(ref stateD, stateA, stateB, stateC, words[5], 5);
            Round2(ref stateC, stateD, stateA, stateB, words[9], 9);
            Round2(ref stateB, stateC, stateD, stateA, words[13], 13);
            Round2(ref stateA, stateB, stateC, stateD, words[2], 3);
            Round2(ref stateD, stateA, stateB, stateC, words[6], 5);
            Round2(ref stateC, stateD, stateA, stateB, words[10], 9);
            Round2(ref stateB, stateC, stateD, stateA, words[14], 13);
            Round2(ref stateA, stateB, stateC, stateD, words[3], 3);
            Round2(ref stateD, stateA, stateB, stateC, words[7], 5);
            Round2(ref stateC, stateD, stateA, stateB, words[11], 9);
            Round2(ref stateB, stateC, stateD, stateA, words[15], 13);
            // Round 3 visits words in the order 0, 8, 4, 12, 2, 10, ... with shifts 3, 9, 11 and
            // 15.
            Round3(ref stateA, stateB, stateC, stateD, words[0], 3);
            Round3(ref stateD, stateA, stateB, stateC, words[8], 9);
            Round3(ref stateC, stateD, stateA, stateB, words[4], 11);
            Round3(ref stateB, stateC, stateD, stateA, words[12], 15);
            Round3(ref stateA, stateB, stateC, stateD, words[2], 3);
            Round3(ref stateD, stateA, stateB, stateC, words[10], 9);
            Round3(ref stateC, stateD, stateA, stateB, words[6], 11);
            Round3(ref stateB, stateC, stateD, stateA, words[14], 15);
            Round3(ref stateA, stateB, stateC, stateD, words[1], 3);
            Round3(ref stateD, stateA, stateB, stateC, words[9], 9);
            Round3(ref stateC, stateD, stateA, stateB, words[5], 11);
            Round3(ref stateB, stateC, stateD, stateA, words[13], 15);
            Round3(ref stateA, stateB, stateC, stateD, words[3], 3);
            Round3(ref stateD, stateA, stateB, stateC, words[11], 9);
            Round3(ref stateC, stateD, stateA, stateB, words[7], 11);
            Round3(ref stateB, stateC, stateD, stateA, words[15], 15);
            state[0] += stateA;
            state[1] += stateB;
            state[2] += stateC;
            state[3] += stateD;
            bufferLength = 0;
            Array.Clear(buffer, 0, 64);
        }

        /// <summary>
        /// Throws unless output is exactly 16 bytes. index is the byte count of the partial block,
        /// derived from countLow. After the 128 byte is appended, more than 56 used bytes force the
        /// block to be zero-filled and transformed so that a fresh block carries the length; e.g.
        /// with 60 buffered bytes, index becomes 61 and two blocks are processed.
        /// </summary>
        public void MDFinal(byte[] output)
        {
            if (output.Length != 16)
            {
                throw new Exception("Wrong output buffer length");
            }
            int index = (int)(countLow >> 3 & 63U);
            buffer[index++] = 128;
            if (index > 56)
            {
                Array.Clear(buffer, index, 64 - index);
                Transform();
                Array.Clear(buffer, 0, 56);
            }
            else
            {
                Array.Clear(buffer, index, 64 - index - 8);
            }
            StoreWord(countLow, buffer, 56);
            StoreWord(countHigh, buffer, 60);
            Transform();
            Encode(state, output);
        }

        /// <summary>
        /// Callers pass shifts from 3 to 19.
        /// </summary>
        private uint RotateLeft(uint value, byte shift)
        {
            return value << shift | value >> 32 - shift;
        }

        /// <summary>
        /// Takes bits of y where x is set and bits of z elsewhere.
        /// </summary>
        private uint F(uint x, uint y, uint z)
        {
            return (x & y) | (~x & z);
        }

        /// <summary>
        /// Majority function: a bit is set when at least two of x, y and z have it.
        /// </summary>
        private uint G(uint x, uint y, uint z)
        {
            return x & y | x & z | y & z;
        }

        /// <summary>
        /// Parity of the three inputs, bit by bit.
        /// </summary>
        private uint H(uint x, uint y, uint z)
        {
            return x ^ y ^ z;
        }

        /// <summary>
        /// One round-1 step: adds F and the message word to target, then rotates; the other three
        /// words are only read.
        /// </summary>
        private void Round1(ref uint target, uint x, uint y, uint z, uint word, byte shift)
        {
            target += this.F(x, y, z) + word;
            target = this.RotateLeft(target, shift);
        }

        /// <summary>
        /// Same step pattern as round 1, using G plus a fixed additive constant.
        /// </summary>
        private void Round2(ref uint target, uint x, uint y, uint z, uint word, byte shift)
        {
            target += this.G(x, y, z) + word + 1518500249U;
            target = this.RotateLeft(target, shift);
        }

        /// <summary>
        /// Same step pattern as round 1, using H plus a different fixed additive constant.
        /// </summary>
        private void Round3(ref uint target, uint x, uint y, uint z, uint word, byte shift)
        {
            target += this.H(x, y, z) + word + 1859775393U;
            target = this.RotateLeft(target, shift);
        }
    }
}
