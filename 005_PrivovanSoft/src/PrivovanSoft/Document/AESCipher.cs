/*
 * Wraps a BouncyCastle AES engine in CBC mode with block padding, keyed once in the constructor
 * for either encryption or decryption. Callers pass data through Update any number of times and
 * then call DoFinal once. The wrapped cipher keeps any partial block between calls, so the outputs
 * must be joined in call order.
 */
using System;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Modes;
using Org.BouncyCastle.Crypto.Paddings;
using Org.BouncyCastle.Crypto.Parameters;
namespace PrivovanSoft.Document
{
    internal class AESCipher
    {
        PaddedBufferedBlockCipher cipher;
        public AESCipher(bool forEncryption, byte[] key, byte[] iv)
        {
            IBlockCipher aes = new CbcBlockCipher(new AesFastEngine());

            this.cipher = new PaddedBufferedBlockCipher(aes);
            ParametersWithIV parms = new ParametersWithIV(new KeyParameter(key), iv);

            cipher.Init(forEncryption, parms);
        }
        public byte[] Update(byte[] input, int inOff, int length)
        {
            // Only whole blocks are emitted here and the rest stays buffered, so short input can
            // give a size of 0; null is then returned.
            int upSize = cipher.GetUpdateOutputSize(length);

            byte[] p;
            if (upSize > 0)
            {
                p = new byte[upSize];
            }
            else
            {
                upSize = 0;
                p = null;
            }

            cipher.ProcessBytes(input, inOff, length, p, 0);
            return p;
        }
        public byte[] DoFinal()
        {
            //For encryption the last block needs always to be padded, even if the input is a multiple of the block size
            byte[] newBytes = new byte[cipher.GetOutputSize(0)];
            int i = 0;
            try
            {
                i = cipher.DoFinal(newBytes, 0);
            }
            catch
            {
                return newBytes;
            }

            // The final count can be smaller than the buffer, because decryption strips the
            // padding. For example, a last block ending in four padding bytes gives 12 of its 16
            // bytes, so the result is copied into a trimmed array.
            if (i != newBytes.Length)
            {
                byte[] SmallerOutBytes = new byte[i];
                System.Array.Copy(newBytes, 0, SmallerOutBytes, 0, i);
                return SmallerOutBytes; ;
            }

            return newBytes;
        }
    }
}
