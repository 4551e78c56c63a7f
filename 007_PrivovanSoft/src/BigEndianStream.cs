/*
 * Reads and writes multi-byte numbers on a buffered file stream with the most significant byte
 * first, one byte at a time through the inherited WriteByte and ReadUnsignedByte. Floats and
 * doubles are turned into their raw bit patterns with BitConverter, then written or rebuilt the
 * same way as 32- and 64-bit integers. The four constructors forward to the matching base
 * constructor and then zero pageSize.
 */
using System;
using System.IO;
using System.Text;
#nullable disable

internal sealed class BigEndianStream : BufferedFileStream, BinaryStreamBase, BinaryStream, IBinaryWriter, IStreamSeek
{
  public BigEndianStream(FileInfo fileInfo, string mode, int bufferSize)
    : base(fileInfo, mode, bufferSize)
  {
    // pageSize is inherited from the base stream, and every constructor here sets it to zero after
    // the base has opened the file.
    this.pageSize = 0;
  }

  public BigEndianStream(FileInfo fileInfo, string mode)
    : base(fileInfo, mode)
  {
    this.pageSize = 0;
  }

  public BigEndianStream(string fileName, string mode, int bufferSize)
    : base(fileName, mode, bufferSize)
  {
    this.pageSize = 0;
  }

  public BigEndianStream(string fileName, string mode)
    : base(fileName, mode)
  {
    this.pageSize = 0;
  }

  public override void WriteInt32(int i)
  {
    this.WriteByte(ByteHelper.ShiftRightUnsigned(i, 8));
    this.WriteByte(i);
  }

  public override void WriteInt16(int i)
  {
    this.WriteByte(ByteHelper.ShiftRightUnsigned(i, 24));
    this.WriteByte(ByteHelper.ShiftRightUnsigned(i, 16));
    this.WriteByte(ByteHelper.ShiftRightUnsigned(i, 8));
    this.WriteByte(i);
  }

  /// <summary>
  /// Shifts run from 56 down to 0, so each WriteByte call gets the next byte in its low eight bits.
  /// For example, 0x0102030405060708 is written as 01 02 03 04 05 06 07 08.
  /// </summary>
  public override void WriteInt64(long i)
  {
    this.WriteByte((int) ByteHelper.ShiftRightUnsigned(i, 56));
    this.WriteByte((int) ByteHelper.ShiftRightUnsigned(i, 48));
    this.WriteByte((int) ByteHelper.ShiftRightUnsigned(i, 40));
    this.WriteByte((int) ByteHelper.ShiftRightUnsigned(i, 32));
    this.WriteByte((int) ByteHelper.ShiftRightUnsigned(i, 24));
    this.WriteByte((int) ByteHelper.ShiftRightUnsigned(i, 16));
    this.WriteByte((int) ByteHelper.ShiftRightUnsigned(i, 8));
    this.WriteByte((int) i);
  }

  /// <summary>
  /// GetBytes and ToInt32 both use the machine's byte order, so num holds the exact IEEE bits. For
  /// example, 1.0f gives 0x3F800000 and writes 3F 80 00 00.
  /// </summary>
  public override void WriteFloat(float f)
  {
    int num = BitConverter.ToInt32(BitConverter.GetBytes(f), 0);
    this.WriteByte(ByteHelper.ShiftRightUnsigned(num, 24));
    this.WriteByte(ByteHelper.ShiftRightUnsigned(num, 16));
    this.WriteByte(ByteHelper.ShiftRightUnsigned(num, 8));
    this.WriteByte(num);
  }

  public override void WriteDouble(double f)
  {
    long int64 = BitConverter.ToInt64(BitConverter.GetBytes(f), 0);
    this.WriteByte((int) ByteHelper.ShiftRightUnsigned(int64, 56));
    this.WriteByte((int) ByteHelper.ShiftRightUnsigned(int64, 48));
    this.WriteByte((int) ByteHelper.ShiftRightUnsigned(int64, 40));
    this.WriteByte((int) ByteHelper.ShiftRightUnsigned(int64, 32));
    this.WriteByte((int) ByteHelper.ShiftRightUnsigned(int64, 24));
    this.WriteByte((int) ByteHelper.ShiftRightUnsigned(int64, 16));
    this.WriteByte((int) ByteHelper.ShiftRightUnsigned(int64, 8));
    this.WriteByte((int) int64);
  }

  /// <summary>
  /// C# evaluates operands left to right, so the first byte read becomes the high byte. The cast to
  /// short makes FF FF read as -1.
  /// </summary>
  public override short ReadInt16() => (short) (this.ReadUnsignedByte() << 8 | this.ReadUnsignedByte());

  /// <summary>
  /// Returns int rather than short, so FF FF reads as 65535.
  /// </summary>
  public override int ReadUInt16() => this.ReadUnsignedByte() << 8 | this.ReadUnsignedByte();

  public override int ReadInt32()
  {
    return this.ReadUnsignedByte() << 24 | this.ReadUnsignedByte() << 16 | this.ReadUnsignedByte() << 8 | this.ReadUnsignedByte();
  }

  public override long ReadUInt32()
  {
    return (long) (this.ReadUnsignedByte() << 24 | this.ReadUnsignedByte() << 16 | this.ReadUnsignedByte() << 8 | this.ReadUnsignedByte());
  }

  /// <summary>
  /// Each byte is widened to long before shifting, because an int shift by 32 or more would wrap
  /// the shift count.
  /// </summary>
  public override long ReadInt64()
  {
    return (long) this.ReadUnsignedByte() << 56 | (long) this.ReadUnsignedByte() << 48 | (long) this.ReadUnsignedByte() << 40 | (long) this.ReadUnsignedByte() << 32 | (long) this.ReadUnsignedByte() << 24 | (long) this.ReadUnsignedByte() << 16 | (long) this.ReadUnsignedByte() << 8 | (long) this.ReadUnsignedByte();
  }

  /// <summary>
  /// The int built from four big-endian bytes goes through GetBytes and ToSingle in the same
  /// machine order, so the bit pattern reaches the float unchanged.
  /// </summary>
  public override float ReadFloat()
  {
    return BitConverter.ToSingle(BitConverter.GetBytes(this.ReadUnsignedByte() << 24 | this.ReadUnsignedByte() << 16 | this.ReadUnsignedByte() << 8 | this.ReadUnsignedByte()), 0);
  }

  public override double ReadDouble()
  {
    return BitConverter.ToDouble(BitConverter.GetBytes((long) this.ReadUnsignedByte() << 56 | (long) this.ReadUnsignedByte() << 48 | (long) this.ReadUnsignedByte() << 40 | (long) this.ReadUnsignedByte() << 32 | (long) this.ReadUnsignedByte() << 24 | (long) this.ReadUnsignedByte() << 16 | (long) this.ReadUnsignedByte() << 8 | (long) this.ReadUnsignedByte()), 0);
  }

  /// <summary>
  /// Adds a fixed embedded suffix to the base description.
  /// </summary>
  public override string ToString() => base.ToString() + EmbeddedStrings.GetString(-1351893938);
}
