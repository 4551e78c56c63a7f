/*
 * Runs AES in CBC mode one block at a time with no padding, so every call must pass a whole number
 * of 16-byte blocks. The CBC chain carries over from one ProcessBlock call to the next.
 */
using System;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Modes;
using Org.BouncyCastle.Crypto.Paddings;
using Org.BouncyCastle.Crypto.Parameters;
namespace PrivovanSoft.Document
{
    internal class AESCipherCBCnoPad
    {
        IBlockCipher cbc;
        public AESCipherCBCnoPad(bool forEncryption, byte[] key)
        {
            IBlockCipher aes = new AesFastEngine();
            cbc = new CbcBlockCipher(aes);//CBC

            KeyParameter parms = new KeyParameter(key);

            cbc.Init(forEncryption, parms);
        }
        public byte[] ProcessBlock(byte[] input, int inOff, int length)
        {
            
            // A length of 40 is rejected because it is not a multiple of 16, while a length of 0
            // passes and returns an empty array.
            if (length % cbc.GetBlockSize() != 0)
                throw new ArgumentException(t.afc(946050184) + length.ToString());

            
            byte[] newBytes = new byte[length];
            int outOff = 0;
                        
            // Each pass handles one block, moving the input and output offsets forward by the
            // block size together.
            while (length > 0)
            {                
                cbc.ProcessBlock(input, inOff, newBytes, outOff);
                length -= cbc.GetBlockSize();
                outOff += cbc.GetBlockSize();
                inOff += cbc.GetBlockSize();
            }
            return newBytes;
        }
    }
}
