using System.IO;

[Record(y = EmfRecordType.EMR_SMALLTEXTOUT, b = true)]
internal sealed class SmallTextOutRecord : MetafileRecord
{
    private uint referenceX;
    private uint referenceY;
    private uint charCount;
    private TextOptions options;
    private GraphicsMode graphicsMode;
    private float exScale;
    private float eyScale;
    private RecordData bounds;
    private string text;
    public SmallTextOutRecord()
	{
        // Read fills Bounds in place, so it must exist before Read runs.
        this.Bounds(new RecordData());
	}
    public uint ReferenceX(){ return referenceX; }
	public void ReferenceX(uint value){ referenceX = value; }
    public uint ReferenceY(){ return referenceY; }
	public void ReferenceY(uint value){ referenceY = value; }
    public uint CharCount(){ return charCount; }
	public void CharCount(uint value){ charCount = value; }
    public TextOptions Options(){ return this.options; }
    public void Options(TextOptions value){ this.options = value; }
    public GraphicsMode GraphicsMode(){ return this.graphicsMode; }
    public void GraphicsMode(GraphicsMode value){ this.graphicsMode = value; }
    public float ExScale(){ return this.exScale; }
    public void ExScale(float value){ this.exScale = value; }
    public float EyScale(){ return this.eyScale; }
    public void EyScale(float value){ this.eyScale = value; }
    public RecordData Bounds(){ return this.bounds; }
    public void Bounds(RecordData value){ this.bounds = value; }
    public string Text() { return this.text; }
    public void Text(string value) { this.text = value; }
    /// <summary>
    /// Fields are consumed strictly in stream order: reference point, count, options, graphics
    /// mode, two scales, bounding area when present, then text. Reordering any read shifts every later field.
    /// </summary>
    public override void Read(System.IO.BinaryReader reader)
	{
		this.ReferenceX(reader.ReadUInt32());
		this.ReferenceY(reader.ReadUInt32());
		this.CharCount(reader.ReadUInt32());
		this.Options((TextOptions)(int)reader.ReadUInt32());
		this.GraphicsMode((GraphicsMode)(int)reader.ReadUInt32());
		this.ExScale(reader.ReadSingle());
		this.EyScale(reader.ReadSingle());
		if (((int)this.Options() & 0x100) == 0)
		{
			Bounds().KqFgZ(reader);
		}
		// With the small-characters option the byte count equals CharCount, one byte per character
		// decoded as ASCII; otherwise two bytes per character decoded as UTF-16. A count above
		// int.MaxValue turns negative in the cast and ReadBytes throws; a short stream yields
		// fewer characters than CharCount.
		if (((int)this.Options() & 0x200) != 0)
		{
			this.Text((System.Text.Encoding.ASCII.GetString(reader.ReadBytes((int)this.CharCount()))));
		}
		else
		{
			this.Text((System.Text.Encoding.Unicode.GetString(reader.ReadBytes((int)(this.CharCount() * 2)))));
		}
	}
}
