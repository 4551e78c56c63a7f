/// <summary>
/// Computes an Adler-32 checksum incrementally. The running value keeps a byte sum in its low 16
/// bits and a sum of those sums in its high 16 bits, both modulo 65521. Update unpacks them and
/// adds bytes in blocks of at most 5552, sixteen per unrolled pass and then the remainder. It
/// reduces both sums after each block and repacks them. A null buffer yields 1, the Adler-32 start
/// value. Starting from 1, the single byte 97 gives low 98 and high 98, so the result is
/// 0x00620062.
/// </summary>
internal sealed class Adler32Checksum
{
	public Adler32Checksum()
	{
	}

	private static int modulus = 65521;

	private static int maxBlock = 5552;

	internal static long Update(long adler, byte[] buffer, int offset, int count)
	{
		if (buffer == null)
		{
			return 1L;
		}
		long low = adler & 0xFFFF;
		long high = (adler >> 16) & 0xFFFF;
		while (count > 0)
		{
			int chunk = ((count < maxBlock) ? count : maxBlock);
			count -= chunk;
			while (chunk >= 16)
			{
				low += buffer[offset++] & 0xFF;
				high += low;
				low += buffer[offset++] & 0xFF;
				high += low;
				low += buffer[offset++] & 0xFF;
				high += low;
				low += buffer[offset++] & 0xFF;
				high += low;
				low += buffer[offset++] & 0xFF;
				high += low;
				low += buffer[offset++] & 0xFF;
				high += low;
				low += buffer[offset++] & 0xFF;
				high += low;
				low += buffer[offset++] & 0xFF;
				high += low;
				low += buffer[offset++] & 0xFF;
				high += low;
				low += buffer[offset++] & 0xFF;
				high += low;
				low += buffer[offset++] & 0xFF;
				high += low;
				low += buffer[offset++] & 0xFF;
				high += low;
				low += buffer[offset++] & 0xFF;
				high += low;
				low += buffer[offset++] & 0xFF;
				high += low;
				low += buffer[offset++] & 0xFF;
				high += low;
				low += buffer[offset++] & 0xFF;
				high += low;
				chunk -= 16;
			}
			if (chunk != 0)
			{
				int remaining;
				do
				{
					low += buffer[offset++] & 0xFF;
					high += low;
					remaining = chunk - 1;
					chunk = remaining;
				}
				while (remaining != 0);
			}
			low %= modulus;
			high %= modulus;
		}
		return (high << 16) | low;
	}
}
