/*
 * Holds small binary and document primitives. StretchDibRecord reads and writes a stretched
 * device-independent bitmap metafile record: ReadFields fills the fields in stream order,
 * WriteFields sets the record size and then writes every field, and AppendDescription prints them
 * as labelled lines. ShortTable is a fixed array of 64 shorts. NamedItem4 is a named child
 * container that adds, finds and removes frame children by name and serializes them. Bounds2 is a
 * four-edge rectangle with a text form.
 */
using System;
using System.IO;
using System.Text;

[RecordAttribute2(RecordType = MetaRecordType.META_STRETCHDIB, IsCompact = true)]
internal sealed class StretchDibRecord : BinaryRecord6 {
	private RasterOperation rasterOperation;
	private DibColorUsage colorUsage;
	private short srcHeight;
	private short srcWidth;
	private short ySrc;
	private short xSrc;
	private short destHeight;
	private short destWidth;
	private short yDest;
	private short xDest;
	private BitmapImage bitmap;
	private DibBitmapLoader bitmapCopy;

	public StretchDibRecord() {
	}

	/// <summary>
	/// Returns the stored raster operation. The new modifier hides the base Type(), which
	/// ReadFields still reaches through base.Type() to pick the layout.
	/// </summary>
	public new RasterOperation Type() {
		return rasterOperation;
	}

	public void RasterOperation(RasterOperation value) {
		rasterOperation = value;
	}

	public DibColorUsage ColorUsage() {
		return colorUsage;
	}

	public void ColorUsage(DibColorUsage value) {
		colorUsage = value;
	}

	public short SrcHeight() {
		return srcHeight;
	}

	public void SrcHeight(short value) {
		srcHeight = value;
	}

	/// <summary>
	/// Returns the source width. It hides the base Size(), which WriteFields sets through
	/// base.Size().
	/// </summary>
	public new short Size() {
		return srcWidth;
	}

	public void SrcWidth(short value) {
		srcWidth = value;
	}

	public short YSrc() {
		return ySrc;
	}

	public void YSrc(short value) {
		ySrc = value;
	}

	public short XSrc() {
		return xSrc;
	}

	public void XSrc(short value) {
		xSrc = value;
	}

	public short DestHeight() {
		return destHeight;
	}

	public void DestHeight(short value) {
		destHeight = value;
	}

	public short DestWidth() {
		return destWidth;
	}

	public void DestWidth(short value) {
		destWidth = value;
	}

	public short YDest() {
		return yDest;
	}

	public void YDest(short value) {
		yDest = value;
	}

	public short XDest() {
		return xDest;
	}

	public void XDest(short value) {
		xDest = value;
	}

	public BitmapImage Bitmap() {
		return bitmap;
	}

	public void Bitmap(BitmapImage value) {
		bitmap = value;
	}

	public DibBitmapLoader BitmapCopy() {
		return bitmapCopy;
	}

	public void BitmapCopy(DibBitmapLoader value) {
		bitmapCopy = value;
	}

	public override void ReadFields(BinaryReader reader) {
		// A base record type of 24 selects the layout that has no source size and no bitmap.
		bool withoutBitmap = base.Type() == 24u;
		RasterOperation((RasterOperation)reader.ReadUInt32());
		ColorUsage((DibColorUsage)reader.ReadUInt16());
		if (!withoutBitmap) {
			SrcHeight(reader.ReadInt16());
			SrcWidth(reader.ReadInt16());
		}

		YSrc(reader.ReadInt16());
		XSrc(reader.ReadInt16());
		// In that layout an extra 16-bit value follows XSrc; it is read and dropped so the
		// destination fields line up.
		if (withoutBitmap) {
			reader.ReadInt16();
		}

		DestHeight(reader.ReadInt16());
		DestWidth(reader.ReadInt16());
		YDest(reader.ReadInt16());
		XDest(reader.ReadInt16());
		if (!withoutBitmap) {
			// The loader is built from the bitmap just read, so ReadFields sets BitmapCopy only
			// when a bitmap was present.
			Bitmap(BinaryReaderExtensions.ReadValue<BitmapImage>(reader));
			BitmapCopy(new DibBitmapLoader(Bitmap()));
		}
	}

	public override void WriteFields(BinaryWriter writer) {
		// The size is set before base.WriteFields so the header carries it. It is 28 with no
		// bitmap; a bitmap whose record size is 40 gives 28 + 40 = 68.
		base.Size((uint)(28 + (Bitmap() == null ? 0 : Bitmap().GetRecordSize())));
		base.WriteFields(writer);
		// Type() here is the raster operation and Size() below is the source width, matching the
		// order ReadFields reads them.
		writer.Write((uint)Type());
		writer.Write((ushort)ColorUsage());
		writer.Write(SrcHeight());
		writer.Write(Size());
		writer.Write(YSrc());
		writer.Write(XSrc());
		writer.Write(DestHeight());
		writer.Write(DestWidth());
		writer.Write(YDest());
		writer.Write(XDest());
		BinaryWriterExtensions.WriteValue<BitmapImage>(writer, Bitmap());
	}

