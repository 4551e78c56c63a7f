/*
 * Growable char array used like a string builder: count tracks the used prefix, and the array
 * doubles when an append or insert needs more room. Every bulk copy goes through Buffer.BlockCopy,
 * which works in bytes.
 */
#nullable disable
using System;

#nullable enable
internal sealed class CharBuffer
{
  private char[] buffer;
  private int count;

  public CharBuffer(int capacity)
  {
    // A floor of 16 keeps the doubling in EnsureCapacity from starting at zero; e.g. capacity 5
    // gives 16.
    this.buffer = new char[Math.Max(16 /*0x10*/, capacity)];
    this.count = 0;
  }

  public CharBuffer()
    : this(16 /*0x10*/)
  {
  }

  public CharBuffer(char value)
    : this()
  {
    this.Append(value);
  }

  public CharBuffer(char[] value)
    : this()
  {
    this.Append(value);
  }

  /// <summary>
  /// Reads the array without checking count, so an index between count and capacity returns a
  /// leftover char instead of failing.
  /// </summary>
  public char this[int index] => this.buffer[index];

  public int GetCount() => this.count;

  public int GetCapacity() => this.buffer.Length;

  /// <summary>
  /// Returns the live array, not a copy; only the first GetCount() chars are valid, and later
  /// growth swaps in a new array.
  /// </summary>
  public char[] GetBuffer() => this.buffer;

  public void Append(char value)
  {
    this.EnsureCapacity(this.count + 1);
    this.buffer[this.count] = value;
    ++this.count;
  }

  public void Append(char[] value)
  {
    this.EnsureCapacity(this.count + value.Length);
    // BlockCopy takes byte offsets and lengths, hence every char figure here and below is doubled.
    Buffer.BlockCopy(value, 0, this.buffer, this.count * 2, value.Length * 2);
    this.count += value.Length;
  }

  public void Append(string value) => this.Append(value.ToCharArray());

  public void Append(CharBuffer value)
  {
    this.EnsureCapacity(this.count + value.GetCount());
    Buffer.BlockCopy(value.GetBuffer(), 0, this.buffer, this.count * 2, value.GetCount() * 2);
    this.count += value.GetCount();
  }

  public void AppendRange(CharBuffer value, int start, int length)
  {
    this.EnsureCapacity(this.count + length);
    Buffer.BlockCopy(value.GetBuffer(), start * 2, this.buffer, this.count * 2, length * 2);
    this.count += length;
  }

  public void InsertChar(int position, char value)
  {
    this.EnsureCapacity(this.count + 1);
    for (int index = this.count; index >= position + 1; --index)
      this.buffer[index] = this.buffer[index - 1];
    this.buffer[position] = value;
    ++this.count;
  }

  public void InsertChars(int position, char[] value)
  {
    int length = value.Length;
    this.EnsureCapacity(this.count + length);
    // Moves the tail right by length, starting from the back so nothing is overwritten before it
    // moves; e.g. count 5, position 2, length 3 copies 4→7, 3→6, 2→5.
    for (int index = this.count + length - 1; index >= position + length; --index)
      this.buffer[index] = this.buffer[index - length];
    Buffer.BlockCopy(value, 0, this.buffer, position * 2, length * 2);
    this.count += length;
  }

  public void InsertBuffer(int position, CharBuffer value)
  {
    int num = value.GetCount();
    this.EnsureCapacity(this.count + num);
    for (int index = this.count + num - 1; index >= position + num; --index)
      this.buffer[index] = this.buffer[index - num];
    Buffer.BlockCopy(value.GetBuffer(), 0, this.buffer, position * 2, num * 2);
    this.count += num;
  }

  public void RemoveRange(int start, int length)
  {
    Buffer.BlockCopy(this.buffer, (start + length) * 2, this.buffer, start * 2, (this.count - start - length) * 2);
    this.count -= length;
  }

  public void EnsureCapacity(int capacity)
  {
    if (capacity <= this.buffer.Length)
      return;
    int length;
    // Doubles until the request fits; e.g. 16 slots and a request for 40 go to 32, then 64.
    for (length = this.buffer.Length; length < capacity; length <<= 1)
    {
    }
    char[] buffer = this.buffer;
    this.buffer = new char[length];
    Buffer.BlockCopy(buffer, 0, this.buffer, 0, buffer.Length * 2);
  }

  /// <summary>
  /// Keeps the array and its capacity; only count resets.
  /// </summary>
  public void Clear() => this.count = 0;

  public override string ToString() => new string(this.buffer, 0, this.count);
}
