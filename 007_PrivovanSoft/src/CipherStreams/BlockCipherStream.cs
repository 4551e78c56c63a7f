/*
 * Lets a block cipher whose block size is one byte be driven as a stream cipher. The constructor
 * accepts only such an engine. Initialize and Reset pass straight through to it. ReturnByte runs
 * one byte through a shared one-byte buffer, and ProcessBytes calls the engine once per byte
 * position.
 */
using System;

namespace CipherStreams
{
    /// <summary>
    ///     Runs a block cipher with a block size of one byte
    ///     as a stream cipher.
    /// </summary>
    internal class BlockCipherStream : StreamCipherBase
    {
        private readonly IBlockCipher Safe; // block cipher engine

        /// <summary>
        /// Scratch block reused by every ReturnByte call, so no array is allocated per byte.
        /// </summary>
        private readonly byte[] gsbox = new byte[1];

        public BlockCipherStream(IBlockCipher cipher)
        {
            if (cipher == null)
                throw new ArgumentNullException(Messages.Get("kA83A3oOMZLX1Q=="));
            if (cipher.GetBlockSize() != 1)
                throw new ArgumentException(Messages.Get("iA6iODKTAZKt1wXNOqRd7Qf8QkFDI1BCAv8x6yyDo4Djnx5axcE+7QOQG1dTIg6OLCP3Bji+hhEt4dspnELe1a3WMVzJ"), Messages.Get("uSSzHlajaZKX1R7LNaUQy/49SzV3XEMD8jporHuGtZq+1kj0Qo0y"));

            Safe = cipher;
        }

        public void Initialize(bool forEncryption, ICipherParameters param)
        {
            Safe.Initialize(forEncryption, param);
        }

        public string AlgorithmName
        {
            get { return Safe.AlgorithmName; }
        }

        public byte ReturnByte(byte inb)
        {
            gsbox[0] = inb;
            Safe.ProcessBlock(gsbox, 0, gsbox, 0);
            return gsbox[0];
        }

        public void ProcessBytes(byte[] inb, int inOff, int len, byte[] res, int outOff)
        {
            // Needs room for len bytes from outOff; for example outOff 4 and len 8 need res.Length
            // of at least 12.
            if ((outOff + len) > res.Length)
                throw new DataLengthException(Messages.Get("bwB1AHQAcAB1AHQAIABiAHUAZgBmAGUAcgAgAHQAbwBvACAAcwBtAGEAbABsACAAaQBuACAAUAByAG8AYwBlAHMAcwBCAHkAdABlAHMAKAApAA=="));

            for (int i = 0; i != len; i++)
            {
                Safe.ProcessBlock(inb, inOff + i, res, outOff + i);
            }
        }

        public void Reset()
        {
            Safe.Reset();
        }
    }
}