	protected override void AppendDescription(StringBuilder builder) {
		base.AppendDescription(builder);
		builder.AppendLine(EmbeddedStrings.GetString(-1351793477) + Type().ToString());
		builder.AppendLine(EmbeddedStrings.GetString(-1351794217) + ColorUsage().ToString());
		builder.AppendLine(EmbeddedStrings.GetString(-1351791501) + SrcHeight().ToString());
		builder.AppendLine(EmbeddedStrings.GetString(-1351791519) + Size().ToString());
		builder.AppendLine(EmbeddedStrings.GetString(-1351793501) + YSrc().ToString());
		builder.AppendLine(EmbeddedStrings.GetString(-1351793452) + XSrc().ToString());
		builder.AppendLine(EmbeddedStrings.GetString(-1351791474) + DestHeight().ToString());
		builder.AppendLine(EmbeddedStrings.GetString(-1351791427) + DestWidth().ToString());
		builder.AppendLine(EmbeddedStrings.GetString(-1351793430) + YDest().ToString());
		builder.AppendLine(EmbeddedStrings.GetString(-1351792868) + XDest().ToString());
		// A label line comes next. The bitmap's own description is appended only when a bitmap is
		// set.
		builder.AppendLine(EmbeddedStrings.GetString(-1351791225));
		if (Bitmap() != null) {
			Bitmap().AppendDescription(builder);
		}
	}
}

/// <summary>
/// Holds exactly 64 entries. Indexing outside 0 to 63 throws IndexOutOfRangeException from the
/// array.
/// </summary>
internal sealed class ShortTable {
	internal short[] entries = new short[64];

	public ShortTable() {
	}

	public short this[int index] {
		get {
			return entries[index];
		}
		set {
			entries[index] = value;
		}
	}
}

internal sealed class NamedItem4 : ChildContainer, ListNode, ElementState, IWritable {
	private string name;

	internal NamedItem4(Context2 context)
		: base(context, ElementKind4.NamedItem) {
	}

	public string Name() {
		return name;
	}

	public void Name(string value) {
		name = value;
	}

	/// <summary>
	/// Asks the owning document to create a frame for the given name in this node's context, then
	/// sets it as the linked node.
	/// </summary>
	public void ResolveSymbol(string value) {
		FrameNode add = GetDocument().CreateFrame(GetContext(), value);
		SetLinkedNode(add);
	}

	/// <summary>
	/// Removes the first frame child that FindSymbol returns for the name.
	/// </summary>
	public void SelectSymbol(string value) {
		FrameNode add = FindSymbol(value);
		Remove(add);
	}

	public FrameNode FindSymbol(string value) {
		var add = new NameMatcher();
		add.targetName = value;
		// Returns the first FrameNode child whose Name matches through StringUtil.AreEqual, or
		// null when none does.
		return System.Linq.Enumerable.FirstOrDefault(System.Linq.Enumerable.OfType<FrameNode>(Children()), add.Matches);
	}

	/// <summary>
	/// Takes over the name and all children of the attached node. A value that is not a ListNode
	/// throws InvalidCastException.
	/// </summary>
	protected override void AttachNode(ElementState value) {
		ListNode add = (ListNode)value;
		name = add.Name();
		AddRange(add.Children());
	}

	public override void WriteTo(System.IO.TextWriter value, WriteContext context) {
		// The children are formatted first and then wrapped, together with the name, into one
		// element.
		string add = context.FormatChildren(Children());
		value.Write(context.FormatElement(LookupKeys.SeventhName, this.name, add));
	}

	private sealed class NameMatcher {
		public string targetName;

		public NameMatcher() {
		}

		internal bool Matches(FrameNode value) {
			return StringUtil.AreEqual(targetName, value.Name);
		}
	}
}

internal abstract class Bounds2 {
	public int Left;
	public int Top;
	public int Right;
	public int Bottom;

	public Bounds2(int left, int top, int right, int bottom) {
		Left = left;
		Top = top;
		Right = right;
		Bottom = bottom;
	}

	public Bounds2() {
	}

	/// <summary>
	/// Joins embedded labels with the four edges in left, top, right, bottom order.
	/// </summary>
	public override string ToString() {
		return EmbeddedStrings.GetString(-1352131513) + Left.ToString() + EmbeddedStrings.GetString(-1352131462) + Top.ToString() + EmbeddedStrings.GetString(-1352131474) + Right.ToString() + EmbeddedStrings.GetString(-1352131484) + Bottom.ToString();
	}
}
