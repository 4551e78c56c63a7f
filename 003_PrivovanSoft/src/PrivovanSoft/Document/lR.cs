/*
 * Lays out and draws container content and text columns, decodes uncompressed device-independent
 * bitmaps into SkiaSharp bitmaps, reads two metafile record layouts, and holds character
 * substitution tables. ContainerLayout owns a ContentNavigator that LayoutBlocks fills under a
 * locked, non-breaking copy of the pagination context, and that Render draws after shifting the
 * matrix to the container's corner. PixelBitmapDecoder rewrites its source's pixel buffer into
 * four bytes per pixel and flips the row order before it pins that buffer for an SKBitmap.
 * CharacterMaps builds its lookup tables once, in its static constructor, and keys them by
 * lower-cased name.
 */
using PrivovanSoft.Document.Drawing;
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;

namespace PrivovanSoft.Document
{
	internal abstract partial class ContainerLayout : ElementGroup
	{
		/// <summary>
		/// Every container gets its own ContentNavigator at construction, so Layout is never null
		/// for the methods below.
		/// </summary>
		public ContainerLayout(ElementGroup parent) : base(parent)
		{
			this.Layout = new ContentNavigator(this);
		}

		/// <summary>
		/// Padding is not stored here; it comes from the enclosing group, which must be a
		/// LayoutNode or the cast throws.
		/// </summary>
		public override Element GetPadding()
		{
			return ((LayoutNode)this.Group()).GetPadding();
		}

		/// <summary>
		/// Bounds are detached first, but only when present. The node is then unlinked on both
		/// sides, previous and next, so neighbours no longer point at it.
		/// </summary>
		public override void Detach()
		{
			if (this.Bounds() != null)
			{
				this.Bounds().Detach();
			}
			((LayoutNode)this).UnlinkPrevious();
			this.UnlinkNext();
		}

		/// <summary>
		/// Lays the blocks out into the navigator and sizes it to the container's width and to the
		/// bottom of the navigator's last-reached child, or to zero height when it has none.
		/// </summary>
		protected void LayoutBlocks(PaginationContext context, BlockCollection blocks)
		{
			// The settings below change a clone, so the caller's context keeps its own renderer
			// and break, hyphen and wrap flags. The blocks are placed with no renderer, no
			// breaking, hyphenation or wrapping, and the context is locked.
			PaginationContext layoutContext = context.Clone();
			layoutContext.Renderer = null;
			layoutContext.AllowBreak = false;
			layoutContext.AllowHyphen = false;
			layoutContext.AllowWrap = false;
			layoutContext.IsDirty = false;
			layoutContext.IsLocked = true;
			layoutContext.KeepTogether = false;
			layoutContext.Blocks = blocks;
			this.Layout.GetPlacement(layoutContext);
			((LayoutNode)this.Layout).Bounds(new Rectangle(0.0, 0.0, ((LayoutNode)this).Bounds().Width, this.Layout.HasChildren() ? this.Layout.PreviousInGroup().Bounds().Bottom : 0.0));
		}

		/// <summary>
		/// Appends one ColumnSeparatorElement per column, each with a left offset and width but
		/// zero height and top. A nonzero settings.ColumnCount overrides the section's own column
		/// count but still uses the section's SpaceBetween.
		/// </summary>
		protected void LayoutColumns(Section section, NoteSettings settings)
		{
			TextColumnCollection columns = section.PageSetup.TextColumns;
			if (settings.ColumnCount == 0)
			{
				// Evenly spaced columns share the width left after the gaps. For example, width
				// 500, three columns and spacing 25 give (500 - 2*25)/3 = 150, so the columns
				// start at 0, 175 and 350.
				if (columns.EvenlySpaced)
				{
					double columnWidth = (((LayoutNode)this).Bounds().Width - columns.SpaceBetween * (columns.Count - 1)) / columns.Count;
					double left = 0.0;
					for (int i = 0; i < columns.Count; i++)
					{
						ColumnSeparatorElement column = new ColumnSeparatorElement(this);
						this.AppendChild(column);
						((LayoutNode)column).Bounds(new Rectangle(left, 0.0, columnWidth, 0.0));
						left += columnWidth + columns.SpaceBetween;
					}
					return;
				}
				// Unevenly spaced columns take each TextColumn's own width, and each following
				// column begins after that column's SpaceAfter, not after the shared SpaceBetween.
				double position = 0.0;
				foreach (TextColumn textColumn in columns)
				{
					ColumnSeparatorElement column2 = new ColumnSeparatorElement(this);
					this.AppendChild(column2);
					((LayoutNode)column2).Bounds(new Rectangle(position, 0.0, textColumn.Width, 0.0));
					position += textColumn.Width + textColumn.SpaceAfter;
				}
				return;
			}
			else
			{
				// Same arithmetic as the evenly spaced case, but the column count comes from the
				// settings rather than from the section.
				double spacing = columns.SpaceBetween;
				int columnCount = settings.ColumnCount;
				double width = (((LayoutNode)this).Bounds().Width - spacing * (double)(columnCount - 1)) / (double)columnCount;
				double offset = 0.0;
				for (int j = 0; j < columnCount; j++)
				{
					ColumnSeparatorElement column3 = new ColumnSeparatorElement(this);
					this.AppendChild(column3);
					((LayoutNode)column3).Bounds(new Rectangle(offset, 0.0, width, 0.0));
					offset += width + spacing;
				}
				return;
			}
		}

