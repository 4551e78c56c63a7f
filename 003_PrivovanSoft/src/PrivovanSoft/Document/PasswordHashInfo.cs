/*
 * Holds a password's algorithm settings and its Base64 hash and salt. SetPassword computes the
 * hash as an iterated SHA-1 over a random salt and the UTF-16 password, and Reset clears every
 * field to empty values. The public fields are plain data that Clone copies one by one.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace PrivovanSoft.Document
{
	internal sealed class PasswordHashInfo
	{
		public string hashAlgorithm;

		public string keyDerivation;

		public string cipher;

		public int version;

		public int iterations;

		public string hash;

		public string salt;

		public PasswordHashInfo()
		{
			this.Reset();
		}

		/// <summary>
		/// Two random bytes are drawn for each output byte, and the first is kept only when the
		/// second is nonzero, so about 1 draw in 256 is discarded.
		/// </summary>
		private byte[] GenerateRandomBytes(int count)
		{
			byte[] bytes = new byte[count];
			byte[] pair = new byte[2];
			RandomNumberGenerator randomNumberGenerator = RandomNumberGenerator.Create();
			int i = 0;
			while (i < count)
			{
				randomNumberGenerator.GetBytes(pair);
				if (pair[1] == 0)
				{
					continue;
				}
				bytes[i] = pair[0];
				i++;
			}
			return bytes;
		}

		private byte[] Concat(byte[] first, byte[] second)
		{
			byte[] joined = new byte[first.Length + second.Length];
			Buffer.BlockCopy(first, 0, joined, 0, first.Length);
			Buffer.BlockCopy(second, 0, joined, first.Length, second.Length);
			return joined;
		}

		public bool HasHash()
		{
			return !string.IsNullOrEmpty(this.hash);
		}

		public void Reset()
		{
			this.hashAlgorithm = string.Empty;
			this.keyDerivation = string.Empty;
			this.cipher = string.Empty;
			this.version = 0;
			this.iterations = 0;
			this.hash = string.Empty;
			this.salt = string.Empty;
		}

		public void SetPassword(string password)
		{
			// A null or empty password clears every field instead of being hashed.
			if (string.IsNullOrEmpty(password))
			{
				this.Reset();
				return;
			}
			// More than 15 characters is rejected before any field changes.
			if (password.Length > 15)
			{
				throw new ArgumentException(StringTable.Z(-1806950441));
			}
			this.hashAlgorithm = StringTable.Z(-1806950624);
			this.keyDerivation = StringTable.Z(-1806852071);
			this.cipher = StringTable.Z(-1806950638);
			this.version = 4;
			// This records the same count that the loop below uses; changing one without the other
			// leaves the stored count out of step with the hash.
			this.iterations = 100000;
			// 15 salt bytes encode to a 20-character Base64 string.
			byte[] saltBytes = this.GenerateRandomBytes(15);
			this.salt = Convert.ToBase64String(saltBytes);
			byte[] digest = this.Concat(saltBytes, Encoding.Unicode.GetBytes(password));
			SHA1 sha = SHA1.Create();
			try
			{
				// The first digest covers the salt followed by the password bytes. Each of the
				// 100000 rounds then hashes the previous 20-byte digest followed by the round
				// number as 4 little-endian bytes; round 258, for example, appends 02 01 00 00.
				digest = sha.ComputeHash(digest);
				byte[] roundIndex = new byte[4];
				for (int i = 0; i < 100000; i++)
				{
					roundIndex[0] = (byte)i;
					roundIndex[1] = (byte)(i >> 8);
					roundIndex[2] = (byte)(i >> 16);
					roundIndex[3] = (byte)(i >> 24);
					digest = this.Concat(digest, roundIndex);
					digest = sha.ComputeHash(digest);
				}
			}
			finally
			{
				if (sha != null)
				{
					((IDisposable)sha).Dispose();
				}
			}
			this.hash = Convert.ToBase64String(digest);
		}

		public PasswordHashInfo Clone()
		{
			return new PasswordHashInfo
			{
				hashAlgorithm = this.hashAlgorithm,
				keyDerivation = this.keyDerivation,
				cipher = this.cipher,
				version = this.version,
				iterations = this.iterations,
				hash = this.hash,
				salt = this.salt
			};
		}
	}
}
