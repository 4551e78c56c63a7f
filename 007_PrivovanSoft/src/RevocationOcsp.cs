/*
 * Wraps a byte array, rejecting null. GetCopy returns a clone each time, so callers cannot change
 * the stored bytes.
 */
using System;

internal sealed class RevocationOcsp
{
  private byte[] data;

  public RevocationOcsp(byte[] data)
  {
    if (data == null)
      throw new ArgumentNullException(EmbeddedStrings.GetString(-1351781550));
    this.data = data;
  }

  public byte[] GetCopy()
  {
    return (byte[]) this.data.Clone();
  }
}
