/// <summary>
/// Computes an Adler-32 running checksum over a byte range, continuing from a previously returned
/// value.
/// </summary>
internal sealed class Checksummer
{
  public Checksummer()
  {
  }

  /// <summary>
  /// Pass 1 as adler to start a new checksum; a null buffer returns 1, the Adler-32 starting value,
  /// and discards the value passed in.
  /// </summary>
  internal long Update(long adler, byte[] buffer, int offset, int length)
  {
    if (buffer == null)
    {
      return 1L;
    }

    // The low half is the running sum of the bytes and the high half is the sum of those running
    // sums.
    var low = adler & 0xffff;
    var high = adler >> 16 & 0xffff;

    while (length > 0)
    {
      // The sums are reduced modulo 65521 once per run of at most 5552 bytes, not after every
      // byte.
      var chunk = length < 5552 ? length : 5552;
      length -= chunk;

      // The loop takes 16 bytes per pass; the do-while below adds any bytes left over in the run.
      for (; chunk >= 16; chunk -= 16)
      {
        low += buffer[offset++] & 0xff;
        high += low;
        low += buffer[offset++] & 0xff;
        high += low;
        low += buffer[offset++] & 0xff;
        high += low;
        low += buffer[offset++] & 0xff;
        high += low;
        low += buffer[offset++] & 0xff;
        high += low;
        low += buffer[offset++] & 0xff;
        high += low;
        low += buffer[offset++] & 0xff;
        high += low;
        low += buffer[offset++] & 0xff;
        high += low;
        low += buffer[offset++] & 0xff;
        high += low;
        low += buffer[offset++] & 0xff;
        high += low;
        low += buffer[offset++] & 0xff;
        high += low;
        low += buffer[offset++] & 0xff;
        high += low;
        low += buffer[offset++] & 0xff;
        high += low;
        low += buffer[offset++] & 0xff;
        high += low;
        low += buffer[offset++] & 0xff;
        high += low;
        low += buffer[offset++] & 0xff;
        high += low;
      }

      if (chunk != 0)
      {
        do
        {
          low += buffer[offset++] & 0xff;
          high += low;
        }
        while (--chunk != 0);
      }

      low %= 65521L;
      high %= 65521L;
    }

    // Example: the single byte 0x61 starting from adler 1 gives low 98 and high 98, so the result
    // is 0x00620062.
    return high << 16 | low;
  }
}
