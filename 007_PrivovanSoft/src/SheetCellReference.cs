/*
 * A cell reference that also names a sheet. Initialize takes the reference text and the sheet
 * collection, and the regex supplies the sheet name, column and row. ReadFrom instead reads the
 * same fields from record bytes, and ToBytes writes them back behind a code byte. ToString shows
 * the sheet's current name when the collection's index map resolves it.
 */
using System;
using System.Text.RegularExpressions;

internal sealed class SheetCellReference : CellReference
{
	private ushort sheetIndex;

	private ColumnCollection2 sheets;

	private string sheetName;

	private Worksheet worksheet;

	private static RegexOptions patternOptions = RegexOptions.Compiled;

	public static readonly Regex ReferencePattern = new Regex(EmbeddedStrings.GetString(-1351986531), patternOptions);

	public SheetCellReference(Worksheet worksheet, FieldKind2 kind)
		: base(kind, (byte)7)
	{
		this.worksheet = worksheet;
	}

	internal ushort Column()
	{
		return sheetIndex;
	}

	public static bool IsThreeDReference(byte code)
	{
		FieldKind2 kind = (FieldKind2)code;
		// True only for the three Ref3d kinds.
		if (kind != FieldKind2.Ref3d1 && kind != FieldKind2.Ref3d2)
		{
			return kind == FieldKind2.Ref3d3;
		}
		return true;
	}

	public override void Initialize(object[] values)
	{
		sheets = values[1] as ColumnCollection2;
		ParseReference(values[0] as string);
	}

	public override void ReadFrom(byte[] data, int offset)
	{
		// Bytes read: sheet index at 0–1, column at 2–3, row at 4 and flags at 5. ToBytes writes
		// the same fields one byte later, after the code.
		sheetIndex = BitConverter.ToUInt16(data, offset);
		Column2 = BitConverter.ToUInt16(data, offset + 2);
		Row = data[offset + 4];
		addressFlags = data[offset + 5];
	}

	public override byte[] ToBytes()
	{
		byte[] bytes = new byte[((FieldBase)this).GetSize()];
		bytes[0] = GetCode();
		// When a name is known, the sheet index is looked up again from it so a renamed or moved
		// sheet is written with its current index.
		if (sheetName != null)
		{
			ResolveSheetIndex(sheetName);
		}
		BitConverter.GetBytes(sheetIndex).CopyTo((Array)bytes, 1);
		BitConverter.GetBytes(Column2).CopyTo((Array)bytes, 3);
		bytes[5] = Row2();
		bytes[6] = addressFlags;
		return bytes;
	}

	public override string ToString()
	{
		sheets = ((sheets != null) ? sheets : worksheet.GetParentBook());
		string text = sheetName;
		ColumnCollection2 collection = sheets;
		// The mapped name is used only when both the index and the mapped number are in range;
		// otherwise the parsed name stays, and it may be null.
		if (collection != null && collection.GetIndexMap() != null && sheetIndex < collection.GetIndexMap().Count && collection.GetIndexMap()[sheetIndex] is ushort num && num < collection.GetCount())
		{
			text = collection[num].GetName();
		}
		return string.Concat((text == null) ? EmbeddedStrings.GetString(-1351972561) : QuoteName(text), EmbeddedStrings.GetString(-1351913360), base.ToString());
	}

	private static string QuoteName(string name)
	{
		// Names that already start with the delimiter, or are made only of letters and digits,
		// pass unchanged; a name containing a space is wrapped on both sides.
		if (!name.StartsWith(EmbeddedStrings.GetString(-1351881717)))
		{
			string text = name;
			for (int i = 0; i < text.Length; i++)
			{
				if (!char.IsLetterOrDigit(text[i]))
				{
					name = EmbeddedStrings.GetString(-1351881717) + name + EmbeddedStrings.GetString(-1351881717);
					break;
				}
			}
		}
		return name;
	}

	private void ParseReference(string reference)
	{
		Match match = ReferencePattern.Match(reference);
		sheetName = match.Groups[EmbeddedStrings.GetString(-1351971091)].Value;
		string value = match.Groups[EmbeddedStrings.GetString(-1351985492)].Value;
		string value2 = match.Groups[EmbeddedStrings.GetString(-1351981407)].Value;
		SetAddress(value, value2);
		ResolveSheetIndex(sheetName);
	}

	private void ResolveSheetIndex(string name)
	{
		// sheets must already be set here; Initialize assigns it just before parsing.
		sheetIndex = sheets.IndexOf(name);
	}
}
