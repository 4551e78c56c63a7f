/*
 * Reads a flood-fill record from a binary stream: a pair of 32-bit integers, then colour data,
 * then a 32-bit value stored as the gq footer. The header and body are created by the constructor,
 * so ReadFrom fills them in place. Only the footer is replaced by a fresh value.
 */
using System.IO;

[Record(y = RecordType.EMR_EXTFLOODFILL, b = true)]
internal sealed class FloodFillRecord2 : RecordBase5 {
    private Int32PairRecord header;
    private ColorData body;
    private gq footer;

    public FloodFillRecord2() {
        Header(new Int32PairRecord());
        Body(new ColorData());
    }

    public Int32PairRecord Length() {
        return header;
    }

    public void Header(Int32PairRecord value) {
        header = value;
    }

    public ColorData Body() {
        return body;
    }

    public void Body(ColorData value) {
        body = value;
    }

    public gq Footer() {
        return footer;
    }

    public void Footer(gq value) {
        footer = value;
    }

    public override void ReadFrom(BinaryReader reader) {
        Length().ReadFrom(reader);
        Body().ReadFrom(reader);
        Footer((gq)reader.ReadUInt32());
    }
}