		public override void Render(Canvas canvas, RenderOptions options, Matrix matrix)
		{
			// Nothing is drawn, neither the navigator nor the base content, unless
			// EnumerateNext(false) yields at least one non-null FootnoteBlock.
			if (this.EnumerateNext(false).FirstOrDefault<FootnoteBlock>() == null)
			{
				return;
			}
			// The matrix is cloned before translating, so the caller's matrix keeps its original
			// offset. Children here are then drawn relative to this container's top-left corner.
			matrix = matrix.Clone();
			matrix.Translate(((LayoutNode)this).Bounds().Left, ((LayoutNode)this).Bounds().Top);
			this.Layout.Render(canvas, options, matrix);
			base.Render(canvas, options, matrix);
		}

		/// <summary>
		/// Laid out by LayoutBlocks and drawn by Render; it is created in the constructor and is
		/// not replaced anywhere in this class.
		/// </summary>
		protected ContentNavigator Layout;
	}

	/// <summary>
	/// The attribute declares a 24-byte record. ReadFields consumes four 32-bit values, 16 bytes of
	/// it.
	/// </summary>
	[EmfRecord(RecordType = EmfRecordType.EMR_COLORCORRECTPALETTE, Size = 24u)]
	internal sealed class ColorCorrectPaletteRecord : EmfRecordBase
	{
		public uint WordCount()
		{
			return this.wordCount;
		}

		public void WordCount(uint value)
		{
			this.wordCount = value;
		}

		public uint ByteSize()
		{
			return this.byteSize;
		}

		public void ByteSize(uint value)
		{
			this.byteSize = value;
		}

		public uint ThirdValue()
		{
			return this.thirdValue;
		}

		public void ThirdValue(uint value)
		{
			this.thirdValue = value;
		}

		public uint FourthValue()
		{
			return this.fourthValue;
		}

		public void FourthValue(uint value)
		{
			this.fourthValue = value;
		}

		/// <summary>
		/// The four values are read in a fixed order from the reader's current position, so the
		/// stream must already be past the part of the record that precedes them.
		/// </summary>
		public override void ReadFields(System.IO.BinaryReader reader)
		{
			this.WordCount(reader.ReadUInt32());
			this.ByteSize(reader.ReadUInt32());
			this.ThirdValue(reader.ReadUInt32());
			this.FourthValue(reader.ReadUInt32());
		}

		private uint wordCount;
		private uint byteSize;
		private uint thirdValue;
		private uint fourthValue;
	}

