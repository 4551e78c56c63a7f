/*
 * Record of type EMR_SETTEXTCOLOR whose body is a ColorData, created empty and then filled from
 * the reader.
 */
using System.IO;

[Record(y = RecordType.EMR_SETTEXTCOLOR, U = 12u)] sealed class ContentRecord : RecordBase5
{
    private ColorData body;

    public ContentRecord() => Body(new ColorData());

    public ColorData Body() => body;
    public void Body(ColorData value) => body = value;
    public override void Read(System.IO.BinaryReader reader) => this.Body().ReadFrom(reader);
}
