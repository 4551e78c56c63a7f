/*
 * Checks a password against the 16-bit hash stored in the file, then reverses a byte-wise
 * rotate-and-XOR scheme keyed by a 16-byte table. CheckPassword must succeed before Decrypt,
 * because it fills the table. The stream position m_offset is advanced by both Skip and Decrypt,
 * and it picks the table byte for each data byte.
 */
using System;

namespace cyvera.Encryption
{
	internal class DecrypterXOR : Decrypter
	{
		private uint m_offset;
		private string m_password;
		private byte[] m_encodeTable;

		public DecrypterXOR()
		{
			m_offset = 0;

			m_encodeTable = new byte[16];
		}

		private ushort ComputeHash(string s)
		{
			unchecked
			{
				byte[] data = Decrypter.UnicodeToAnsi(s);
				int len = data.Length;

				ushort hash = 0;
				for (int i = 0; i < len; i++)
				{
					// Each byte is shifted left by its position plus one, and bits 15 and up are
					// folded back down into 15 bits.
					uint val = ((uint)data[i]) << (i + 1);
					val = (val & 0x7FFF) | ((val & 0x3FFF8000) >> 15);
					hash ^= (ushort)val;
				}

				// The byte count is mixed in last, so the hash also depends on password length.
				hash = (ushort)(hash ^ len ^ 0xCE4B);

				return hash;
			}
		}

		private void InitEncodeTable(ushort password, string s)
		{
			byte[] t = {
					0xBB, 0xFF, 0xFF, 0xBA,
					0xFF, 0xFF, 0xB9, 0x80,
					0x00, 0xBE, 0x0F, 0x00,
					0xBF, 0x0F, 0x00, 0x00
				};

			byte[] data = Decrypter.UnicodeToAnsi(s);
			int len = data.Length;

			byte lo = (byte)(password & 0xFF);
			byte hi = (byte)((password >> 8) & 0xFF);

			// Passwords of 16 or more bytes fill the table alone, and shorter ones are padded from
			// t starting at their length.
			if (len > 16)
				len = 16;
			else
				Buffer.BlockCopy(t, 0, m_encodeTable, len, 16 - len);

			Buffer.BlockCopy(data, 0, m_encodeTable, 0, len);

			// The key from the file is XORed in, with its low byte at even positions and its high
			// byte at odd ones, and then each byte is rotated left by 2.
			for (int i = 0; i < 8; i++)
			{
				m_encodeTable[i * 2] ^= lo;
				m_encodeTable[i * 2 + 1] ^= hi;
			}

			for (int i = 0; i < 16; i++)
				m_encodeTable[i] = (byte)((m_encodeTable[i] << 2) | (m_encodeTable[i] >> 6));
		}

		public override int CheckPassword(byte[] data, string password)
		{
			int ret = 1;

			m_password = password;
			ushort hash = ComputeHash(m_password);

			ushort chash = 0;
			ushort pwd = 0;
			int dlen = data.Length;
			// A 4-byte record holds the key and then the hash, and longer records hold them at
			// offset 2. Shorter data returns -1001, a mismatch returns -1005 and success returns
			// 1.
			if (dlen == 4)
			{
				pwd = (ushort)(data[0] | (data[1] << 8));
				chash = (ushort)(data[2] | (data[3] << 8));
			}
			else if (dlen > 4)
			{
				pwd = (ushort)(data[2] | (data[3] << 8));
				chash = (ushort)(data[4] | (data[5] << 8));
			}
			else
			{
				ret = -1001;
			}

			if ((ret == 1) && (chash != hash))
				ret = -1005;

			if (ret == 1)
				InitEncodeTable(pwd, m_password);

			return ret;
		}

		public override void Skip(int count)
		{
			m_offset += (uint)count;
		}

		public override void Decrypt(byte[] data, int count)
		{
			if (count == 0) 
				return;

			// The start index is (m_offset + count) mod 16, so offset 0 with 4 bytes starts at
			// table entry 4.
			int index = (int)(m_offset + count) & 0x0F;

			for (int i = 0; i < count; i++)
			{
				byte b = data[i];
				b = (byte)(((b << 3) | (b >> 5)));
				data[i] = (byte)(b ^ m_encodeTable[index]);
				index = (index + 1) & 0x0F;
			}

			m_offset += (uint)count;
		}		

	}
}
