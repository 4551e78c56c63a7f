/*
 * Reads one record tagged EMR_EXTFLOODFILL. The constructor creates the header point and the body,
 * and ReadFrom fills them in order through KqFgZ, then reads a 32-bit unsigned value as the
 * trailer. Get/set method pairs expose the three parts.
 */
using System.IO;
[RecordAttribute(y=EmfRecordType.EMR_EXTFLOODFILL,b=true)]
internal sealed class RecordEntry2 : MetafileRecord
{
private EmfPoint header;
private RecordBody payload;
private RecordTrailer trailer;
public RecordEntry2()
{
this.Header(new EmfPoint());
this.Payload(new RecordBody());
}
public EmfPoint Header()
{
return this.header;
}
public void Header(EmfPoint value)
{
this.header = value;
}
public RecordBody Payload()
{
return this.payload;
}
public void Payload(RecordBody value)
{
this.payload = value;
}
public RecordTrailer Trailer()
{
return this.trailer;
}
public void Trailer(RecordTrailer value)
{
this.trailer = value;
}
public override void ReadFrom(BinaryReader reader)
{
this.Header().KqFgZ(reader);
this.Payload().KqFgZ(reader);
// The constructor never sets the trailer, so it keeps its default until this line runs; the value
// passes through int before the enum cast.
this.Trailer((RecordTrailer)(int)reader.ReadUInt32());
}
}