	/// <summary>
	/// The whole conversion runs in the constructor. When it succeeds, GetBitmap returns an
	/// SKBitmap over the source's rewritten pixel buffer. A missing header or any nonzero
	/// compression leaves the bitmap null without throwing.
	/// </summary>
	internal sealed class PixelBitmapDecoder
	{
		public PixelBitmapDecoder(BitmapSource source)
		{
			this.SetSource(source);
			BitmapInfoHeader header = this.GetSource().GetHeader() as BitmapInfoHeader;
			if (header == null || (int)header.Compression() != 0)
			{
				return;
			}
			// The product is computed as a long, so a four-byte-per-pixel buffer larger than
			// int.MaxValue is rejected before any array is allocated. Zero or negative sizes are
			// rejected as well.
			if (header.Width() <= 0 || header.Height() <= 0 || (long)header.Width() * header.Height() * 4L > int.MaxValue)
			{
				throw new InvalidOperationException(StringTable.Get(-1806930182));
			}
			SKColorType colorType = SKColorType.Bgra8888;
			SKAlphaType alphaType = SKAlphaType.Premul;
			switch (header.BitCount())
			{
				// Each source pixel here is three bytes, and each row is padded up to a multiple
				// of four bytes. For width 5 a row holds 15 data bytes plus 1 pad byte, so the
				// stride is 16. The copy writes each pixel as four bytes with the fourth set to
				// 255 and keeps the first three in their stored order.
				case BitmapCompression.BI_BITCOUNT_5:
				{
					long sourceStride = ((long)header.Width() * 3L + 3L) & ~3L;
					byte[] sourceData = this.GetSource().GetPixelData();
					// The bound check covers only the last row's data, not its padding, because
					// the loop never reads those trailing pad bytes.
					if (sourceData == null || sourceStride * (header.Height() - 1) + (long)header.Width() * 3L > sourceData.Length)
					{
						throw new InvalidOperationException(StringTable.Get(-1806930182));
					}
					byte[] expanded = new byte[header.Width() * header.Height() * 4];
					int target = 0;
					int sourceIndex = 0;
					for (int row = 0; row < header.Height(); row++)
					{
						for (int column = 0; column < header.Width(); column++)
						{
							expanded[target] = this.GetSource().GetPixelData()[sourceIndex];
							expanded[target + 1] = this.GetSource().GetPixelData()[sourceIndex + 1];
							expanded[target + 2] = this.GetSource().GetPixelData()[sourceIndex + 2];
							expanded[target + 3] = 255;
							target += 4;
							sourceIndex += 3;
						}
						// Skips the pad bytes at the end of each row. With width 5, 15 % 4 = 3, so
						// sourceIndex advances by 4 - 3 = 1 byte.
						if (header.Width() * 3 % 4 != 0)
						{
							sourceIndex += 4 - header.Width() * 3 % 4;
						}
					}
					this.GetSource().SetPixelData(expanded);
					break;
				}
				// Each source bit selects one of the first two four-byte color table entries, and
				// each pixel expands to four output bytes.
				case BitmapCompression.BI_BITCOUNT_1:
				{
					byte[] expanded = new byte[header.Width() * header.Height() * 4];
					// Rounds the row's bit count up to a multiple of 32 bits and converts it to
					// bytes. A product of 10 bits gives (10 + 31) & -32 = 32 bits, so the stride
					// is 4 bytes.
					int stride = (header.Width() * header.Planes() * (int)header.BitCount() + 31 & -32) / 8;
					byte[] sourceData = this.GetSource().GetPixelData();
					if (stride < 0 || sourceData == null || (long)stride * header.Height() > sourceData.Length)
					{
						throw new InvalidOperationException(StringTable.Get(-1806930182));
					}
					for (int row = 0; row < header.Height(); row++)
					{
						int column = 0;
						for (int index = 0; index < stride; index++)
						{
							// Bits are taken from the most significant end of each byte, bit 7
							// first. The column counter stops at the image width, so padding bits
							// at the end of a row are never written out.
							for (int bit = 7; column < header.Width() && bit > -1; column++, bit--)
							{
								// Each source byte covers eight pixels, which is 32 output bytes.
								// So byte index 2 with bit 5 lands at row start + 64 + 8.
								int offset = row * header.Width() * 4 + index * 32 + (7 - bit) * 4;
								// A set bit picks the table entry at offset 4 and a clear bit
								// picks offset 0. Three bytes are copied from the chosen entry,
								// and alpha is forced to 255.
								int entry = (this.GetSource().GetPixelData()[row * stride + index] & 1 << bit) != 0 ? 4 : 0;
								expanded[offset] = this.GetSource().GetColorTable()[entry];
								expanded[offset + 1] = this.GetSource().GetColorTable()[entry + 1];
								expanded[offset + 2] = this.GetSource().GetColorTable()[entry + 2];
								expanded[offset + 3] = 255;
							}
						}
					}
					this.GetSource().SetPixelData(expanded);
					break;
				}
			}
			// Other bit counts skip the switch and are used as stored, so their buffer must
			// already hold four bytes per pixel. The size check below rejects any buffer that is
			// too short for the declared size.
			SKImageInfo skimageInfo = new SKImageInfo(header.Width(), header.Height(), colorType, alphaType);
			if (this.GetSource().GetPixelData() == null || (long)skimageInfo.RowBytes * skimageInfo.Height > this.GetSource().GetPixelData().Length)
			{
				throw new InvalidOperationException(StringTable.Get(-1806930182));
			}
			// Reverses the row order before handing the buffer to Skia, so the last stored row
			// becomes the top row.
			this.GetSource().SetPixelData(PixelBitmapDecoder.FlipRows(this.GetSource().GetPixelData(), skimageInfo.Width, skimageInfo.Height, skimageInfo.BytesPerPixel));
			// The buffer stays pinned after a successful install because the bitmap reads the
			// pixels from that address; the bitmap frees it when it releases the pixels.
			GCHandle handle = GCHandle.Alloc(this.GetSource().GetPixelData(), GCHandleType.Pinned);
			try
			{
				IntPtr intPtr = handle.AddrOfPinnedObject();
				int rowBytes = skimageInfo.RowBytes;
				SKBitmap skbitmap = new SKBitmap();
				if (!skbitmap.InstallPixels(skimageInfo, intPtr, rowBytes, (pixels, context) => handle.Free()))
				{
					throw new InvalidOperationException(StringTable.Get(-1806930182));
				}
				this.SetBitmap(skbitmap);
			}
			catch
			{
				if (handle.IsAllocated)
				{
					handle.Free();
				}
				throw;
			}
		}

