/// <summary>
/// A record built around a name string, with flags, scope, a formula range and a token array. The
/// reader constructor passes the stream data to the base class, while the sheet constructor starts
/// with no bytes. ThrowIfMissing assembles the six values the base serializes, and Description
/// reports the size. The static Encode builds the bytes of a sheet-qualified, absolute reference to
/// one cell or to an area.
/// </summary>
internal sealed class NameRecord : BinaryBlob
{
	private string name;

	private byte nameLength;

	private ushort flags;

	private ColumnCollection2 scope;

	private CellRange formula;

	private object[] tokens;

	private Worksheet worksheet;

	private object[] prefix;

	/// <summary>
	/// The registry entry is looked up once and shared by every instance.
	/// </summary>
	private static ErrorRecord record = PacketRegistry.FindByName(EmbeddedStrings.GetString(-1351985479));

	public NameRecord(int size, System.IO.BinaryReader reader, BiffRecord previous, Binding2 binding)
		: base(record, size, reader)
	{
	}

	public NameRecord(Worksheet sheet)
		: base(record)
	{
		worksheet = sheet;
		// With no bytes set, Description computes the size from the fields.
		base.SetBytes((byte[])null);
	}

	public string Values()
	{
		return name;
	}

	public void Name(string value)
	{
		name = value;
		// The length is stored as a byte, so only its low 8 bits are kept; a null value throws
		// here.
		nameLength = (byte)value.Length;
	}

	public ushort Flags()
	{
		return flags;
	}

	public void Flags(ushort value)
	{
		flags = value;
	}

	public ColumnCollection2 Scope()
	{
		return scope;
	}

	public void Scope(ColumnCollection2 value)
	{
		scope = value;
	}

	public CellRange Formula()
	{
		return formula;
	}

	public void Formula(CellRange value)
	{
		formula = value;
	}

	public object[] Tokens()
	{
		return tokens;
	}

	public void SetValues(object[] value)
	{
		tokens = value;
	}

	public object[] Prefix()
	{
		return prefix;
	}

	public void UpdateValues(object[] value)
	{
		prefix = value;
	}

	public static byte[] Encode(Worksheet sheet, CellRange range, string sheetName, ColumnCollection2 columns)
	{
		string text = string.Empty;
		FieldBase field;
		// A 1×1 range is encoded as a single-cell reference, and any larger range as an area.
		if (range.ColumnCount() == 1 && range.RowCount() == 1)
		{
			string input = CellReference.ReferenceRegex.Match(range.ToString()).Groups[EmbeddedStrings.GetString(-1351985492)].Value;
			input = EnsureAbsolute(input);
			string text2 = CellReference.ReferenceRegex.Match(range.ToString()).Groups[EmbeddedStrings.GetString(-1351981407)].Value;
			text2 = EnsureAbsolute(text2);
			// The text is the sheet name and a separator, followed by the second matched part and
			// then the first, each made absolute.
			text = sheetName + EmbeddedStrings.GetString(-1351913360) + text2 + input;
			field = new PG(sheet, FieldKind2.Ref3d1);
		}
		else
		{
			string input2 = TokenChecks.dcr.Match(range.ToString()).Groups[EmbeddedStrings.GetString(-1351972589)].Value;
			input2 = EnsureAbsolute(input2);
			string text3 = TokenChecks.dcr.Match(range.ToString()).Groups[EmbeddedStrings.GetString(-1351971103)].Value;
			text3 = EnsureAbsolute(text3);
			string input3 = TokenChecks.dcr.Match(range.ToString()).Groups[EmbeddedStrings.GetString(-1351972552)].Value;
			input3 = EnsureAbsolute(input3);
			string input4 = TokenChecks.dcr.Match(range.ToString()).Groups[EmbeddedStrings.GetString(-1351972602)].Value;
			input4 = EnsureAbsolute(input4);
			// The area text orders each corner's parts the same way and joins the two corners with
			// a second separator.
			text = sheetName + EmbeddedStrings.GetString(-1351913360) + text3 + input2 + EmbeddedStrings.GetString(-1352013753) + input4 + input3;
			field = new SheetReference(FieldKind2.Area3d1, columns);
		}
		field.LoadFromValues(new object[2] { text, columns });
		return field.ToBytes();
	}

	private static string EnsureAbsolute(string value)
	{
		// An empty value throws IndexOutOfRangeException here. A value that already starts with
		// the marker is returned unchanged.
		if (value[0] != CellReference.AbsoluteMarker)
		{
			value = value.Insert(0, CellReference.AbsoluteMarker.ToString());
		}
		return value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	protected override int Description()
	{
		if (Bytes() != null)
		{
			return Bytes().Length;
		}
		// For example, a 5-character name with 4 tokens gives 15 + 10 + 4 = 29.
		return 15 + name.Length * 2 + tokens.Length;
	}

	protected override int MatchArguments(object[] values, object[] arguments, int index)
	{
		// The unboxing cast needs element 2 to be a boxed ushort, which is the position of the
		// token count in the array ThrowIfMissing builds.
		if (values[1] != null)
		{
			return (ushort)values[2];
		}
		return 3;
	}

	protected override byte GetKind(object[] values)
	{
		return (byte)values[1];
	}

	protected override void ThrowIfMissing()
	{
		// A missing or empty prefix defaults to three zero bytes.
		if (prefix == null || prefix.Length == 0)
		{
			prefix = new object[3] { (byte)0, (byte)0, (byte)0 };
		}
		base.UpdateValues(new object[6]
		{
			prefix,
			nameLength,
			(ushort)tokens.Length,
			Flags(),
			new TaggedObject(name),
			tokens
		});
	}
}
