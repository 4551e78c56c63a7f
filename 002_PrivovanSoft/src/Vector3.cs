/*
 * Stores three floats and moves them to and from binary form. ReadBinary and WriteBinary both
 * handle x, y and z in that order, so a written vector reads back the same. AppendDebug adds one
 * labelled line per component after the base class output.
 */
using System.IO;
using System.Text;
[RecordFieldAttribute(C=12)]
internal sealed class Vector3 : RecordBase
{
private float x;
private float y;
private float z;
public Vector3()
{
}
public float X()
{
return this.x;
}
public void X(float value)
{
this.x = value;
}
public float Y()
{
return this.y;
}
public void Y(float value)
{
this.y = value;
}
/// <summary>
/// Z3 is the getter and Z2 the setter for the same z field.
/// </summary>
public float Z3()
{
return this.z;
}
public void Z2(float value)
{
this.z = value;
}
public override void ReadBinary(BinaryReader reader)
{
this.X(reader.ReadSingle());
this.Y(reader.ReadSingle());
this.Z2(reader.ReadSingle());
}
/// <summary>
/// Three 4-byte floats make 12 bytes per vector.
/// </summary>
public override void WriteBinary(BinaryWriter writer)
{
writer.Write(this.X());
writer.Write(this.Y());
writer.Write(this.Z3());
}
public override void AppendDebug(System.Text.StringBuilder builder)
{
base.AppendDebug(builder);
builder.AppendLine(LabelTable.Z(-1787994445) + this.X().ToString());
builder.AppendLine(LabelTable.Z(-1787994462) + this.Y().ToString());
builder.AppendLine(LabelTable.Z(-1787994479) + this.Z3().ToString());
}
}