		/// <summary>
		/// Copies row i into row height - 1 - i. With height 3, rows 0, 1 and 2 land at 2, 1 and 0.
		/// Bytes beyond height * rowSize stay zero in the new array, which has the same length as
		/// the input.
		/// </summary>
		public static byte[] FlipRows(byte[] data, int width, int height, int bytesPerPixel)
		{
			int rowSize = width * bytesPerPixel;
			byte[] flipped = new byte[data.Length];
			for (int i = 0; i < height; i++)
			{
				int sourceOffset = i * rowSize;
				int targetOffset = (height - 1 - i) * rowSize;
				Buffer.BlockCopy(data, sourceOffset, flipped, targetOffset, rowSize);
			}
			return flipped;
		}

		public BitmapSource GetSource()
		{
			return this.source;
		}

		public void SetSource(BitmapSource value)
		{
			this.source = value;
		}

		public SKBitmap GetBitmap()
		{
			return this.bitmap;
		}

		public void SetBitmap(SKBitmap value)
		{
			this.bitmap = value;
		}

		private BitmapSource source;

		private SKBitmap bitmap;
	}

	/// <summary>
	/// Reads a transparent block-transfer record. The embedded bitmap is read only when the record
	/// declares a nonzero bitmap-info size.
	/// </summary>
	[EmfRecord(RecordType = EmfRecordType.EMR_TRANSPARENTBLT, HasBitmap = true)]
	internal sealed class TransparentBltRecord : EmfRecordBase
	{
		public TransparentBltRecord()
		{
			this.Header(new RecordHeader());
			this.SourceTransform(new TransformData());
			this.BackgroundColor(new RgbColorRecord());
			this.TransparentColor(new RgbColorRecord());
		}

		/// <summary>
		/// Returns the stream position where the record begins, which ReadFields stores through
		/// RecordStart.
		/// </summary>
		public long WordCount()
		{
			return this.recordStart;
		}

		public void RecordStart(long value)
		{
			this.recordStart = value;
		}

		public RecordHeader Header()
		{
			return this.header;
		}

		public void Header(RecordHeader value)
		{
			this.header = value;
		}

		public int XDest()
		{
			return this.xDest;
		}

		public void XDest(int value)
		{
			this.xDest = value;
		}

		/// <summary>
		/// Returns the destination y coordinate stored by YDest.
		/// </summary>
		public int ByteSize()
		{
			return this.yDest;
		}

		public void YDest(int value)
		{
			this.yDest = value;
		}

		public int DestWidth()
		{
			return this.destWidth;
		}

		public void DestWidth(int value)
		{
			this.destWidth = value;
		}

		public int DestHeight()
		{
			return this.destHeight;
		}

