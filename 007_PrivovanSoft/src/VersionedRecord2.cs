/*
 * A record holding a version, a header and an array payload, all settable. The constructor creates
 * an empty header and payload, so ReadFrom never meets null.
 */
using System.IO;

[OptionAttribute(Enabled = true)]
sealed class VersionedRecord2 : RecordBase2
{
    private uint version;

    private NamedHeader header;

    private ArrayRecord payload;

    public VersionedRecord2()
    {
        this.SetHeader(new NamedHeader());
        this.SetPayload(new ArrayRecord());
    }

    public uint GetVersion2()
    {
        return this.version;
    }

    public void SetVersion(uint value)
    {
        this.version = value;
    }

    public NamedHeader GetHeader()
    {
        return this.header;
    }

    public void SetHeader(NamedHeader value)
    {
        this.header = value;
    }

    public ArrayRecord GetPayload()
    {
        return this.payload;
    }

    public void SetPayload(ArrayRecord value)
    {
        this.payload = value;
    }

    /// <summary>
    /// version starts at 0, so SetVersion must come first. The header is always read, and the
    /// payload only for versions above 348: 349 reads both, while 348 reads only the header.
    /// </summary>
    public override void ReadFrom(BinaryReader reader)
    {
        this.GetHeader().ReadFrom(reader);
        if (this.GetVersion2() > 348u)
        {
            this.GetPayload().ReadFrom(reader);
        }
    }
}
