/// <summary>
/// Computes an Adler-32 checksum incrementally. Update unpacks the running value into its two
/// 16-bit sums, adds each byte of the range, and packs the reduced sums back. The result is fed
/// into the next call, starting from 1, and a null buffer yields 1.
/// </summary>
internal sealed class Adler32 {

	// Fields
	private static readonly uint Base = 65521;
	/// <summary>
	/// Bytes summed before reducing modulo Base, so the unreduced sums stay within 32 bits.
	/// </summary>
	private static readonly int MaxBlock = 5552;
	// Methods

	public static uint Update(uint adler, byte[] buffer, int offset, int length) {
		if (buffer == null) {
			return 1;
		}
		// The low half is the plain byte sum; the high half is the sum of those running low
		// values.
		uint low = adler & 65535;
		uint high = adler >> 16 & 65535;
		while (length > 0) {
			int count = length < MaxBlock ? length : MaxBlock;
			length -= count;
			for (; count >= 16; count -= 16) {
				low += buffer[offset++];
				high += low;
				low += buffer[offset++];
				high += low;
				low += buffer[offset++];
				high += low;
				low += buffer[offset++];
				high += low;
				low += buffer[offset++];
				high += low;
				low += buffer[offset++];
				high += low;
				low += buffer[offset++];
				high += low;
				low += buffer[offset++];
				high += low;
				low += buffer[offset++];
				high += low;
				low += buffer[offset++];
				high += low;
				low += buffer[offset++];
				high += low;
				low += buffer[offset++];
				high += low;
				low += buffer[offset++];
				high += low;
				low += buffer[offset++];
				high += low;
				low += buffer[offset++];
				high += low;
				low += buffer[offset++];
				high += low;
			}
			if (count != 0) {
				do {
					low += buffer[offset++];
					high += low;
				} while ((count = count - 1) != 0);
			}
			low %= Base;
			high %= Base;
		}
		// The sums are repacked in the same layout they were read from, so the result can be
		// passed straight back in as adler.
		return high << 16 | low;
	}
}