		public void DestHeight(int value)
		{
			this.destHeight = value;
		}

		public RgbColorRecord TransparentColor()
		{
			return this.transparentColor;
		}

		public void TransparentColor(RgbColorRecord value)
		{
			this.transparentColor = value;
		}

		public int XSource()
		{
			return this.xSource;
		}

		public void XSource(int value)
		{
			this.xSource = value;
		}

		public int YSource()
		{
			return this.ySource;
		}

		public void YSource(int value)
		{
			this.ySource = value;
		}

		public TransformData SourceTransform()
		{
			return this.sourceTransform;
		}

		public void SourceTransform(TransformData value)
		{
			this.sourceTransform = value;
		}

		public RgbColorRecord BackgroundColor()
		{
			return this.backgroundColor;
		}

		public void BackgroundColor(RgbColorRecord value)
		{
			this.backgroundColor = value;
		}

		public RecordMode2 Usage()
		{
			return this.usage;
		}

		public void Usage(RecordMode2 value)
		{
			this.usage = value;
		}

		public uint BitmapInfoOffset()
		{
			return this.bitmapInfoOffset;
		}

		/// <summary>
		/// This overload stores the bitmap-info offset that BitmapInfoOffset returns. ReadFields
		/// relies on it through the call WordCount(reader.ReadUInt32()).
		/// </summary>
		public void WordCount(uint value)
		{
			this.bitmapInfoOffset = value;
		}

		public uint BitmapInfoSize()
		{
			return this.bitmapInfoSize;
		}

		/// <summary>
		/// This overload stores the bitmap-info size that BitmapInfoSize returns. ReadFields tests
		/// that size to decide whether a bitmap follows.
		/// </summary>
		public void ByteSize(uint value)
		{
			this.bitmapInfoSize = value;
		}

		public uint BitsOffset()
		{
			return this.bitsOffset;
		}

		public void BitsOffset(uint value)
		{
			this.bitsOffset = value;
		}

		public uint BitsSize()
		{
			return this.bitsSize;
		}

		public void BitsSize(uint value)
		{
			this.bitsSize = value;
		}

		public int SourceWidth()
		{
			return this.sourceWidth;
		}

		public void SourceWidth(int value)
		{
			this.sourceWidth = value;
		}

		public int SourceHeight()
		{
			return this.sourceHeight;
		}

		public void SourceHeight(int value)
		{
			this.sourceHeight = value;
		}

		public DibBitmap Bitmap()
		{
			return this.bitmap;
		}

		public void Bitmap(DibBitmap value)
		{
			this.bitmap = value;
		}

		/// <summary>
		/// The field order below is the record's binary layout, so reordering any read shifts every
		/// later field. The colour and transform objects must already exist, which the constructor
		/// guarantees.
		/// </summary>
		public override void ReadFields(System.IO.BinaryReader reader)
		{
			// The record is taken to start 8 bytes before the current position, so the caller must
			// already have consumed those 8 bytes.
			this.RecordStart(reader.BaseStream.Position - 8L);
			this.Header().Read(reader);
			this.XDest(reader.ReadInt32());
			this.YDest(reader.ReadInt32());
			this.DestWidth(reader.ReadInt32());
			this.DestHeight(reader.ReadInt32());
			this.TransparentColor().Read(reader);
			this.XSource(reader.ReadInt32());
			this.YSource(reader.ReadInt32());
			this.SourceTransform().Read(reader);
			this.BackgroundColor().Read(reader);
			this.Usage((RecordMode2)reader.ReadInt32());
			this.WordCount(reader.ReadUInt32());
			this.ByteSize(reader.ReadUInt32());
			this.BitsOffset(reader.ReadUInt32());
			this.BitsSize(reader.ReadUInt32());
			this.SourceWidth(reader.ReadInt32());
			this.SourceHeight(reader.ReadInt32());
			if (this.BitmapInfoSize() != 0U)
			{
				// The bitmap gets the two offset/size pairs together with the record's start
				// position, which WordCount() returns.
				this.Bitmap(new DibBitmap(this.BitmapInfoOffset(), this.BitmapInfoSize(), this.BitsOffset(), this.BitsSize(), this.WordCount()));
				this.Bitmap().ReadPixelData(reader);
			}
		}

