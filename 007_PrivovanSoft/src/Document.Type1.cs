/// <summary>
/// Holds two unrelated types. TripleGroup is a fixed group of three points whose clone is built
/// from the same three values. TextOutRecord is a compact metafile text record that reads and
/// writes a byte count, the text in the encoding from EmfRecordFactory.GetWindows1252, a pad byte
/// when the count is odd, and then y and x.
/// </summary>
internal sealed class TripleGroup : ModelBase
{
	private Point2D first;
	private Point2D second;
	private Point2D third;

	internal TripleGroup(Point2D first, Point2D second, Point2D third)
	{
		this.first = first;
		this.second = second;
		this.third = third;
	}

	public Point2D First()
	{
		return first;
	}

	public Point2D Second()
	{
		return second;
	}

	public Point2D Third()
	{
		return third;
	}

	public override ScopeKind Kind
	{
		get { return ScopeKind.Triple; }
	}

	internal override ModelBase CloneGroup()
	{
		return new TripleGroup(First(), Second(), Third());
	}
}

[RecordAttribute2(RecordType = MetaRecordType.META_TEXTOUT, IsCompact = true)]
internal sealed class TextOutRecord : BinaryRecord6
{
	private short byteCount;
	private string text;
	private short y;
	private short x;

	/// <summary>
	/// Type() returns the byte count and Size() below returns y. The base class's Type() and
	/// Size(uint) are separate members.
	/// </summary>
	public short Type()
	{
		return byteCount;
	}

	public void ByteCount(short value)
	{
		byteCount = value;
	}

	public string Text()
	{
		return text;
	}

	public void Text(string value)
	{
		text = value;
	}

	public short Size()
	{
		return y;
	}

	public void Y(short value)
	{
		y = value;
	}

	public short X()
	{
		return this.x;
	}

	public void X(short value)
	{
		this.x = value;
	}

	protected System.Text.Encoding GetEncoding()
	{
		return EmfRecordFactory.GetWindows1252();
	}

	public override void ReadFields(System.IO.BinaryReader reader)
	{
		this.ByteCount(reader.ReadInt16());
		// A zero or negative count reads no text bytes and leaves Text() as it was, which is null
		// on a new record.
		if (this.Type() > 0)
		{
			byte[] bytes = reader.ReadBytes(this.Type());
			this.Text(this.GetEncoding().GetString(bytes));
			// Text is padded to an even length: a count of 5 reads 5 bytes and then skips one
			// more.
			if (this.Type() % 2 == 1)
			{
				reader.ReadByte();
			}
		}
		this.Y(reader.ReadInt16());
		this.X(reader.ReadInt16());
	}

	public override void WriteFields(System.IO.BinaryWriter writer)
	{
		byte[] bytes = this.GetEncoding().GetBytes(this.Text() ?? string.Empty);
		int padding = ((bytes.Length % 2 == 1) ? 1 : 0);
		// Size is 8 plus the padded text plus 2 plus 2. For "abc" that is 8 + 4 + 2 + 2 = 16.
		base.Size((uint)(8 + (bytes.Length + padding) + 2 + 2));
		base.WriteFields(writer);
		// A positive stored count is written as it is. Only a zero or negative count is replaced
		// by the encoded length.
		writer.Write((short)((this.Type() > 0) ? this.Type() : bytes.Length));
		writer.Write(bytes);
		if (bytes.Length % 2 == 1)
		{
			writer.Write((byte)0);
		}
		writer.Write(this.Size());
		writer.Write(this.X());
	}

	protected override void AppendDescription(System.Text.StringBuilder stringBuilder)
	{
		base.AppendDescription(stringBuilder);
		stringBuilder.AppendLine(EmbeddedStrings.GetString(-1351794673) + this.Type().ToString());
		stringBuilder.AppendLine(EmbeddedStrings.GetString(-1351791445) + this.Text());
		stringBuilder.AppendLine(EmbeddedStrings.GetString(-1351794569) + this.Size().ToString());
		stringBuilder.AppendLine(EmbeddedStrings.GetString(-1351794586) + this.X().ToString());
	}
}
