/*
 * Holds a colour read as four bytes: one leading byte that is read and discarded, then blue, green
 * and red. Reserved always reports zero.
 */
using System.IO;
#nullable disable

[Option(Priority = 12)]
internal sealed class ColorRecord : RecordBase2
{
  private byte red;
  private byte green;
  private byte blue;

  public ColorRecord()
  {
  }

  public byte Red() => this.red;

  public void Red(byte value) => this.red = value;

  public byte Green() => this.green;

  public void Green(byte value) => this.green = value;

  public byte Blue() => this.blue;

  public void Blue(byte value) => this.blue = value;

  public byte Reserved() => 0;

  public override void ReadFrom(BinaryReader reader)
  {
    reader.ReadByte();
    this.Blue(reader.ReadByte());
    this.Green(reader.ReadByte());
    this.Red(reader.ReadByte());
  }
}
