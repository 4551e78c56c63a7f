/*
 * Transforms 8-byte blocks with a 32-round Feistel network keyed by eight 32-bit words read from
 * the key. Each round adds a key word to one half modulo 2^32, passes the sum through four
 * byte-indexed tables built from eight 4-bit substitution boxes, and XORs the result into the
 * other half. T1Fgu handles one block, and egy selects one of two key orders that are exact
 * reverses of each other.
 */
using System;
using System.Security.Cryptography;

[System.Runtime.InteropServices.ComVisible(true)]
sealed class SymmetricBlockTransform : T1
{
	private static readonly byte[] SBox1
	  = {
	  0x01, 0x0F, 0x0D, 0x00, 0x05, 0x07, 0x0A, 0x04,
	  0x09, 0x02, 0x03, 0x0E, 0x06, 0x0B, 0x08, 0x0C
	};
	private static readonly byte[] SBox2 = {
	  0x0D, 0x0B, 0x04, 0x01, 0x03, 0x0F, 0x05, 0x09,
	  0x00, 0x0A, 0x0E, 0x07, 0x06, 0x08, 0x02, 0x0C
	};
	private static readonly byte[] SBox3 = {
	  0x04, 0x0B, 0x0A, 0x00, 0x07, 0x02, 0x01, 0x0D,
	  0x03, 0x06, 0x08, 0x05, 0x09, 0x0C, 0x0F, 0x0E
	};
	private static readonly byte[] SBox4 = {
	  0x06, 0x0C, 0x07, 0x01, 0x05, 0x0F, 0x0D, 0x08,
	  0x04, 0x0A, 0x09, 0x0E, 0x00, 0x03, 0x0B, 0x02
	};
	private static readonly byte[] SBox5 = {
	  0x07, 0x0D, 0x0A, 0x01, 0x00, 0x08, 0x09, 0x0F,
	  0x0E, 0x04, 0x06, 0x0C, 0x0B, 0x02, 0x05, 0x03
	};
	private static readonly byte[] SBox6 = {
	  0x05, 0x08, 0x01, 0x0D, 0x0A, 0x03, 0x04, 0x02,
	  0x0E, 0x0F, 0x0C, 0x07, 0x06, 0x00, 0x09, 0x0B
	};
	private static readonly byte[] SBox7 = {
	  0x0E, 0x0B, 0x04, 0x0C, 0x06, 0x0D, 0x0F, 0x0A,
	  0x02, 0x03, 0x08, 0x01, 0x00, 0x07, 0x05, 0x09
	};
	private static readonly byte[] SBox8 = {
	  0x04, 0x0A, 0x09, 0x02, 0x0D, 0x08, 0x00, 0x0E,
	  0x06, 0x0B, 0x01, 0x0C, 0x07, 0x0F, 0x05, 0x03
	};

	#region #Precalculated# pbox tables
	/// <summary>
	/// Each 256-entry table maps one byte of the round input. The byte's high nibble goes through
	/// one S-box and its low nibble through another, and both results are placed where a per-nibble
	/// substitution followed by an 11-bit left rotation would put them.
	/// </summary>
	static uint[] Table3 = new uint[1 << 8],
	   Table2 = new uint[1 << 8],
	   Table1 = new uint[1 << 8],
	   Table0 = new uint[1 << 8];
	#endregion

	private static readonly int BlockBits;
	private static readonly int BlockBytes;

	static SymmetricBlockTransform()
	{
		int kk = 0;
		for ( int x0 = 0; x0 < 16; x0++ ) {
			uint m3, m2, m1, m0;
			m3 = (uint)SBox7[x0] << 0x0F;
			m2 = (uint)SBox5[x0] << 0x17;
			m1 = (uint)SBox3[x0];
			// A nibble at bits 20 to 23 rotated left by 11 lands on bits 31, 0, 1 and 2, so this
			// S-box value is rotated right by one instead of shifted.
			m1 = ((m1 & 1) << 31) | (m1 >> 1);
			m0 = (uint)SBox1[x0] << 0x07;
			for ( int x1 = 0; x1 < 16; x1++ ) {
				// kk equals x0 * 16 + x1. For an input byte of 0x3A, x0 is 3 and x1 is 10, so
				// Table0 combines SBox7[3] at bit 15 with SBox8[10] at bit 11.
				Table0[kk] = m3 | (uint)SBox8[x1] << 0x0B;
				Table1[kk] = m2 | (uint)SBox6[x1] << 0x13;
				Table2[kk] = m1 | (uint)SBox4[x1] << 0x1B;
				Table3[kk++] = m0 | (uint)SBox2[x1] << 0x03;
			}
		}
		BlockBits = 64;
		BlockBytes = BlockBits / 8;
	}

	private uint[] keyWords;

	/// <summary>
	/// The key's bit length must equal the algorithm's KeySize, for example 32 bytes for a KeySize
	/// of 256; the loop then reads 32 bytes as eight little-endian words.
	/// </summary>
	public SymmetricBlockTransform(Symmetric256Algorithm symmetricAlgorithm, bool encryption, byte[] key, byte[] iv)
	  : base(symmetricAlgorithm, encryption, iv)
	{
		if ((key.Length << 3) != symmetricAlgorithm.KeySize) {
			throw new ArgumentException(
			  EmbeddedStrings.GetString(-1351797166));
		}
		keyWords = new uint[8];
		for ( int i = 0, j = 0; i < 8; i++, j += 4 ) {
			keyWords[i] = (uint)(key[j] | (key[j + 1] << 8) |
			  (key[j + 2] << 16) | (key[j + 3] << 24));
		}
	}