		private long recordStart;
		private RecordHeader header;
		private int xDest;
		private int yDest;
		private int destWidth;
		private int destHeight;
		private RgbColorRecord transparentColor;
		private int xSource;
		private int ySource;
		private int sourceWidth;
		private int sourceHeight;
		private RecordMode2 usage;
		private uint bitmapInfoOffset;
		private uint bitmapInfoSize;
		private uint bitsOffset;
		private uint bitsSize;
		private TransformData sourceTransform;
		private RgbColorRecord backgroundColor;
		private DibBitmap bitmap;
	}

	/// <summary>
	/// Fixed static defaults, set once when the class is first used and copied from the referenced
	/// members.
	/// </summary>
	internal static class DefaultSettings7
	{
		public static string DisplayName = ResourceKeys.DefaultDisplayName;

		public static Binding Category = ColorDefaults.DefaultBinding;

		public static INode Options = Catalog.DefaultOptions;

		public static ElementKind3 Level = ElementKind3.Arial;
	}

	/// <summary>
	/// A parallel static set of values with three aliases, in the same shape as DefaultSettings7
	/// plus the alias list.
	/// </summary>
	internal static class AlternateSettings3
	{
		public static string DisplayName = ResourceKeys.AlternateDisplayName;

		public static string[] Aliases = new string[]
		{
			ResourceKeys.AlternateAlias1,
			ResourceKeys.AlternateAlias2,
			ResourceKeys.AlternateAlias3
		};

		public static Binding Category = ColorDefaults.AlternateBinding;

		public static INode Options = Catalog.AlternateOptions;

		public static ElementKind3 Level = ElementKind3.None;
	}

