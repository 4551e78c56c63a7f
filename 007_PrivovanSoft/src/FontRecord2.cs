/*
 * Font-creation metafile record. The constructor sets the defaults (height -48, weight 400, ANSI
 * charset and default quality, pitch and family). ReadFields decodes the fixed fields plus a
 * trailing face name. WriteFields encodes them back with an even-length body, and
 * AppendDescription dumps them as text.
 */
using System;
using System.IO;
using System.Text;

[RecordAttribute2(RecordType = MetaRecordType.META_CREATEFONTINDIRECT, IsCompact = true)]
internal sealed class FontRecord2 : BinaryRecord6 {
	private short height;

	private short width;

	private short escapement;

	private short orientation;

	private short weight;

	private bool isItalic;

	private bool isUnderline;

	private bool isStrikeOut;

	private rp charSet;

	private Xe outputPrecision;

	private hp clipPrecision;

	private FontQuality quality;

	private Ke pitchAndFamily;

	private Yp family;

	private string faceName;

	public FontRecord2() {
		Height(-48);
		Weight(400);
		CharSet(rp.ANSI_CHARSET);
		OutputPrecision(Xe.OUT_TT_ONLY_PRECIS);
		ClipPrecision(hp.CLIP_STROKE_PRECIS);
		Quality(FontQuality.DEFAULT_QUALITY);
		PitchAndFamily(Ke.DEFAULT_PITCH);
		Family(Yp.FF_DONTCARE);
	}

	/// <summary>
	/// Returns the height field, which WriteFields writes first.
	/// </summary>
	public short Type() {
		return height;
	}

	public void Height(short value) {
		height = value;
	}

	/// <summary>
	/// Returns the width field, which WriteFields writes second. The base.Size() call in ReadFields
	/// is a different member.
	/// </summary>
	public short Size() {
		return width;
	}

	public void Width(short value) {
		width = value;
	}

	public short Escapement() {
		return escapement;
	}

	public void Escapement(short value) {
		escapement = value;
	}

	public short Orientation() {
		return orientation;
	}

	public void Orientation(short value) {
		orientation = value;
	}

	public short Weight() {
		return weight;
	}

	public void Weight(short value) {
		weight = value;
	}

	public bool IsItalic() {
		return isItalic;
	}

	public void IsItalic(bool value) {
		isItalic = value;
	}

	public bool IsUnderline() {
		return isUnderline;
	}

	public void IsUnderline(bool value) {
		isUnderline = value;
	}

	public bool IsStrikeOut() {
		return isStrikeOut;
	}

	public void IsStrikeOut(bool value) {
		isStrikeOut = value;
	}

	public rp CharSet() {
		return charSet;
	}

	public void CharSet(rp value) {
		charSet = value;
	}

	public Xe OutputPrecision() {
		return outputPrecision;
	}

	public void OutputPrecision(Xe value) {
		outputPrecision = value;
	}

	public hp ClipPrecision() {
		return clipPrecision;
	}

	public void ClipPrecision(hp value) {
		clipPrecision = value;
	}

	public FontQuality Quality() {
		return quality;
	}

	public void Quality(FontQuality value) {
		quality = value;
	}

	public Ke PitchAndFamily() {
		return pitchAndFamily;
	}

	public void PitchAndFamily(Ke value) {
		pitchAndFamily = value;
	}

	public Yp Family() {
		return family;
	}

	public void Family(Yp value) {
		family = value;
	}

	public string FaceName() {
		return faceName;
	}

	public void FaceName(string value) {
		faceName = value;
	}

	protected Encoding GetEncoding() {
		return EmfRecordFactory.GetWindows1252();
	}

	public override void ReadFields(BinaryReader reader) {
		Height(reader.ReadInt16());
		Width(reader.ReadInt16());
		Escapement(reader.ReadInt16());
		Orientation(reader.ReadInt16());
		Weight(reader.ReadInt16());
		IsItalic(reader.ReadByte() == 1);
		IsUnderline(reader.ReadByte() == 1);
		IsStrikeOut(reader.ReadByte() == 1);
		CharSet((rp)reader.ReadByte());
		OutputPrecision((Xe)reader.ReadByte());
		ClipPrecision((hp)reader.ReadByte());
		Quality((FontQuality)reader.ReadByte());
		// The pitch-and-family byte holds pitch in the low nibble and family in the high nibble.
		byte pitchAndFamilyByte = reader.ReadByte();
		PitchAndFamily((Ke)(pitchAndFamilyByte & 0xF));
		Family((Yp)((pitchAndFamilyByte >> 4) & 0xF));
		// The name is reset before the length test, so a record with no name bytes leaves FaceName
		// null rather than keeping an earlier value.
		FaceName((string)null);
		// The face name is whatever base.Size() holds beyond 6 plus the 18 fixed bytes just read
		// (five shorts and eight single bytes). For example, 56 leaves 32 name bytes, and 24 or
		// less leaves none.
		int length = (int)base.Size() - 6 - 18;
		if (length > 0) {
			byte[] bytes = reader.ReadBytes(length);
			FaceName(GetEncoding().GetString(bytes));
		}
	}

