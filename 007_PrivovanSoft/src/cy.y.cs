/*
 * Parses the EMR_MODIFYWORLDTRANSFORM record payload into a transform followed by a 32-bit mode.
 */
using System.IO;

[RecordAttribute(y = RecordType.EMR_MODIFYWORLDTRANSFORM, b = true)]
internal sealed class ModifyWorldTransformRecord : RecordBase5
{
    private Trailer transform;
    private Lq mode;

    public ModifyWorldTransformRecord()
    => Transform(new Trailer());
    public Trailer Transform() => transform;
    public void Transform(Trailer value)
    => transform = value;
    public Lq Mode() => mode;
    public void Mode(Lq value)
    => mode = value;
    public override void ReadPayload(BinaryReader reader)
    {
        // The order matters: the transform comes first, then the 32-bit mode cast to Lq.
        Transform().ReadFrom(reader);
        Mode((Lq)reader.ReadUInt32());
    }
}