	public void Release()
	{
		((IDisposable)this).Dispose();
	}

	/// <summary>
	/// Reads the first 8 bytes of d as two little-endian halves and writes the transformed halves
	/// to r in the same byte order.
	/// </summary>
	protected override void T1Fgu( byte[] d, byte[] r )
	{
		uint left = (uint)(d[0] | (d[1] << 8) | (d[2] << 16) | (d[3] << 24));
		uint right = (uint)(d[4] | (d[5] << 8) | (d[6] << 16) | (d[7] << 24));
		ProcessWords( ref left, ref right, keyWords );
		r[0] = (byte)left; r[1] = (byte)(left >> 8);
		r[2] = (byte)(left >> 16); r[3] = (byte)(left >> 24);
		r[4] = (byte)right; r[5] = (byte)(right >> 8);
		r[6] = (byte)(right >> 16); r[7] = (byte)(right >> 24);
	}

	/// <summary>
	/// The iv parameter receives the key words. Each line performs two rounds, and each round uses
	/// the half just updated, so their order matters. The egy branch uses words 0 to 7 three times
	/// and then 7 to 0; the other branch uses exactly that sequence backward.
	/// </summary>
	internal void ProcessWords( ref uint left, ref uint right, uint[] iv )
	{
		if ( egy ) {
			left ^= RoundFunction( right + iv[0] ); right ^= RoundFunction( left + iv[1] );
			left ^= RoundFunction( right + iv[2] ); right ^= RoundFunction( left + iv[3] );
			left ^= RoundFunction( right + iv[4] ); right ^= RoundFunction( left + iv[5] );
			left ^= RoundFunction( right + iv[6] ); right ^= RoundFunction( left + iv[7] );
			left ^= RoundFunction( right + iv[0] ); right ^= RoundFunction( left + iv[1] );
			left ^= RoundFunction( right + iv[2] ); right ^= RoundFunction( left + iv[3] );
			left ^= RoundFunction( right + iv[4] ); right ^= RoundFunction( left + iv[5] );
			left ^= RoundFunction( right + iv[6] ); right ^= RoundFunction( left + iv[7] );
			left ^= RoundFunction( right + iv[0] ); right ^= RoundFunction( left + iv[1] );
			left ^= RoundFunction( right + iv[2] ); right ^= RoundFunction( left + iv[3] );
			left ^= RoundFunction( right + iv[4] ); right ^= RoundFunction( left + iv[5] );
			left ^= RoundFunction( right + iv[6] ); right ^= RoundFunction( left + iv[7] );
			left ^= RoundFunction( right + iv[7] ); right ^= RoundFunction( left + iv[6] );
			left ^= RoundFunction( right + iv[5] ); right ^= RoundFunction( left + iv[4] );
			left ^= RoundFunction( right + iv[3] ); right ^= RoundFunction( left + iv[2] );
			left ^= RoundFunction( right + iv[1] ); right ^= RoundFunction( left + iv[0] );
		} else {
			left ^= RoundFunction( right + iv[0] ); right ^= RoundFunction( left + iv[1] );
			left ^= RoundFunction( right + iv[2] ); right ^= RoundFunction( left + iv[3] );
			left ^= RoundFunction( right + iv[4] ); right ^= RoundFunction( left + iv[5] );
			left ^= RoundFunction( right + iv[6] ); right ^= RoundFunction( left + iv[7] );
			left ^= RoundFunction( right + iv[7] ); right ^= RoundFunction( left + iv[6] );
			left ^= RoundFunction( right + iv[5] ); right ^= RoundFunction( left + iv[4] );
			left ^= RoundFunction( right + iv[3] ); right ^= RoundFunction( left + iv[2] );
			left ^= RoundFunction( right + iv[1] ); right ^= RoundFunction( left + iv[0] );
			left ^= RoundFunction( right + iv[7] ); right ^= RoundFunction( left + iv[6] );
			left ^= RoundFunction( right + iv[5] ); right ^= RoundFunction( left + iv[4] );
			left ^= RoundFunction( right + iv[3] ); right ^= RoundFunction( left + iv[2] );
			left ^= RoundFunction( right + iv[1] ); right ^= RoundFunction( left + iv[0] );
			left ^= RoundFunction( right + iv[7] ); right ^= RoundFunction( left + iv[6] );
			left ^= RoundFunction( right + iv[5] ); right ^= RoundFunction( left + iv[4] );
			left ^= RoundFunction( right + iv[3] ); right ^= RoundFunction( left + iv[2] );
			left ^= RoundFunction( right + iv[1] ); right ^= RoundFunction( left + iv[0] );
		}

		// Final Swap
		uint temp = left;
		// Because the halves are swapped at the end, running the reversed key sequence on the
		// output returns the original input.
		left = right; right = temp;
	}

	private uint RoundFunction( uint R )
	{
		// The four tables fill disjoint bit ranges, so OR combines them without overlap; on a
		// uint, >>> acts the same as >>.
		return Table0[(R & 0xFF)] | Table1[(R >>> 0x08) & 0xFF]
		  | Table2[(R >>> 0x10) & 0xFF] | Table3[R >>> 0x18];
	}
}
