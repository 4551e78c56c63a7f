/// <summary>
/// Used for RC4 encryption and decryption.
/// </summary>
internal sealed class Rc4Cipher
{
	/// <summary>
	/// State counter
	/// </summary>
	private int x;

	/// <summary>
	/// state variable
	/// </summary>
	private int y;

	/// <summary>
	/// 256-byte S array.
	/// </summary>
	private byte[] state = new byte[256];

	/// <summary>
	/// Construction.
	/// </summary>
	public Rc4Cipher()
	{
	}

	/// <summary>
	/// Sets up the S array as defined in RC4 cryptography.
	/// </summary>
	/// <param name="key">
	/// The key to calculate the array from.
	/// </param>
	public void InitializeKey(byte[] key)
	{
		// The key must be non-empty: a zero length makes the modulo in the schedule divide by
		// zero.
		ScheduleKey(key, 0, key.Length);
	}

	/// <summary>
	/// Sets up the S array as defined in RC4 cryptography.
	/// </summary>
	/// <param name="key">
	/// The key to calculate the array from.
	/// </param>
	/// <param name="offset">
	/// The beginning point in the key.
	/// </param>
	/// <param name="length">
	/// The number of key bytes to use.
	/// </param>
	public void ScheduleKey(byte[] key, int offset, int length)
	{
		int i;
		int keyIndex = 0;
		int j = 0;
		// Starts from the identity permutation, then swaps it by key bytes; the counters are reset
		// so each new key restarts the keystream.
		for (i = 0; i < 256; i++)
		{
			state[i] = (byte)i;
		}
		x = 0;
		y = 0;
		for (i = 0; i < 256; i++)
		{
			// Key bytes cycle from offset, so a 5-byte key is reused about 51 times over the 256
			// rounds; offset plus length must stay inside the key array.
			j = key[keyIndex + offset] + state[i] + j & 0xFF;
			byte b = state[i];
			state[i] = state[j];
			state[j] = b;
			keyIndex = (keyIndex + 1) % length;
		}
	}

	/// <summary>
	/// Transforms a sector of data.
	/// </summary>
	/// <param name="source">
	/// The array to read from.
	/// </param>
	/// <param name="offset">
	/// The beginning point in the array.
	/// </param>
	/// <param name="count">
	/// The number of bytes to transform.
	/// </param>
	/// <param name="destination">
	/// The array to write the transformed information.
	/// </param>
	/// <param name="destinationOffset">
	/// The beginning point in the destination array.
	/// </param>
	public void TransformBlock(byte[] source, int offset, int count, byte[] destination, int destinationOffset)
	{
		// The cipher state carries across calls, so splitting data into several calls gives the
		// same output as one call over the whole of it.
		int end = count + offset;
		for (int i = offset; i < end; i++)
		{
			x = x + 1 & 0xFF;
			y = state[x] + y & 0xFF;
			byte b = state[x];
			state[x] = state[y];
			state[y] = b;
			// Encryption and decryption are the same XOR; running the same key twice over the
			// output restores the input.
			destination[i - offset + destinationOffset] = (byte)(source[i] ^ state[(state[x] + state[y]) & 0xFF]);
		}
	}

	/// <summary>
	/// Transforms a sector of data in place.
	/// </summary>
	/// <param name="data">
	/// Data array to read from and write to.
	/// </param>
	/// <param name="offset">
	/// Beginning point in the data array.
	/// </param>
	/// <param name="count">
	/// The number of bytes to transform.
	/// </param>
	public void TransformRangeInPlace(byte[] data, int offset, int count)
	{
		// In-place use is sound because each byte is read before its slot is written.
		TransformBlock(data, offset, count, data, offset);
	}

	/// <summary>
	/// Transforms an entire data array.
	/// </summary>
	/// <param name="source">
	/// The data array to read from.
	/// </param>
	/// <param name="destination">
	/// The destination array.
	/// </param>
	public void Transform(byte[] source, byte[] destination)
	{
		TransformBlock(source, 0, source.Length, destination, 0);
	}

	/// <summary>
	/// Transforms an entire data array.
	/// </summary>
	/// <param name="data">
	/// The data array to read from and write to.
	/// </param>
	public void TransformInPlace(byte[] data)
	{
		TransformBlock(data, 0, data.Length, data, 0);
	}
}