	/// <summary>
	/// Holds character substitution tables, each mapping an input character to the character that
	/// should be shown in its place.
	/// </summary>
	internal static class CharacterMaps
	{
		/// <summary>
		/// C# runs the maps field initializer before this constructor body, so CreateMap can
		/// register into it. Because Dictionary.Add throws on a repeated key, a duplicate entry
		/// would make the type fail to initialize.
		/// </summary>
		static CharacterMaps()
		{
			Dictionary<char, char> dictionary = CharacterMaps.CreateMap(StringTable.Get(-1806945276));
			dictionary.Add('\uf020', ' ');
			dictionary.Add('\uf021', '!');
			dictionary.Add('\uf022', '∀');
			dictionary.Add('"', '∀');
			dictionary.Add('\uf023', '#');
			dictionary.Add('\uf024', '∃');
			dictionary.Add('$', '∃');
			dictionary.Add('\uf025', '%');
			dictionary.Add('\uf026', '&');
			dictionary.Add('\uf027', '∋');
			dictionary.Add('\'', '∋');
			dictionary.Add('\uf028', '(');
			dictionary.Add('\uf029', ')');
			dictionary.Add('\uf02a', '∗');
			dictionary.Add('*', '∗');
			dictionary.Add('\uf02b', '+');
			dictionary.Add('\uf02c', ',');
			dictionary.Add('\uf02d', '−');
			dictionary.Add('-', '−');
			dictionary.Add('\uf02e', '.');
			dictionary.Add('\uf02f', '/');
			dictionary.Add('\uf030', '0');
			dictionary.Add('\uf031', '1');
			dictionary.Add('\uf032', '2');
			dictionary.Add('\uf033', '3');
			dictionary.Add('\uf034', '4');
			dictionary.Add('\uf035', '5');
			dictionary.Add('\uf036', '6');
			dictionary.Add('\uf037', '7');
			dictionary.Add('\uf038', '8');
			dictionary.Add('\uf039', '9');
			dictionary.Add('\uf03a', ':');
			dictionary.Add('\uf03b', ';');
			dictionary.Add('\uf03c', '<');
			dictionary.Add('\uf03d', '=');
			dictionary.Add('\uf03e', '>');
			dictionary.Add('\uf03f', '?');
			dictionary.Add('\uf040', '≅');
			dictionary.Add('@', '≅');
			dictionary.Add('\uf041', 'Α');
			dictionary.Add('A', 'Α');
			dictionary.Add('\uf042', 'Β');
			dictionary.Add('B', 'Β');
			dictionary.Add('\uf043', 'Χ');
			dictionary.Add('C', 'Χ');
			dictionary.Add('\uf044', 'Δ');
			dictionary.Add('D', 'Δ');
			dictionary.Add('\uf045', 'Ε');
			dictionary.Add('E', 'Ε');
			dictionary.Add('\uf046', 'Φ');
			dictionary.Add('F', 'Φ');
			dictionary.Add('\uf047', 'Γ');
			dictionary.Add('G', 'Γ');
			dictionary.Add('\uf048', 'Η');
			dictionary.Add('H', 'Η');
			dictionary.Add('\uf049', 'Ι');
			dictionary.Add('I', 'Ι');
			dictionary.Add('\uf04a', 'ϑ');
			dictionary.Add('J', 'ϑ');
			dictionary.Add('\uf04b', 'Κ');
			dictionary.Add('K', 'Κ');
			dictionary.Add('\uf04c', 'Λ');
			dictionary.Add('L', 'Λ');
			dictionary.Add('\uf04d', 'Μ');
			dictionary.Add('M', 'Μ');
			dictionary.Add('\uf04e', 'Ν');
			dictionary.Add('N', 'Ν');
			dictionary.Add('\uf04f', '\u243d');
			dictionary.Add('O', 'Ο');
			dictionary.Add('\uf050', 'Π');
			dictionary.Add('P', 'Π');
			dictionary.Add('\uf051', 'Θ');
			dictionary.Add('Q', 'Θ');
			dictionary.Add('\uf052', 'Ρ');
			dictionary.Add('R', 'Ρ');
			dictionary.Add('\uf053', 'Σ');
			dictionary.Add('S', 'Σ');
			dictionary.Add('\uf054', 'Τ');
			dictionary.Add('T', 'Τ');
			dictionary.Add('\uf055', 'Υ');
			dictionary.Add('U', 'Υ');
			dictionary.Add('·', '•');
			dictionary.Add('p', 'π');
			dictionary.Add('\uf070', 'π');
			dictionary.Add('Î', '∈');
			dictionary.Add('\uf077', 'ω');
			dictionary.Add('w', 'ω');
			dictionary.Add('\uf0ce', '∈');
			Dictionary<char, char> dictionary2 = CharacterMaps.CreateMap(StringTable.Get(-1806929440));
			dictionary2.Add(' ', ' ');
			dictionary2.Add('"', '✂');
			dictionary2.Add('#', '✁');
			dictionary2.Add(')', '✆');
			dictionary2.Add('6', '⌛');
			dictionary2.Add('>', '✇');
			dictionary2.Add('?', '✍');
			dictionary2.Add('A', '✌');
			dictionary2.Add('E', '☜');
			dictionary2.Add('F', '☞');
			dictionary2.Add('G', '☝');
			dictionary2.Add('H', '☟');
			dictionary2.Add('J', '☺');
			dictionary2.Add('L', '☹');
			dictionary2.Add('N', '☠');
			dictionary2.Add('Q', '✈');
			dictionary2.Add('R', '☼');
			dictionary2.Add('T', '❄');
			dictionary2.Add('V', '✞');
			dictionary2.Add('X', '✠');
			dictionary2.Add('Y', '✡');
			dictionary2.Add('Z', '☪');
			dictionary2.Add('[', '☯');
			dictionary2.Add('\\', 'ॐ');
			dictionary2.Add(']', '☸');
			dictionary2.Add('^', '♈');
			dictionary2.Add('_', '♉');
			dictionary2.Add('`', '♊');
			dictionary2.Add('a', '♋');
			dictionary2.Add('b', '♌');
			dictionary2.Add('c', '♍');
			dictionary2.Add('d', '♎');
			dictionary2.Add('e', '♏');
			dictionary2.Add('f', '♐');
			dictionary2.Add('g', '♑');
			dictionary2.Add('h', '♒');
			dictionary2.Add('i', '♓');
			dictionary2.Add('l', '●');
			dictionary2.Add('n', '■');
			dictionary2.Add('o', '□');
			dictionary2.Add('q', '❑');
			dictionary2.Add('r', '❒');
			dictionary2.Add('s', '⬧');
			dictionary2.Add('t', '⧫');
			dictionary2.Add('u', '◆');
			dictionary2.Add('v', '❖');
			dictionary2.Add('w', '⬥');
			dictionary2.Add('x', '⌧');
			dictionary2.Add('y', '⮹');
			dictionary2.Add('z', '⌘');
			dictionary2.Add('\u0080', '⓪');
			dictionary2.Add('\u0081', '①');
			dictionary2.Add('\u0082', '②');
			dictionary2.Add('\u0083', '③');
			dictionary2.Add('\u0084', '④');
			dictionary2.Add('\u0085', '⑤');
			dictionary2.Add('\u0086', '⑥');
			dictionary2.Add('\u0087', '⑦');
			dictionary2.Add('\u0088', '⑧');
			dictionary2.Add('\u0089', '⑨');
			dictionary2.Add('\u008a', '⑩');
			dictionary2.Add('\u008b', '⓿');
			dictionary2.Add('\u008c', '❶');
			dictionary2.Add('\u008d', '❷');
			dictionary2.Add('\u008e', '❸');
			dictionary2.Add('\u008f', '❹');
			dictionary2.Add('\u0090', '❺');
			dictionary2.Add('\u0091', '❻');
			dictionary2.Add('\u0092', '❼');
			dictionary2.Add('\u0093', '❽');
			dictionary2.Add('\u0094', '❾');
			dictionary2.Add('\u0095', '❿');
			dictionary2.Add('\u009e', '·');
			dictionary2.Add('\u009f', '•');
			dictionary2.Add('\u00a0', '▪');
			dictionary2.Add('¡', '⚪');
			dictionary2.Add('¤', '◉');
			dictionary2.Add('¥', '◎');
			dictionary2.Add('§', '▪');
			dictionary2.Add('¨', '◻');
			dictionary2.Add('ª', '✦');
			dictionary2.Add('«', '★');
			dictionary2.Add('¬', '✶');
			dictionary2.Add('\u00ad', '✴');
			dictionary2.Add('®', '✹');
			dictionary2.Add('¯', '✵');
			dictionary2.Add('°', '⯐');
			dictionary2.Add('±', '⌖');
			dictionary2.Add('²', '⟡');
			dictionary2.Add('³', '⌑');
			dictionary2.Add('´', '⯑');
			dictionary2.Add('µ', '✪');
			dictionary2.Add('¶', '✰');
			dictionary2.Add('Ã', '⮰');
			dictionary2.Add('Ä', '⮱');
			dictionary2.Add('Å', '⮲');
			dictionary2.Add('Æ', '⮳');
			dictionary2.Add('Ç', '⮴');
			dictionary2.Add('È', '⮵');
			dictionary2.Add('É', '⮶');
			dictionary2.Add('Ê', '⮷');
			dictionary2.Add('Õ', '⌫');
			dictionary2.Add('Ö', '⌦');
			dictionary2.Add('×', '⮘');
			dictionary2.Add('Ø', '⮚');
			dictionary2.Add('Ù', '⮙');
			dictionary2.Add('Ú', '⮛');
			dictionary2.Add('Û', '⮈');
			dictionary2.Add('Ü', '⮊');
			dictionary2.Add('Ý', '⮉');
			dictionary2.Add('Þ', '⮋');
			dictionary2.Add('ï', '⇦');
			dictionary2.Add('ð', '⇨');
			dictionary2.Add('ñ', '⇧');
			dictionary2.Add('ò', '⇩');
			dictionary2.Add('ó', '⬄');
			dictionary2.Add('ô', '⇳');
			dictionary2.Add('õ', '⬀');
			dictionary2.Add('ö', '⬁');
			dictionary2.Add('÷', '⬃');
			dictionary2.Add('ø', '⬂');
			dictionary2.Add('ü', '✔');
		}

		/// <summary>
		/// Returns the shared dictionary itself, not a copy, so any change a caller makes is seen
		/// by every other caller.
		/// </summary>
		public static Dictionary<string, Dictionary<char, char>> GetCharacterMaps()
		{
			return CharacterMaps.maps;
		}

		/// <summary>
		/// Registers a new empty table under the lower-cased name and returns it, so the caller can
		/// fill it in place. Registering the same name twice throws.
		/// </summary>
		private static Dictionary<char, char> CreateMap(string name)
		{
			Dictionary<char, char> dictionary = new Dictionary<char, char>();
			CharacterMaps.maps.Add(name.ToLower(), dictionary);
			return dictionary;
		}

		private static Dictionary<string, Dictionary<char, char>> maps = new Dictionary<string, Dictionary<char, char>>();
	}
}
