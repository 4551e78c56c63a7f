/*
 * Holds one fixed-layout record and fills it from a BinaryReader: three unsigned counters, two
 * enum codes, a nested header, three floats and a 260-byte text label. The constructor creates the
 * header object that ReadFrom then fills in place, so a record must be built through that
 * constructor before it is read. Each field has a getter and a setter overload of the same name.
 */
using System.IO;
using System.Text;

[Option(Priority = 12)]
internal sealed class ChunkRecord2 : RecordBase2
{
    public uint Sequence() => sequence;

    public void Sequence(uint value) => sequence = value;

    private uint sequence;

    public uint DataOffset() => dataOffset;

    public void DataOffset(uint value) => dataOffset = value;

    private uint dataOffset;

    public uint DataLength() => dataLength;

    public void DataLength(uint value) => dataLength = value;

    private uint dataLength;

    public RecordKind3 Kind() => this.kind;

    public void Kind(RecordKind3 value) => this.kind = value;

    private RecordKind3 kind;

    public RecordCategory Category() => this.category;

    public void Category(RecordCategory value) => this.category = value;

    private RecordCategory category;

    public RecordHeader7 Header() => this.header;

    public void Header(RecordHeader7 value) => this.header = value;

    private RecordHeader7 header;

    public float OriginX() => this.originX;

    public void OriginX(float value) => this.originX = value;

    private float originX;

    public float OriginY() => this.originY;

    public void OriginY(float value) => this.originY = value;

    private float originY;

    public float Rotation() => this.rotation;

    public void Rotation(float value) => this.rotation = value;

    private float rotation;

    public string Label() => this.label;
    public void Label(string value) => this.label = value;

    private string label;

    /// <summary>
    /// Reads data into a structure.
    /// </summary>
    /// <param name="reader">A reader.</param>
    public override void ReadFrom(BinaryReader reader)
    {
        // Reads follow stream order and each call advances the reader, so moving one line shifts
        // every later field.
        this.Sequence(reader.ReadUInt32());
        this.DataOffset(reader.ReadUInt32());
        this.DataLength(reader.ReadUInt32());
        // Raw Int32 codes are cast without a range check, so unknown values are kept as they are.
        this.Kind((RecordKind3)reader.ReadInt32());
        this.Category((RecordCategory)reader.ReadInt32());
        this.Header().ReadFrom(reader);
        this.OriginX(reader.ReadSingle());
        this.OriginY(reader.ReadSingle());
        this.Rotation(reader.ReadSingle());
        // The label always takes 260 bytes; NUL padding is trimmed from both ends, and near the
        // end of the stream ReadBytes can return fewer bytes.
        this.Label(Encoding.ASCII.GetString(reader.ReadBytes(260)).Trim('\0'));
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ChunkRecord2"/> class.
    /// </summary>
    public ChunkRecord2()
    {
        this.Header(new RecordHeader7());
    }
}
