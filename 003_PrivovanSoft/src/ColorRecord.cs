/*
 * Holds one colour as three bytes and moves it to and from a binary stream as a four-byte entry:
 * red, green, blue, then a reserved byte. ReadFrom and WriteTo use the same order.
 * AppendDescription adds one labelled line per byte after the base description.
 */
using System.IO;
using System.Text;

#nullable disable

[Record(C = 4)]
internal sealed class ColorRecord : Describable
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
    this.Red(reader.ReadByte());
    this.Green(reader.ReadByte());
    this.Blue(reader.ReadByte());
    // The fourth byte is read so the stream moves past the whole entry, but its value is dropped.
    reader.ReadByte();
  }

  public override void WriteTo(BinaryWriter writer)
  {
    writer.Write(this.Red());
    writer.Write(this.Green());
    writer.Write(this.Blue());
    // Reserved always returns 0, so the fourth byte written is 0 whatever was read.
    writer.Write(this.Reserved());
  }

  public override void AppendDescription(StringBuilder builder)
  {
    base.AppendDescription(builder);
    builder.AppendLine(StringTable.Z(-1807013729) /*0x934F91E7*/ + this.Red().ToString());
    builder.AppendLine(StringTable.Z(-1807013714) /*0x934F91F6*/ + this.Green().ToString());
    builder.AppendLine(StringTable.Z(-1807013701) /*0x934F91FB*/ + this.Blue().ToString());
    builder.AppendLine(StringTable.Z(-1807013572) /*0x934F927C*/ + this.Reserved().ToString());
  }
}
