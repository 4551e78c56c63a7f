/*
 * EMF SETWORLDTRANSFORM record whose only content, a Trailer created in the constructor, is filled
 * by Read.
 */
using System.IO;

[Record(y = RecordType.EMR_SETWORLDTRANSFORM, b = true)]
internal sealed class EmfSetWorldTransform : RecordBase5
{
    private Trailer transform;

    public EmfSetWorldTransform()
    {
        this.Transform(new Trailer());
    }

    public Trailer Transform()
    {
        return this.transform;
    }

    public void Transform(Trailer value)
    {
        this.transform = value;
    }

    public override void Read(BinaryReader reader)
    {
        this.Transform().ReadFrom(reader);
    }
}
