/*
 * Holds several separate internal types: records that read and write fixed field sequences, tables
 * of static defaults, a converter from interleaved pixel rows to planar component rows, a parser
 * for a big-endian block of 16-bit values, and a wrapper that reads and edits a destination stored
 * in a node list. The two records write their fields in the same order they read them, so a
 * written record can be read back unchanged. PixelConverter checks its header and chooses one row
 * routine in its constructor; Prepare must run before that routine is called whenever the routine
 * needs the lookup table. ActionTarget keeps a page entry at index 0 and a fit symbol at index 1.
 * Any numeric operands follow from index 2, at positions that depend on the fit type.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

/// <summary>
/// Three Vector3Record values. They are serialized in the order first, second, third, and both Read
/// and Write depend on that order.
/// </summary>
[Processing(Priority = 36)]
internal sealed class TripleRecord : VersionedRecord
{
	private Vector3Record first;

	private Vector3Record second;

	private Vector3Record third;

	/// <summary>
	/// Starts every slot with an empty vector, so AppendDescription can run before any Read without
	/// dereferencing a null.
	/// </summary>
	public TripleRecord()
	{
		this.First(new Vector3Record());
		this.Second(new Vector3Record());
		this.Third(new Vector3Record());
	}

	public Vector3Record First()
	{
		return this.first;
	}

	public void First(Vector3Record value)
	{
		this.first = value;
	}

	public Vector3Record Second()
	{
		return this.second;
	}

	public void Second(Vector3Record value)
	{
		this.second = value;
	}

	public Vector3Record Third()
	{
		return this.third;
	}

	public void Third(Vector3Record value)
	{
		this.third = value;
	}

	/// <summary>
	/// Replaces all three vectors with values read from the stream, in the same order Write emits
	/// them.
	/// </summary>
	public override void Read(BinaryReader reader)
	{
		this.First(BinaryReaderExtensions.Z<Vector3Record>(reader));
		this.Second(BinaryReaderExtensions.Z<Vector3Record>(reader));
		this.Third(BinaryReaderExtensions.Z<Vector3Record>(reader));
	}

	public override void Write(BinaryWriter writer)
	{
		BinaryWriterExtensions.WriteValue<Vector3Record>(writer, this.First());
		BinaryWriterExtensions.WriteValue<Vector3Record>(writer, this.Second());
		BinaryWriterExtensions.WriteValue<Vector3Record>(writer, this.Third());
	}

	/// <summary>
	/// Adds the base description, then one label line before each vector's own description.
	/// </summary>
	public override void AppendDescription(StringBuilder builder)
	{
		base.AppendDescription(builder);
		builder.AppendLine(EmbeddedStrings.GetString(-1351787722));
		this.First().AppendDescription(builder);
		builder.AppendLine(EmbeddedStrings.GetString(-1351787739));
		this.Second().AppendDescription(builder);
		builder.AppendLine(EmbeddedStrings.GetString(-1351787698));
		this.Third().AppendDescription(builder);
	}
}

/// <summary>
/// Static readonly defaults, fixed once the type is initialized. DefaultFilter is deliberately
/// null.
/// </summary>
internal static class ReadonlyDefaults
{
	public static readonly string DefaultName = StringTable.Yh;

	public static readonly string[] DefaultNames = new string[]
	{
		StringTable.Vh,
		StringTable.Fh
	};

	public static readonly IResolver DefaultFont = RuleSets.NodeRuleDA;

	public static readonly INode DefaultFilter = null;

	public static readonly DisplayMode2 DefaultFlags = DisplayMode2.None;
}

/// <summary>
/// Unlike ReadonlyDefaults, these static fields are writable. Assigning one changes the value that
/// every later reader of the field sees.
/// </summary>
internal static class Defaults13
{
	public static string Name = StringTable.I;

	public static string[] Names = new string[]
	{
		StringTable.G
	};

	public static IResolver Font = QueryExtensions.AsGroup(RuleSets.NodeRuleC);

	public static INode Filter = PropertyDefaults.PropertyDefault013;

	public static DisplayMode2 Flags = DisplayMode2.None;
}

/// <summary>
/// Mutable holder for one double. It starts at 0.0 when built without an argument.
/// </summary>
internal sealed class ChildItem
{
	private double value;

	public ChildItem()
	{
		this.value = 0.0;
	}

	public ChildItem(double value)
	{
		this.value = value;
	}

	public double Value()
	{
		return this.value;
	}

	public void Value(double value)
	{
		this.value = value;
	}
}

/// <summary>
/// Accepts an entry only when its key is not null, empty or whitespace. The value is never
/// inspected.
/// </summary>
internal sealed class NonBlankStringDictionary : EqualityComparerBase<string, string>
{
	internal NonBlankStringDictionary() : base(false, (IEqualityComparer<string>)null)
	{
	}

	protected override bool IsEntryAccepted(string key, string value)
	{
		return !string.IsNullOrWhiteSpace(key);
	}
}

/// <summary>
/// Pattern-blit metafile record: a 32-bit raster operation followed by four 16-bit values.
/// </summary>
[RecordAttribute2(RecordType = MetaRecordType.META_PATBLT, Options = 9u)]
internal sealed class PatBltRecord : BinaryRecord6
{
	private RasterOperation rasterOperation;

	private short left;

	private short top;

	private short width;

	private short height;

	public PatBltRecord()
	{
	}

	public RasterOperation Type()
	{
		return this.rasterOperation;
	}

	public void RasterOperation(RasterOperation value)
	{
		this.rasterOperation = value;
	}

	public short Left()
	{
		return this.left;
	}

	public void Left(short value)
	{
		this.left = value;
	}

	/// <summary>
	/// Returns the stored top field. WriteFields and AppendDescription both get the top value
	/// through this getter.
	/// </summary>
	public short Size()
	{
		return this.top;
	}

	public void Top(short value)
	{
		this.top = value;
	}

	public short Width()
	{
		return this.width;
	}

	public void Width(short value)
	{
		this.width = value;
	}

	public short Height()
	{
		return this.height;
	}

	public void Height(short value)
	{
		this.height = value;
	}

	/// <summary>
	/// Reads 12 bytes: the uint raster operation, then left, top, width and height as int16. This
	/// is the same order WriteFields uses.
	/// </summary>
	public override void ReadFields(BinaryReader reader)
	{
		this.RasterOperation((RasterOperation)reader.ReadUInt32());
		this.Left(reader.ReadInt16());
		this.Top(reader.ReadInt16());
		this.Width(reader.ReadInt16());
		this.Height(reader.ReadInt16());
	}

	/// <summary>
	/// Writes the base fields first, then these five fields in the order ReadFields expects.
	/// </summary>
	public override void WriteFields(BinaryWriter writer)
	{
		base.WriteFields(writer);
		writer.Write((uint)this.Type());
		writer.Write(this.Left());
		writer.Write(this.Size());
		writer.Write(this.Width());
		writer.Write(this.Height());
	}

	protected override void AppendDescription(StringBuilder builder)
	{
		base.AppendDescription(builder);
		builder.AppendLine(EmbeddedStrings.GetString(-1351793477) + this.Type().ToString());
		builder.AppendLine(EmbeddedStrings.GetString(-1351793463) + this.Left().ToString());
		builder.AppendLine(EmbeddedStrings.GetString(-1351793416) + this.Size().ToString());
		builder.AppendLine(EmbeddedStrings.GetString(-1351793679) + this.Width().ToString());
		builder.AppendLine(EmbeddedStrings.GetString(-1351793693) + this.Height().ToString());
	}
}

/// <summary>
/// Converts rows of interleaved pixel bytes into separate output planes addressed as
/// output[component][row][column]. The constructor chooses the routine from header.q (the target
/// kind) and header.I (the source kind).
/// </summary>
internal sealed class PixelConverter
{
	private ImageHeader4 header;

	/// <summary>
	/// True for routines that never read the table. The constructor sets it to false only for RGB
	/// to gray, RGB to YCC and CMYK to YCCK.
	/// </summary>
	private bool skipTables;

	private int[] table;

	internal PixelConverter.ConvertDelegate converter;

	/// <summary>
	/// First checks header.O against the source kind: 1 for grayscale, 3 for the RGB and YCbCr
	/// kinds, 4 for CMYK and YCCK, and at least 1 for any other kind. Each mismatch is reported
	/// through Send on the header.
	/// </summary>
	public PixelConverter(ImageHeader4 header)
	{
		this.header = header;
		this.skipTables = true;
		ImageKind kind = header.I;
		switch (kind)
		{
		case ImageKind.Grayscale:
			if (header.O != 1)
			{
				((ProcessorBase2)header).Send(ErrorCode.BadInputColorSpace);
			}
			break;
		case ImageKind.Rgb:
		case ImageKind.BgRgb:
			if (header.O != 3)
			{
				((ProcessorBase2)header).Send(ErrorCode.BadInputColorSpace);
			}
			break;
		case ImageKind.YCbCr:
		case ImageKind.BgYCC:
			if (header.O != 3)
			{
				((ProcessorBase2)header).Send(ErrorCode.BadInputColorSpace);
			}
			break;
		case ImageKind.Cmyk:
		case ImageKind.Ycck:
			if (header.O != 4)
			{
				((ProcessorBase2)header).Send(ErrorCode.BadInputColorSpace);
			}
			break;
		default:
			if (header.O < 1)
			{
				((ProcessorBase2)header).Send(ErrorCode.BadInputColorSpace);
			}
			break;
		}
		// When header.z is not None, header.orb() must be Rgb or BgRgb, or the header reports that
		// the conversion is not implemented.
		if (header.z != ColorMode2.None && header.orb() != ImageKind.Rgb && header.orb() != ImageKind.BgRgb)
		{
			((ProcessorBase2)header).Send(ErrorCode.ConversionNotImplemented);
		}
		// Second switch: checks header.H against the target kind, then assigns the converter for
		// the supported source kinds.
		kind = header.q;
		switch (kind)
		{
		case ImageKind.Grayscale:
			if (header.H != 1)
			{
				((ProcessorBase2)header).Send(ErrorCode.BadJpegColorSpace);
			}
			switch (header.I)
			{
			case ImageKind.Grayscale:
			case ImageKind.YCbCr:
			case ImageKind.BgYCC:
				this.converter = new PixelConverter.ConvertDelegate(this.CopyFirstComponent);
				return;
			case ImageKind.Rgb:
				this.skipTables = false;
				this.converter = new PixelConverter.ConvertDelegate(this.ConvertRgbToGray);
				return;
			default:
				((ProcessorBase2)header).Send(ErrorCode.ConversionNotImplemented);
				return;
			}
		case ImageKind.Rgb:
		case ImageKind.BgRgb:
			if (header.H != 3)
			{
				((ProcessorBase2)header).Send(ErrorCode.BadJpegColorSpace);
			}
			// RGB targets are supported only when the source kind equals header.orb(). header.z
			// then chooses between a plain copy and the subtract-green transform.
			if (header.I == header.orb())
			{
				switch (header.z)
				{
				case ColorMode2.None:
					this.converter = new PixelConverter.ConvertDelegate(this.CopyRgb);
					return;
				case ColorMode2.SubtractGreen:
					this.converter = new PixelConverter.ConvertDelegate(this.ConvertRgbSubtractGreen);
					return;
				default:
					((ProcessorBase2)header).Send(ErrorCode.ConversionNotImplemented);
					return;
				}
			}
			((ProcessorBase2)header).Send(ErrorCode.ConversionNotImplemented);
			return;
		case ImageKind.YCbCr:
			if (header.H != 3)
			{
				((ProcessorBase2)header).Send(ErrorCode.BadJpegColorSpace);
			}
			switch (header.I)
			{
			case ImageKind.Rgb:
				this.skipTables = false;
				this.converter = new PixelConverter.ConvertDelegate(this.ConvertRgbToYcc);
				return;
			case ImageKind.YCbCr:
				this.converter = new PixelConverter.ConvertDelegate(this.CopyComponents);
				return;
			default:
				((ProcessorBase2)header).Send(ErrorCode.ConversionNotImplemented);
				return;
			}
		case ImageKind.BgYCC:
			if (header.H != 3)
			{
				((ProcessorBase2)header).Send(ErrorCode.BadJpegColorSpace);
			}
			switch (header.I)
			{
			case ImageKind.Rgb:
				// For a BgYCC target, the RGB and YCbCr sources set the O flag on the second and
				// third entries of header.oqw() before choosing the routine. A BgYCC source copies
				// without setting them.
				header.oqw()[1].O = true;
				header.oqw()[2].O = true;
				this.skipTables = false;
				this.converter = new PixelConverter.ConvertDelegate(this.ConvertRgbToYcc);
				return;
			case ImageKind.YCbCr:
				header.oqw()[1].O = true;
				header.oqw()[2].O = true;
				this.converter = new PixelConverter.ConvertDelegate(this.CopyComponents);
				return;
			case ImageKind.BgYCC:
				this.converter = new PixelConverter.ConvertDelegate(this.CopyComponents);
				return;
			default:
				((ProcessorBase2)header).Send(ErrorCode.BadJpegColorSpace);
				return;
			}
		case ImageKind.Cmyk:
			if (header.H != 4)
			{
				((ProcessorBase2)header).Send(ErrorCode.BadJpegColorSpace);
			}
			if (header.I == ImageKind.Cmyk)
			{
				this.converter = new PixelConverter.ConvertDelegate(this.CopyComponents);
				return;
			}
			((ProcessorBase2)header).Send(ErrorCode.ConversionNotImplemented);
			return;
		case ImageKind.Ycck:
			if (header.H != 4)
			{
				((ProcessorBase2)header).Send(ErrorCode.BadJpegColorSpace);
			}
			switch (header.I)
			{
			case ImageKind.Cmyk:
				this.skipTables = false;
				this.converter = new PixelConverter.ConvertDelegate(this.ConvertCmykToYcck);
				return;
			case ImageKind.Ycck:
				this.converter = new PixelConverter.ConvertDelegate(this.CopyComponents);
				return;
			default:
				((ProcessorBase2)header).Send(ErrorCode.ConversionNotImplemented);
				return;
			}
		// Any other target kind needs an identical source kind and matching header.H and header.O.
		// The plain component copy is chosen regardless.
		default:
			if (header.q != header.I || header.H != header.O)
			{
				((ProcessorBase2)header).Send(ErrorCode.ConversionNotImplemented);
			}
			this.converter = new PixelConverter.ConvertDelegate(this.CopyComponents);
			return;
		}
	}

	/// <summary>
	/// Call this before the converter. Skipping it leaves the table null for the three routines
	/// that read it.
	/// </summary>
	public void Prepare()
	{
		if (!this.skipTables)
		{
			this.BuildTables();
		}
	}

	/// <summary>
	/// Builds eight 256-entry slices of 16.16 fixed-point products. Slices 0, 256 and 512 hold luma
	/// weights for R, G and B. Slices 768, 1024 and 1280 feed Cb, and slices 1280, 1536 and 1792
	/// feed Cr, so slice 1280 (0.5 times the value) is shared. The weights 19595, 38470 and 7471
	/// sum to 65536, so white (255,255,255) gives (65536*255 + 32768) &gt;&gt; 16 = 255.
	/// </summary>
	private void BuildTables()
	{
		this.table = new int[2048];
		for (int i = 0; i <= 255; i++)
		{
			this.table[i] = PixelConverter.ToFixed(0.299) * i;
			this.table[i + 256] = PixelConverter.ToFixed(0.587) * i;
			// Adding 32768 (one half in 16.16) to one term per sum makes the final shift round to
			// nearest.
			this.table[i + 512] = PixelConverter.ToFixed(0.114) * i + 32768;
			this.table[i + 768] = -PixelConverter.ToFixed(0.168735892) * i;
			this.table[i + 1024] = -PixelConverter.ToFixed(0.331264108) * i;
			// 8388608 is 128 << 16, which centres the chroma at 128. Together with 32767 for
			// rounding, white gives (0 + 8421375) >> 16 = 128.
			this.table[i + 1280] = PixelConverter.ToFixed(0.5) * i + 8388608 + 32768 - 1;
			this.table[i + 1536] = -PixelConverter.ToFixed(0.418687589) * i;
			this.table[i + 1792] = -PixelConverter.ToFixed(0.081312411) * i;
		}
	}

	/// <summary>
	/// Scales to 16.16 fixed point and rounds. For example, 0.299 * 65536 + 0.5 = 19595.76, which
	/// becomes 19595.
	/// </summary>
	private static int ToFixed(double value)
	{
		return (int)(value * 65536.0 + 0.5);
	}

	/// <summary>
	/// Reads three bytes per pixel for header.jbn pixels per row. It writes Y, Cb and Cr into
	/// planes 0, 1 and 2, using only table lookups, additions and a 16-bit shift.
	/// </summary>
	private void ConvertRgbToYcc(byte[][] input, int inputRow, byte[][][] output, int outputRow, int rowCount)
	{
		int num = this.header.jbn;
		for (int i = 0; i < rowCount; i++)
		{
			int num2 = 0;
			for (int j = 0; j < num; j++)
			{
				int num3 = (int)input[inputRow + i][num2];
				int num4 = (int)input[inputRow + i][num2 + 1];
				int num5 = (int)input[inputRow + i][num2 + 2];
				num2 += 3;
				output[0][outputRow][j] = (byte)(this.table[num3] + this.table[num4 + 256] + this.table[num5 + 512] >> 16);
				output[1][outputRow][j] = (byte)(this.table[num3 + 768] + this.table[num4 + 1024] + this.table[num5 + 1280] >> 16);
				output[2][outputRow][j] = (byte)(this.table[num3 + 1280] + this.table[num4 + 1536] + this.table[num5 + 1792] >> 16);
			}
			outputRow++;
		}
	}

	private void ConvertRgbToGray(byte[][] input, int inputRow, byte[][][] output, int outputRow, int rowCount)
	{
		int ud = this.header.jbn;
		for (int i = 0; i < rowCount; i++)
		{
			int num = 0;
			for (int j = 0; j < ud; j++)
			{
				int num2 = (int)input[inputRow + i][num];
				int num3 = (int)input[inputRow + i][num + 1];
				int num4 = (int)input[inputRow + i][num + 2];
				num += 3;
				output[0][outputRow][j] = (byte)(this.table[num2] + this.table[num3 + 256] + this.table[num4 + 512] >> 16);
			}
			outputRow++;
		}
	}

	/// <summary>
	/// Inverts C, M and Y with 255 - x, treats the results as R, G and B for the YCC tables, and
	/// copies K unchanged into plane 3. The input stride is 4 bytes.
	/// </summary>
	private void ConvertCmykToYcck(byte[][] input, int inputRow, byte[][][] output, int outputRow, int rowCount)
	{
		int num = this.header.jbn;
		for (int i = 0; i < rowCount; i++)
		{
			int num2 = 0;
			for (int j = 0; j < num; j++)
			{
				int num3 = 255 - (int)input[inputRow + i][num2];
				int num4 = 255 - (int)input[inputRow + i][num2 + 1];
				int num5 = 255 - (int)input[inputRow + i][num2 + 2];
				output[3][outputRow][j] = input[inputRow + i][num2 + 3];
				num2 += 4;
				output[0][outputRow][j] = (byte)(this.table[num3] + this.table[num4 + 256] + this.table[num5 + 512] >> 16);
				output[1][outputRow][j] = (byte)(this.table[num3 + 768] + this.table[num4 + 1024] + this.table[num5 + 1280] >> 16);
				output[2][outputRow][j] = (byte)(this.table[num3 + 1280] + this.table[num4 + 1536] + this.table[num5 + 1792] >> 16);
			}
			outputRow++;
		}
	}

	/// <summary>
	/// Stores R - G + 128, G, and B - G + 128. The byte cast wraps negative values: R=10 and G=200
	/// give -62, stored as 194.
	/// </summary>
	private void ConvertRgbSubtractGreen(byte[][] input, int inputRow, byte[][][] output, int outputRow, int rowCount)
	{
		int ud = this.header.jbn;
		for (int i = 0; i < rowCount; i++)
		{
			int num = 0;
			for (int j = 0; j < ud; j++)
			{
				int num2 = (int)input[inputRow + i][num];
				int num3 = (int)input[inputRow + i][num + 1];
				int num4 = (int)input[inputRow + i][num + 2];
				output[0][outputRow][j] = (byte)(num2 - num3 + 128);
				output[1][outputRow][j] = (byte)num3;
				output[2][outputRow][j] = (byte)(num4 - num3 + 128);
				num += 3;
			}
			outputRow++;
		}
	}

	/// <summary>
	/// Copies only the first byte of each pixel, stepping header.O bytes between pixels. For 3-byte
	/// input it reads bytes 0, 3, 6 and so on.
	/// </summary>
	private void CopyFirstComponent(byte[][] input, int inputRow, byte[][][] output, int outputRow, int rowCount)
	{
		int ud = this.header.jbn;
		int jd = this.header.O;
		for (int i = 0; i < rowCount; i++)
		{
			int num = 0;
			for (int j = 0; j < ud; j++)
			{
				output[0][outputRow][j] = input[inputRow + i][num];
				num += jd;
			}
			outputRow++;
		}
	}

	private void CopyRgb(byte[][] input, int inputRow, byte[][][] output, int outputRow, int rowCount)
	{
		int ud = this.header.jbn;
		for (int i = 0; i < rowCount; i++)
		{
			int num = 0;
			for (int j = 0; j < ud; j++)
			{
				output[0][outputRow][j] = input[inputRow + i][num];
				output[1][outputRow][j] = input[inputRow + i][num + 1];
				output[2][outputRow][j] = input[inputRow + i][num + 2];
				num += 3;
			}
			outputRow++;
		}
	}

	/// <summary>
	/// General de-interleave: for each of header.H components, reads every header.H-th byte
	/// starting at that component's offset.
	/// </summary>
	private void CopyComponents(byte[][] input, int inputRow, byte[][][] output, int outputRow, int rowCount)
	{
		int hd = this.header.H;
		int ud = this.header.jbn;
		for (int i = 0; i < rowCount; i++)
		{
			for (int j = 0; j < hd; j++)
			{
				int num = 0;
				for (int k = 0; k < ud; k++)
				{
					output[j][outputRow][k] = input[inputRow + i][num + j];
					num += hd;
				}
			}
			outputRow++;
		}
	}

	/// <summary>
	/// The input rows are interleaved and read from inputRow + i. Output rows start at outputRow
	/// and advance once per converted row.
	/// </summary>
	internal delegate void ConvertDelegate(byte[][] input, int inputRow, byte[][][] output, int outputRow, int rowCount);
}

/// <summary>
/// Chunk body holding three big-endian int32 values and then Count big-endian 16-bit values.
/// </summary>
internal sealed class ArrayShape : FourCcChunk
{
	public int Header;

	public int Rows;

	public int Count;

	public int[] Values;

	protected internal ArrayShape(int tag, byte[] data, int offset, int length) : base(tag, data, offset, offset + 8)
	{
		this.Header = RecordHeader4.ReadBigEndianInt32(data, offset);
		this.Rows = RecordHeader4.ReadBigEndianInt32(data, offset + 4);
		this.Count = RecordHeader4.ReadBigEndianInt32(data, offset + 8);
		// The bounds check uses long arithmetic so that a large Count cannot overflow. With
		// Count=3 it needs offset + 18 <= data.Length; a negative Count is also rejected.
		if (this.Count < 0 || (long)offset + 12L + (long)this.Count * 2L > (long)data.Length)
		{
			throw new ArgumentOutOfRangeException(nameof(data));
		}
		this.Values = new int[this.Count];
		for (int i = 0; i < this.Count; i++)
		{
			// The mask keeps each 16-bit value unsigned in the range 0..65535 instead of
			// sign-extending it.
			this.Values[i] = (RecordHeader4.ReadBigEndianInt16(data, offset + 12 + i * 2) & 65535);
		}
	}

	public override string ToString()
	{
		return new StringBuilder(EmbeddedStrings.GetString(-1352013737)).Append(base.ToString()).Append(EmbeddedStrings.GetString(-1352124459)).Append(Convert.ToString(this.Count)).Append(EmbeddedStrings.GetString(-1352124480) + Convert.ToString(this.Values.Length) + EmbeddedStrings.GetString(-1352124434)).Append(']').ToString();
	}

	/// <summary>
	/// Maps 0..65535 onto 0.0..1.0 by dividing by 65535.
	/// </summary>
	public static double GetCodeName(int value)
	{
		return (double)value / 65535.0;
	}

	/// <summary>
	/// Scales by 65535 and rounds half up. For example, 0.25 gives floor(16383.75 + 0.5) = 16384.
	/// </summary>
	public static short FromUnitRange(double value)
	{
		return (short)Math.Floor(value * 65535.0 + 0.5);
	}

	/// <summary>
	/// Divides by 256. For example, 384 gives 1.5.
	/// </summary>
	public static double GetTypeName(int value)
	{
		return (double)value / 256.0;
	}

	public int GetValue(int index)
	{
		return this.Values[index];
	}
}

internal sealed partial class ActionTarget : DeferredBase
{
	private ActionTarget(NodeList2 items)
	{
		this.gaa = items;
	}

	internal override TreeNodeBase GetOrCreateResult()
	{
		return this.gaa;
	}

	/// <summary>
	/// Resolves entry 0. A dictionary is returned wrapped as a scene node built from it. Anything
	/// else, such as an integer page number, gives null.
	/// </summary>
	public RotatedElement ResolveValue()
	{
		HashDictionary dictionary = ValueHelpers.GetResolvedObject(this.gaa, 0, true, Array.Empty<ValueKind>()) as HashDictionary;
		if (dictionary == null)
		{
			return null;
		}
		return (RotatedElement)(object)ElementExtensions2.GetOrCreate<SceneNode>(dictionary, () => SceneNode.CreateFromNode(dictionary));
	}

	/// <summary>
	/// Rejects null, then stores the value returned by GetEmpty on the value's underlying node into
	/// entry 0.
	/// </summary>
	public void Page(RotatedElement value)
	{
		if (value == null)
		{
			throw new ArgumentNullException(EmbeddedStrings.GetString(-1351775009));
		}
		this.gaa[0] = ((ClonableNode)((DeferredBase)value).GetOrCreateResult()).GetEmpty();
	}

	public int? PageNumber()
	{
		IntegerValue number = ValueHelpers.GetResolvedObject(this.gaa, 0, true, Array.Empty<ValueKind>()) as IntegerValue;
		if (number == null)
		{
			return null;
		}
		return number.GetEmpty();
	}

	/// <summary>
	/// Rejects null and negative page numbers, then stores the number as an integer node in entry
	/// 0.
	/// </summary>
	public void PageNumber(int? value)
	{
		if (!value.HasValue)
		{
			throw new ArgumentNullException(EmbeddedStrings.GetString(-1351775022));
		}
		if (value.Value < 0)
		{
			throw ExceptionFactory.OutOfRangeCapacity(new object[]
			{
				EmbeddedStrings.GetString(-1352025634),
				value,
				0
			});
		}
		this.gaa[0] = IntegerValue.Create(value.Value);
	}

	/// <summary>
	/// Maps the symbol in entry 1 to a fit type. A missing symbol, or one not listed here, reads as
	/// LeftTopZoom.
	/// </summary>
	public ActionOptions FitType()
	{
		Symbol symbol = ValueHelpers.GetObjectOrDefault<Symbol>(this.gaa, 1, Symbol.Empty);
		if (Symbol.JT.Equals(symbol))
		{
			return ActionOptions.FitPage;
		}
		if (Symbol.rT.Equals(symbol))
		{
			return ActionOptions.FitPageHorizontal;
		}
		if (Symbol.jT.Equals(symbol))
		{
			return ActionOptions.FitPageVertical;
		}
		if (Symbol.hT.Equals(symbol))
		{
			return ActionOptions.FitRectangle;
		}
		if (Symbol.gT.Equals(symbol))
		{
			return ActionOptions.FitContent;
		}
		if (Symbol.nT.Equals(symbol))
		{
			return ActionOptions.FitContentHorizontal;
		}
		if (Symbol.QT.Equals(symbol))
		{
			return ActionOptions.FitContentVertical;
		}
		return ActionOptions.LeftTopZoom;
	}

	/// <summary>
	/// Operand positions by fit type: LeftTopZoom keeps top, left and zoom at 2, 3 and 4.
	/// FitRectangle keeps top, bottom, right and left at 2, 3, 4 and 5. The horizontal fits keep
	/// left at 2 and the vertical fits keep top at 2.
	/// </summary>
	public double? Top()
	{
		if (this.FitType() == ActionOptions.LeftTopZoom || this.FitType() == ActionOptions.FitPageVertical || this.FitType() == ActionOptions.FitRectangle || this.FitType() == ActionOptions.FitContentVertical)
		{
			NumericValue number = ValueHelpers.GetResolvedObject(this.gaa, 2, true, Array.Empty<ValueKind>()) as NumericValue;
			if (number != null)
			{
				return number.GetEmpty();
			}
		}
		return null;
	}

	/// <summary>
	/// Throws for fit types that have no top operand, and never changes the fit type itself.
	/// </summary>
	public void Top(double? value)
	{
		if (!value.HasValue)
		{
			throw new ArgumentNullException(EmbeddedStrings.GetString(-1351775031));
		}
		if (this.FitType() != ActionOptions.LeftTopZoom && this.FitType() != ActionOptions.FitPageVertical && this.FitType() != ActionOptions.FitRectangle && this.FitType() != ActionOptions.FitContentVertical)
		{
			throw ExceptionFactory.InvalidOperationJoined(new object[]
			{
				EmbeddedStrings.GetString(-1351774980),
				EmbeddedStrings.GetString(-1351774993),
				EmbeddedStrings.GetString(-1351774435),
				EmbeddedStrings.GetString(-1351774457),
				EmbeddedStrings.GetString(-1351774414)
			});
		}
		this.gaa[2] = NumericValue.FromDouble(value.Value);
	}

	public double? Left()
	{
		if (this.FitType() == ActionOptions.FitPageHorizontal || this.FitType() == ActionOptions.FitContentHorizontal)
		{
			NumericValue number = ValueHelpers.GetResolvedObject(this.gaa, 2, true, Array.Empty<ValueKind>()) as NumericValue;
			if (number == null)
			{
				return null;
			}
			return number.GetEmpty();
		}
		if (this.FitType() == ActionOptions.LeftTopZoom)
		{
			NumericValue number2 = ValueHelpers.GetResolvedObject(this.gaa, 3, true, Array.Empty<ValueKind>()) as NumericValue;
			if (number2 == null)
			{
				return null;
			}
			return number2.GetEmpty();
		}
		if (this.FitType() == ActionOptions.FitRectangle)
		{
			NumericValue number3 = ValueHelpers.GetResolvedObject(this.gaa, 5, true, Array.Empty<ValueKind>()) as NumericValue;
			if (number3 == null)
			{
				return null;
			}
			return number3.GetEmpty();
		}
		return null;
	}

	/// <summary>
	/// Writes to the slot for the current fit type: index 2 for the horizontal fits, 3 for
	/// LeftTopZoom and 5 for FitRectangle.
	/// </summary>
	public void Left(double? value)
	{
		if (!value.HasValue)
		{
			throw new ArgumentNullException(EmbeddedStrings.GetString(-1351774373));
		}
		if (this.FitType() != ActionOptions.LeftTopZoom && this.FitType() != ActionOptions.FitPageHorizontal && this.FitType() != ActionOptions.FitRectangle && this.FitType() != ActionOptions.FitContentHorizontal)
		{
			throw ExceptionFactory.InvalidOperationJoined(new object[]
			{
				EmbeddedStrings.GetString(-1351774980),
				EmbeddedStrings.GetString(-1351774993),
				EmbeddedStrings.GetString(-1351774386),
				EmbeddedStrings.GetString(-1351774457),
				EmbeddedStrings.GetString(-1351774346)
			});
		}
		if (this.FitType() == ActionOptions.FitPageHorizontal || this.FitType() == ActionOptions.FitContentHorizontal)
		{
			this.gaa[2] = NumericValue.FromDouble(value.Value);
			return;
		}
		if (this.FitType() == ActionOptions.LeftTopZoom)
		{
			this.gaa[3] = NumericValue.FromDouble(value.Value);
			return;
		}
		this.gaa[5] = NumericValue.FromDouble(value.Value);
	}

	public double? Right()
	{
		if (this.FitType() == ActionOptions.FitRectangle)
		{
			NumericValue number = ValueHelpers.GetResolvedObject(this.gaa, 4, true, Array.Empty<ValueKind>()) as NumericValue;
			if (number != null)
			{
				return number.GetEmpty();
			}
		}
		return null;
	}

	public void Right(double? value)
	{
		if (!value.HasValue)
		{
			throw new ArgumentNullException(EmbeddedStrings.GetString(-1351774307));
		}
		if (this.FitType() != ActionOptions.FitRectangle)
		{
			throw ExceptionFactory.InvalidOperationJoined(new object[]
			{
				EmbeddedStrings.GetString(-1351774980),
				EmbeddedStrings.GetString(-1351774457)
			});
		}
		this.gaa[4] = NumericValue.FromDouble(value.Value);
	}

	public double? Bottom()
	{
		if (this.FitType() == ActionOptions.FitRectangle)
		{
			NumericValue number = ValueHelpers.GetResolvedObject(this.gaa, 3, true, Array.Empty<ValueKind>()) as NumericValue;
			if (number != null)
			{
				return number.GetEmpty();
			}
		}
		return null;
	}

	public void Bottom(double? value)
	{
		if (!value.HasValue)
		{
			throw new ArgumentNullException(EmbeddedStrings.GetString(-1351774320));
		}
		if (this.FitType() != ActionOptions.FitRectangle)
		{
			throw ExceptionFactory.InvalidOperationJoined(new object[]
			{
				EmbeddedStrings.GetString(-1351774980),
				EmbeddedStrings.GetString(-1351774457)
			});
		}
		this.gaa[3] = NumericValue.FromDouble(value.Value);
	}

	public double? Zoom()
	{
		if (this.FitType() == ActionOptions.LeftTopZoom)
		{
			NumericValue number = ValueHelpers.GetResolvedObject(this.gaa, 4, true, Array.Empty<ValueKind>()) as NumericValue;
			if (number != null)
			{
				return number.GetEmpty();
			}
		}
		return null;
	}

	public void Zoom(double? value)
	{
		if (!value.HasValue)
		{
			throw new ArgumentNullException(EmbeddedStrings.GetString(-1351774329));
		}
		if (this.FitType() != ActionOptions.LeftTopZoom)
		{
			throw ExceptionFactory.InvalidOperationJoined(new object[]
			{
				EmbeddedStrings.GetString(-1351774980),
				EmbeddedStrings.GetString(-1351774993)
			});
		}
		this.gaa[4] = NumericValue.FromDouble(value.Value);
	}

	/// <summary>
	/// Sets the fit symbol and then resizes the list to exactly 2 plus the operand count: 4 for
	/// FitRectangle, 3 for LeftTopZoom, 1 for the single-edge fits and 0 for FitPage and
	/// FitContent. The symbol is written before the values are checked, so it has already changed
	/// when a length or null check throws.
	/// </summary>
	public void ApplyFit(ActionOptions fitType, double?[] values)
	{
		// Pads with empty nodes so that index 1 exists before the symbol is assigned.
		while (this.gaa.Count < 2)
		{
			this.gaa.Add(VisitableNode.GetEmpty());
		}
		int count = 0;
		switch (fitType)
		{
		case ActionOptions.FitRectangle:
			this.gaa[1] = Symbol.hT;
			count = 4;
			break;
		// Writes Symbol.Qd. FitType does not list this symbol, so it reads back as LeftTopZoom
		// through the fallback.
		case ActionOptions.LeftTopZoom:
			this.gaa[1] = Symbol.Qd;
			count = 3;
			break;
		case ActionOptions.FitPageVertical:
			this.gaa[1] = Symbol.jT;
			count = 1;
			break;
		case ActionOptions.FitContentVertical:
			this.gaa[1] = Symbol.QT;
			count = 1;
			break;
		case ActionOptions.FitPageHorizontal:
			this.gaa[1] = Symbol.rT;
			count = 1;
			break;
		case ActionOptions.FitContentHorizontal:
			this.gaa[1] = Symbol.nT;
			count = 1;
			break;
		case ActionOptions.FitPage:
			this.gaa[1] = Symbol.JT;
			break;
		case ActionOptions.FitContent:
			this.gaa[1] = Symbol.gT;
			break;
		}
		if (count != values.Length)
		{
			throw new ArgumentException(EmbeddedStrings.GetString(-1351774278) + EmbeddedStrings.GetString(-1351774242) + EmbeddedStrings.GetString(-1351750357) + count.ToString() + EmbeddedStrings.GetString(-1352013666));
		}
		if (Enumerable.Any<double?>(values, value => !value.HasValue))
		{
			throw new ArgumentNullException(EmbeddedStrings.GetString(-1351774257));
		}
		while (this.gaa.Count < 2 + count)
		{
			this.gaa.Add(VisitableNode.GetEmpty());
		}
		while (this.gaa.Count > 2 + count)
		{
			this.gaa.RemoveAt(this.gaa.Count - 1);
		}
		// Values go to index 2 upward in array order. By the getters' positions, a FitRectangle
		// array is read back as top, bottom, right, left.
		for (int i = 0; i < count; i++)
		{
			this.gaa[i + 2] = NumericValue.FromDouble(values[i].Value);
		}
	}

	/// <summary>
	/// Shows the fit type followed by each operand from index 2, skipping any entry that is the
	/// same instance as the shared empty node.
	/// </summary>
	public override string ToString()
	{
		return this.FitType().ToString() + EmbeddedStrings.GetString(-1352011435) + string.Join(EmbeddedStrings.GetString(-1352011435), Enumerable.Select<VisitableNode, string>(Enumerable.Where<VisitableNode>(Enumerable.Skip<VisitableNode>(this.gaa, 2), item => (object)item != (object)VisitableNode.GetEmpty()), item => item.ToString()));
	}

	/// <summary>
	/// Builds the wrapper through ElementExtensions2.GetOrCreate, keyed on the given list.
	/// </summary>
	internal static ActionTarget Wrap(NodeList2 items)
	{
		return ElementExtensions2.GetOrCreate<ActionTarget>(items, () => new ActionTarget(items));
	}

	/// <summary>
	/// Page 0 with the FitPage symbol and no operands.
	/// </summary>
	internal static ActionTarget CreateDefault()
	{
		NodeList2 items = NodeList2.GetEmpty();
		items.Add(IntegerValue.Create(0));
		items.Add(Symbol.JT);
		return new ActionTarget(items);
	}
}
