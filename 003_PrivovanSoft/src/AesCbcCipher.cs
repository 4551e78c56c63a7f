/*
 * Wraps the BouncyCastle AES engine in CBC mode to encrypt or decrypt whole blocks without
 * padding. A constructor fixes the direction and key, and optionally an IV. Transform then runs
 * the data block by block through that one cipher instance, so the CBC chaining carries over from
 * one call to the next.
 */
using System.IO;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Modes;
using Org.BouncyCastle.Crypto.Parameters;

internal sealed class AesCbcCipher
{
	private IBlockCipher cipher;

	public AesCbcCipher(bool forEncryption, byte[] key)
	{
		IBlockCipher engine = new AesFastEngine();
		cipher = new CbcBlockCipher(engine);
		KeyParameter keyParameter = new KeyParameter(key);
		cipher.Init(forEncryption, keyParameter);
	}

	public AesCbcCipher(bool forEncryption, byte[] key, byte[] iv)
	{
		IBlockCipher engine = new AesFastEngine();
		cipher = new CbcBlockCipher(engine);
		ParametersWithIV aParametersWithIV = new ParametersWithIV(new KeyParameter(key), iv);
		cipher.Init(forEncryption, aParametersWithIV);
	}

	public byte[] Transform(byte[] input, int offset, int length)
	{
		// The input must be a whole number of blocks. For AES a block is 16 bytes, so 32 bytes
		// makes two ProcessBlock calls and 20 bytes throws.
		if (length % cipher.GetBlockSize() != 0)
		{
			throw new IOException(StringTable.Z(-1807015962) + length);
		}
		byte[] array = new byte[length];
		int num = 0;
		while (length > 0)
		{
			cipher.ProcessBlock(input, offset, array, num);
			length -= cipher.GetBlockSize();
			num += cipher.GetBlockSize();
			offset += cipher.GetBlockSize();
		}
		return array;
	}
}