	public override void WriteFields(BinaryWriter writer) {
		byte[] bytes = GetEncoding().GetBytes(FaceName() ?? string.Empty);
		// More than 32 encoded name bytes is rejected before anything is written.
		if (bytes.Length > 32) {
			throw new RenderException(EmbeddedStrings.GetString(-1351792729));
		}
		// 24 matches the 6 plus 18 used on read. The count is in 16-bit words, rounded up with one
		// zero pad byte: a 5-byte name gives 29 bytes and padding 1, so 14 + 1 = 15 words.
		int size = 24 + bytes.Length;
		int padding = ((size % 2 == 1) ? 1 : 0);
		int words = size / 2 + padding;
		// The word count goes to base.Z before base.WriteFields runs.
		base.Z((uint)words);
		base.WriteFields(writer);
		writer.Write(Type());
		writer.Write(Size());
		writer.Write(Escapement());
		writer.Write(Orientation());
		writer.Write(Weight());
		writer.Write((byte)(IsItalic() ? 1 : 0));
		writer.Write((byte)(IsUnderline() ? 1 : 0));
		writer.Write((byte)(IsStrikeOut() ? 1 : 0));
		writer.Write((byte)CharSet());
		writer.Write((byte)OutputPrecision());
		writer.Write((byte)ClipPrecision());
		writer.Write((byte)Quality());
		byte pitch = (byte)PitchAndFamily();
		// Family goes to the high nibble and pitch to the low one, each masked to four bits. For
		// example, family 2 with pitch 1 gives 0x21.
		byte pitchAndFamilyByte = (byte)((((byte)Family() << 4) & 0xF0) | (pitch & 0xF));
		writer.Write(pitchAndFamilyByte);
		writer.Write(bytes);
		if (padding > 0) {
			writer.Write(new byte[padding]);
		}
	}

	protected override void AppendDescription(StringBuilder builder) {
		base.AppendDescription(builder);
		builder.AppendLine(EmbeddedStrings.GetString(-1351793463) + Type());
		builder.AppendLine(EmbeddedStrings.GetString(-1351793416) + Size());
		builder.AppendLine(EmbeddedStrings.GetString(-1351793135) + Escapement());
		builder.AppendLine(EmbeddedStrings.GetString(-1351793092) + Orientation());
		builder.AppendLine(EmbeddedStrings.GetString(-1351793112) + Weight());
		builder.AppendLine(EmbeddedStrings.GetString(-1351793061) + IsItalic());
		builder.AppendLine(EmbeddedStrings.GetString(-1351793078) + IsUnderline());
		builder.AppendLine(EmbeddedStrings.GetString(-1351793032) + IsStrikeOut());
		// Enumerated fields are printed twice, once as the raw byte and once as the enum value.
		builder.AppendFormat(EmbeddedStrings.GetString(-1351793050), (byte)CharSet(), CharSet()).AppendLine();
		builder.AppendFormat(EmbeddedStrings.GetString(-1351792963), (byte)OutputPrecision(), OutputPrecision()).AppendLine();
		builder.AppendFormat(EmbeddedStrings.GetString(-1351792947), (byte)ClipPrecision(), ClipPrecision()).AppendLine();
		builder.AppendFormat(EmbeddedStrings.GetString(-1351794405), (byte)Quality(), Quality()).AppendLine();
		builder.AppendFormat(EmbeddedStrings.GetString(-1351794383), (byte)PitchAndFamily(), PitchAndFamily()).AppendLine();
		builder.AppendFormat(EmbeddedStrings.GetString(-1351794357), (byte)Family(), Family()).AppendLine();
		builder.AppendLine(EmbeddedStrings.GetString(-1351794333) + FaceName());
	}
}
