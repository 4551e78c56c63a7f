/*
 * Brings together unrelated helpers: a string cursor, an AES-CBC block wrapper, EMF record types,
 * PDF output settings, an indenting text formatter, a quadtree raster dilator, a two-string
 * profile classifier and a group layout node. The classes share no state with each other.
 * RasterDilator carries the main data path: Process paints slot shapes into a per-channel buffer
 * and dilates it with sliding maxima, and TryProcess copies a rectangle of that buffer out.
 * RecordBase5 fills its type and length from a RecordAttribute when it is constructed, and
 * SetViewportExtExRecord reads its body through a BodyRecord instead of skipping it.
 */
using System;
using System.IO;
using System.Text;
using System.Linq;
using System.Collections.Generic;

/// <summary>
/// Character cursor over a string; current holds the character at position, and U+FFFF stands for
/// the end, so IsEnd also reports true on a real U+FFFF inside the text.
/// </summary>
internal sealed class TokenReader2 {
	private readonly string source;
	private readonly int lastIndex;
	private int position;

	private char current;

	public TokenReader2(string text) {
		this.source = text ?? string.Empty;
		this.lastIndex = this.source.Length - 1;
		this.position = 0;
		// A null or empty text gives lastIndex -1 and starts at the end sentinel; text[0] is read
		// only when lastIndex is not -1, so text is then known to be non-null.
		this.current = ((this.lastIndex == -1) ? ((char)65535) : text[0]);
	}

	public char GetCurrent() {
		return this.current;
	}

	public bool IsEnd() {
		return this.current == '\uffff';
	}

	public int GetPosition() {
		return this.position;
	}

	public string GetSource() {
		return this.source;
	}

	/// <summary>
	/// Steps forward one character; from the last index it moves position to Length and sets the
	/// sentinel, and further calls change nothing. For "ab": 'a' at 0, Advance gives 'b' at 1, then
	/// the sentinel at 2.
	/// </summary>
	public char Advance() {
		if (this.position == this.lastIndex) {
			this.current = '\uffff';
			this.position = this.source.Length;
		} else if (this.position < this.source.Length) {
			this.current = this.source[++this.position];
		}
		return this.current;
	}

	/// <summary>
	/// Steps back one character; from the end (position Length) this restores the last character,
	/// and at position 0 it returns current unchanged.
	/// </summary>
	public char Retreat() {
		if (this.position > 0) {
			this.current = this.source[--this.position];
		}
		return this.current;
	}
}
/// <summary>
/// AES in CBC mode with no padding, built on BouncyCastle; Process only accepts whole blocks.
/// </summary>
internal sealed class AesCipher {
	private Org.BouncyCastle.Crypto.IBlockCipher cipher;

	public AesCipher(bool forEncryption, byte[] key) {
		Org.BouncyCastle.Crypto.IBlockCipher bouncyCastleCryptoIBlockCipherEngine = new Org.BouncyCastle.Crypto.Engines.AesFastEngine();
		cipher = new Org.BouncyCastle.Crypto.Modes.CbcBlockCipher(bouncyCastleCryptoIBlockCipherEngine);
		Org.BouncyCastle.Crypto.Parameters.KeyParameter bouncyCastleCryptoParametersKeyParameter = new Org.BouncyCastle.Crypto.Parameters.KeyParameter(key);
		cipher.Init(forEncryption, bouncyCastleCryptoParametersKeyParameter);
	}

	public AesCipher(bool forEncryption, byte[] key, byte[] iv) {
		Org.BouncyCastle.Crypto.IBlockCipher bouncyCastleCryptoIBlockCipherEngine = new Org.BouncyCastle.Crypto.Engines.AesFastEngine();
		cipher = new Org.BouncyCastle.Crypto.Modes.CbcBlockCipher(bouncyCastleCryptoIBlockCipherEngine);
		Org.BouncyCastle.Crypto.Parameters.KeyParameter bouncyCastleCryptoParametersKeyParameter = new Org.BouncyCastle.Crypto.Parameters.KeyParameter(key);
		Org.BouncyCastle.Crypto.Parameters.ParametersWithIV bouncyCastleCryptoParametersParametersWithIV = new Org.BouncyCastle.Crypto.Parameters.ParametersWithIV(bouncyCastleCryptoParametersKeyParameter, iv);
		cipher.Init(forEncryption, bouncyCastleCryptoParametersParametersWithIV);
	}

	/// <summary>
	/// Input length must be a whole number of blocks (16 bytes for AES): 32 gives two blocks, 40
	/// throws IOException with the length appended. The result is a new array of the same length.
	/// </summary>
	public byte[] Process(byte[] input, int offset, int length) {
		if (length % this.cipher.GetBlockSize() != 0) {
			throw new IOException(EmbeddedStrings.GetString(-1351780740) + length);
		}
		byte[] array = new byte[length];
		// Each pass sends one block from input[offset] to array[num] and advances both by the
		// block size. The CBC chaining state lives in the cipher, so consecutive Process calls
		// continue one chain.
		for (int num = 0; length > 0; length -= this.cipher.GetBlockSize(), num += this.cipher.GetBlockSize(), offset += this.cipher.GetBlockSize()) {
			this.cipher.ProcessBlock(input, offset, array, num);
		}
		return array;
	}
}
/// <summary>
/// Adds nothing to AnnotationBase; it only forwards the source to the base constructor.
/// </summary>
internal sealed class ElementWrapper3 : AnnotationBase {
	internal ElementWrapper3(ClonedObject source) : base(source) {
	}
}
/// <summary>
/// With b = true, the RecordBase5 constructor takes only the record type from this attribute and
/// leaves Length at zero.
/// </summary>
[RecordAttribute(y = global::RecordType.EMR_SETVIEWPORTEXTEX, b = true)]
internal sealed class SetViewportExtExRecord : RecordBase5 {
	private BodyRecord viewportData;
	public SetViewportExtExRecord() {
		this.ViewportData(new BodyRecord());
	}

	/// <summary>
	/// Returns the body record. It hides the base uint Length(), so a call through a
	/// SetViewportExtExRecord reference gets the body, while a call through RecordBase5 gets the
	/// word count.
	/// </summary>
	public BodyRecord Length() {
		return this.viewportData;
	}

	public void ViewportData(BodyRecord value) {
		this.viewportData = value;
	}

	/// <summary>
	/// Replaces the base behaviour of seeking past the body; the BodyRecord reads its own fields
	/// from the reader.
	/// </summary>
	public override void ReadFrom(System.IO.BinaryReader reader) {
		this.Length().ReadFrom(reader);
	}
}
/// <summary>
/// Output settings holder: PDF version defaults to PDF_14, producer name and Extra.Value start from
/// embedded strings, and culture stays null until set.
/// </summary>
internal sealed class BufferSet2 {
	public enum PdfFormat {
		PDF_12,
		PDF_13,
		PDF_14,
		PDF_15,
		PDF_16,
		PDF_17,
		PDF_A1a,
		PDF_A1b,
		PDF_A2a,
		PDF_A2b,
		PDF_A2u,
		PDF_A3a,
		PDF_A3b,
		PDF_A3u
	}

	public sealed class DefaultHolder {
		public string Value = EmbeddedStrings.GetString(-1351912625);
	}

	private BufferSet2.PdfFormat pdfVersion = BufferSet2.PdfFormat.PDF_14;

	private string producerName = EmbeddedStrings.GetString(-1351972431);

	private Options2 metadata = new Options2();

	/// <summary>
	/// Public field, so callers can swap or change it without going through an accessor.
	/// </summary>
	public DefaultHolder Extra = new DefaultHolder();

	private System.Globalization.CultureInfo culture;

	public Options2 Metadata() {
		return this.metadata;
	}

	public void Metadata(Options2 value) {
		this.metadata = value;
	}

	public BufferSet2.PdfFormat PdfVersion() {
		return this.pdfVersion;
	}

	public void PdfVersion(BufferSet2.PdfFormat value) {
		this.pdfVersion = value;
	}

	public string ProducerName() {
		return this.producerName;
	}

	public void ProducerName(string value) {
		this.producerName = value;
	}

	public System.Globalization.CultureInfo Culture() {
		return this.culture;
	}

	public void Culture(System.Globalization.CultureInfo value) {
		this.culture = value;
	}
}
/// <summary>
/// WriteContext implementation whose indent and newLine strings are settable; depth counts open
/// brace blocks and sets how many indents each new line gets.
/// </summary>
internal sealed class IndentedListFormatter : WriteContext {
	private string indent;
	private string newLine;
	private int depth;
	public IndentedListFormatter() {
		this.indent = EmbeddedStrings.GetString(-1352016227);
		this.newLine = EmbeddedStrings.GetString(-1352016235);
	}

	public string Indent() {
		return this.indent;
	}

	public void Indent(string value) {
		this.indent = value;
	}

	public string NewLine() {
		return this.newLine;
	}

	public void NewLine(string value) {
		this.newLine = value;
	}

	/// <summary>
	/// Writes each item through YTFgZ followed by two newLines, then cuts the trailing pair. Items
	/// A and B with "\n" give "A\n\nB". On an empty list the computed cut point is negative and
	/// nothing is removed.
	/// </summary>
	string WriteContext.RAFgZ(System.Collections.Generic.IEnumerable<IWritable> items) {
		StringBuilder stringBuilder = BuilderPool.RentBuilder();
		string text = this.newLine + this.newLine;
		using (StringWriter stringWriter = new StringWriter(stringBuilder)) {
			foreach (IWritable item in items) {
				item.YTFgZ(stringWriter, this);
				stringWriter.Write(text);
			}
		}
		int num = stringBuilder.Length - text.Length;
		if (num > 0) {
			stringBuilder.Remove(num, text.Length);
		}
		return BuilderPool.ReturnBuilder(stringBuilder);
	}

	/// <summary>
	/// Opens with "{ " and raises depth so nested items indent one level deeper. Each item gets
	/// newline, current indentation and one extra indent before it, and newline plus indentation
	/// after it. Two items are therefore split by two line breaks. Depth is lowered again before
	/// the closing brace.
	/// </summary>
	string WriteContext.RAFgC(System.Collections.Generic.IEnumerable<IWritable> items) {
		StringBuilder stringBuilder = BuilderPool.RentBuilder();
		string text = string.Concat(Enumerable.Repeat<string>(this.indent, this.depth));
		string text2 = this.newLine + text;
		stringBuilder.Append('{').Append(' ');
		this.depth++;
		using (StringWriter stringWriter = new StringWriter(stringBuilder)) {
			foreach (IWritable item in items) {
				stringWriter.Write(text2);
				stringWriter.Write(this.indent);
				item.YTFgZ(stringWriter, this);
				stringWriter.Write(text2);
			}
		}
		this.depth--;
		return BuilderPool.ReturnBuilder(stringBuilder.Append('}'));
	}

	/// <summary>
	/// These overloads hand their strings straight to NodeFormatter.Instance, adding nothing of
	/// this formatter's indent or depth.
	/// </summary>
	string WriteContext.RAFgZ(string first, string second, bool flag) {
		return NodeFormatter.Instance.RAFgZ(first, second, flag);
	}

	/// <summary>
	/// Writes each item with Append(object), then ';', on its own line one indent deeper than
	/// depth, without changing depth. An empty list yields "{", a newline with indentation, then
	/// "}".
	/// </summary>
	string WriteContext.RAFgu(System.Collections.Generic.IEnumerable<IWritable> items) {
		StringBuilder stringBuilder = BuilderPool.RentBuilder().Append('{');
		string text = string.Concat(Enumerable.Repeat<string>(this.indent, this.depth));
		string text2 = this.newLine + text;
		foreach (IWritable current in items) {
			stringBuilder.Append(text2).Append(this.indent);
			stringBuilder.Append((object)current).Append(';');
		}
		return BuilderPool.ReturnBuilder(stringBuilder.Append(text2).Append('}'));
	}

	string WriteContext.RAFgZ(string first, string second) {
		return NodeFormatter.Instance.RAFgZ(first, second);
	}

	string WriteContext.RAFgZ(string first, string second, string third) {
		return NodeFormatter.Instance.RAFgZ(first, second, third);
	}

	string WriteContext.RAFgZ(string first) {
		return NodeFormatter.Instance.RAFgZ(first);
	}
}
/// <summary>
/// Keeps one int buffer per channel, sized to a quadtree node. Process paints each slot's shape
/// into the buffer with a value, then dilates it with sliding maxima. TryProcess copies a rectangle
/// of the result out.
/// </summary>
internal sealed class RasterDilator : ChannelBase {
	private MappedTableBase mask;
	private int[][] buffers;
	private int[] evenMaxima;
	private int[] oddMaxima;
	private int[] lineBuffer;
	/// <summary>
	/// Result of the most recent Process call, whichever channel it was for.
	/// </summary>
	private bool hasContent;
	public RasterDilator(ValueSlot[] slots, int channelCount, MappedTableBase mask) : base(slots, channelCount) {
		this.buffers = new int[channelCount][];
		this.mask = mask;
	}

	/// <summary>
	/// The first request for a channel runs Process and sets its flag; later requests reuse the
	/// cached buffer. Returns false without writing target when nothing was painted. State fields
	/// are used as left, top, width and height.
	/// </summary>
	public override bool TryProcess(ChannelState state, QuadTreeNode2 node, int value, int channel) {
		int left = state.Channels;
		int top = state.Stride;
		int width = state.Length;
		int height = state.Offset;
		int nodeWidth = node.Width;
		int[] target = (int[])state.VzFgZ();
		if (!base.flags[channel]) {
			this.Process(node, value, channel);
			base.flags[channel] = true;
		}
		if (!this.hasContent) {
			return false;
		}
		int[] source = this.buffers[channel];
		// Copies backward from the rectangle's bottom-right. With nodeWidth 10, left 2, top 3,
		// width 4, height 2: sourceIndex starts at 45 and targetIndex at 7. After four copies
		// sourceIndex is 41; minus skip 6 it is 35, the last column of row 3.
		int sourceIndex = (top + height - 1) * nodeWidth + left + width - 1;
		int targetIndex = width * height - 1;
		int skip = nodeWidth - width;
		for (int row = height; row > 0; row--) {
			for (int col = width; col > 0; col--) {
				target[targetIndex] = source[sourceIndex];
				sourceIndex--;
				targetIndex--;
			}
			sourceIndex -= skip;
		}
		return true;
	}

	public override string ToString() {
		return EmbeddedStrings.GetString(-1351899747);
	}

	/// <summary>
	/// Paints every slot of this channel into a width×height buffer whose origin is the node's MidX
	/// and MidY. When the node has children, Dilate then spreads values over the subdivision
	/// windows.
	/// </summary>
	public override void Process(QuadTreeNode2 node, int value, int channel) {
		ValueSlot[] slots = base.items;
		int originX = node.MidX;
		int originY = node.MidY;
		int width = node.Width;
		int height = node.Height;
		int maxSide = width > height ? width : height;
		int[] buffer;
		// A large enough buffer is reused and zeroed over width*height cells; otherwise a new,
		// already zeroed array replaces it.
		if (this.buffers[channel] == null || this.buffers[channel].Length < width * height) {
			this.buffers[channel] = new int[width * height];
			buffer = this.buffers[channel];
		} else {
			buffer = this.buffers[channel];
			for (int i = width * height - 1; i >= 0; i--) {
				buffer[i] = 0;
			}
		}
		// The even and odd maxima each hold at most half a line, rounded up: a longest side of 7
		// needs 4 entries.
		if (this.evenMaxima == null || this.evenMaxima.Length < (maxSide + 1) / 2) {
			this.evenMaxima = new int[(maxSide + 1) / 2];
		}
		if (this.oddMaxima == null || this.oddMaxima.Length < (maxSide + 1) / 2) {
			this.oddMaxima = new int[(maxSide + 1) / 2];
		}
		this.hasContent = false;
		int x0, y0, x1, y1, spanX, spanY, index, skip, row, col;
		// Slots run from last to first, so where shapes overlap, an earlier slot paints later and
		// its value wins.
		for (int s = slots.Length - 1; s >= 0; s--) {
			if (slots[s].index == channel) {
				if (slots[s].isReference) {
					ValueBlock block = slots[s].Z;
					// The mask's two size members must equal the block's, or ArgumentException is
					// thrown; NvFgm and NvFgk serve as the mask's left and top.
					if (this.mask.NvFgU() != block.NvFgU() || this.mask.NvFgb() != block.NvFgb()) {
						throw new ArgumentException(EmbeddedStrings.GetString(-1351899725));
					}
					x0 = this.mask.NvFgm();
					y0 = this.mask.NvFgk();
					x1 = x0 + this.mask.NvFgU() - 1;
					y1 = y0 + this.mask.NvFgb() - 1;
					// The overlap test is inclusive at originX + width, so a shape starting
					// exactly one past the right edge passes but clips to a span of zero.
					if (x0 <= originX + width && y0 <= originY + height && x1 >= originX && y1 >= originY) {
						x0 -= originX;
						x1 -= originX;
						y0 -= originY;
						y1 -= originY;
						// shiftX and shiftY record how far the shape starts before the node, and
						// give the column and row to read from the block.
						int shiftX = 0;
						int shiftY = 0;
						if (x0 < 0) {
							shiftX = -x0;
							x0 = 0;
						}
						if (y0 < 0) {
							shiftY = -y0;
							y0 = 0;
						}
						// Clips the span to the node: x0 = 2, x1 = 9 with width 6 gives spanX = 4.
						spanX = x1 > width - 1 ? width - x0 : x1 + 1 - x0;
						spanY = y1 > height - 1 ? height - y0 : y1 + 1 - y0;
						// Reads one block line per row, starting at column shiftX and spanX wide.
						// Pixels differing from -ValueBlock.fhw count as hits and get value.
						// hasContent is set only if some pixel hit.
						ChannelState line = new ChannelState();
						int empty = -ValueBlock.fhw;
						int hits = 0;
						line.Channels = shiftX;
						line.Length = spanX;
						line.Offset = 1;
						index = (y0 + spanY - 1) * width + x0 + spanX - 1;
						skip = width - spanX;
						for (row = spanY; row > 0; row--) {
							line.Stride = shiftY + row - 1;
							line = (ChannelState)block.qvFgZ(line, 0);
							int[] pixels = line.GetPixels();
							for (col = spanX; col > 0; col--) {
								if (pixels[col - 1] != empty) {
									buffer[index] = value;
									hits++;
								}
								index--;
							}
							index -= skip;
						}
						if (hits != 0) {
							this.hasContent = true;
						}
					}
				} else if (slots[s].isRange) {
					// right and bottom act as extents, not edges: left 5 with right 3 covers
					// columns 5 to 7. hasContent is set on any overlap, even one that clips to
					// zero span.
					x0 = slots[s].left;
					y0 = slots[s].top;
					x1 = slots[s].right + x0 - 1;
					y1 = slots[s].bottom + y0 - 1;
					if (x0 <= originX + width && y0 <= originY + height && x1 >= originX && y1 >= originY) {
						this.hasContent = true;
						x0 -= originX;
						x1 -= originX;
						y0 -= originY;
						y1 -= originY;
						x0 = x0 < 0 ? 0 : x0;
						y0 = y0 < 0 ? 0 : y0;
						spanX = x1 > width - 1 ? width - x0 : x1 + 1 - x0;
						spanY = y1 > height - 1 ? height - y0 : y1 + 1 - y0;
						index = (y0 + spanY - 1) * width + x0 + spanX - 1;
						skip = width - spanX;
						for (row = spanY; row > 0; row--) {
							for (col = spanX; col > 0; col--) {
								buffer[index] = value;
								index--;
							}
							index -= skip;
						}
					}
				} else {
					// Circle centred at start and length, relative to the node, with radius step;
					// every node pixel is tested. The strict < means radius 0 paints nothing and
					// radius 1 only the centre.
					int centerX = slots[s].start - originX;
					int centerY = slots[s].length - originY;
					int radius = slots[s].step;
					index = height * width - 1;
					for (row = height - 1; row >= 0; row--) {
						for (col = width - 1; col >= 0; col--) {
							if ((col - centerX) * (col - centerX) + (row - centerY) * (row - centerY) < radius * radius) {
								buffer[index] = value;
								this.hasContent = true;
							}
							index--;
						}
					}
				}
			}
		}
		if (node.HasChildren) {
			IDimensions horizontal = node.oMFgu();
			IDimensions vertical = node.Subdivide();
			// The line buffer must fit the longest side plus the widest before-plus-after window
			// of either subdivision.
			int reach = horizontal.Stride() + horizontal.Offset();
			int reachAlt = horizontal.Padding() + horizontal.Length();
			int verticalReach = vertical.Stride() + vertical.Offset();
			int verticalReachAlt = vertical.Padding() + vertical.Length();
			reach = reach > reachAlt ? reach : reachAlt;
			verticalReach = verticalReach > verticalReachAlt ? verticalReach : verticalReachAlt;
			reach = reach > verticalReach ? reach : verticalReach;
			this.lineBuffer = new int[maxSide + reach];
			// Dilation runs only when this pass painted something; an empty buffer stays all zero.
			if (this.hasContent) {
				this.Dilate(node, width, height, channel);
			}
		}
	}

	/// <summary>
	/// Runs a horizontal then a vertical sliding-maximum pass over this node's area of the shared
	/// buffer, then recurses into four sub-nodes. stride is the buffer's row width; height is not
	/// read here.
	/// </summary>
	private void Dilate(QuadTreeNode2 node, int stride, int height, int channel) {
		int nodeX = node.X;
		int nodeY = node.Y;
		int width = node.Width;
		int nodeHeight = node.Height;
		int maximum = 0;
		int[] buffer = this.buffers[channel];
		int[] evenMax = this.evenMaxima;
		int[] oddMax = this.oddMaxima;
		int[] line = this.lineBuffer;
		// Leaf nodes return before any pass.
		if (!node.HasChildren) {
			return;
		}
		int pos, src, count, start, k, sample;
		int evenLast, oddLast;

		// Stride and Offset give the window before and after positions with an even coordinate;
		// Padding and Length do the same for odd positions.
		IDimensions dims = node.Subdivide();
		int before = dims.Stride();
		int beforeAlt = dims.Padding();
		int after = dims.Offset();
		int afterAlt = dims.Length();
		int evenWindow = before + after + 1;
		int oddWindow = beforeAlt + afterAlt + 1;
		// parity makes "even" mean even in absolute coordinates: each even window centres on local
		// pixel parity + 2c, so MidX + parity + 2c is always even.
		int parity = node.MidX % 2;
		// Splits the width between the two halves: width 8 gives 4 and 4; width 7 gives 4 even and
		// 3 odd when MidX is even, and the reverse when it is odd.
		if (node.Width % 2 == 0) {
			evenLast = width / 2 - 1;
			oddLast = evenLast;
		} else if (parity == 0) {
			evenLast = (width + 1) / 2 - 1;
			oddLast = width / 2 - 1;
		} else {
			oddLast = (width + 1) / 2 - 1;
			evenLast = width / 2 - 1;
		}
		int lead = before > beforeAlt ? before : beforeAlt;
		int trail = after > afterAlt ? after : afterAlt;
		// Zero padding around the copied line; the window maximum starts at 0, so padding never
		// wins and any negative values come out as 0.
		for (pos = lead - 1; pos >= 0; pos--) {
			line[pos] = 0;
		}
		// This zeroed range starts at width and so overlaps the interior, but the copy below
		// overwrites those cells.
		for (pos = lead + width - 1 + trail; pos >= width; pos--) {
			line[pos] = 0;
		}
		// With stride 10, nodeX 2, nodeY 1, width 4 and height 3, this starts at 45 and the first
		// pass lowers it to 35, the end of the node's last row.
		int rowEnd = (nodeY + nodeHeight) * stride + nodeX + width - 1;
		for (int r = nodeHeight - 1; r >= 0; r--) {
			rowEnd -= stride;
			src = rowEnd;
			count = width;
			pos = width - 1 + lead;
			while (count > 0) {
				line[pos] = buffer[src];
				count--;
				src--;
				pos--;
			}
			// For index c the window ends at lead + parity + 2c + after, covering before pixels to
			// the left of the centre and after pixels to its right.
			start = lead + parity + 2 * evenLast + after;
			count = evenLast;
			while (count >= 0) {
				pos = start;
				k = evenWindow;
				while (k > 0) {
					sample = line[pos];
					if (sample > maximum) {
						maximum = sample;
					}
					k--;
					pos--;
				}
				evenMax[count] = maximum;
				maximum = 0;
				count--;
				start -= 2;
			}
			start = lead - parity + 2 * oddLast + 1 + afterAlt;
			count = oddLast;
			while (count >= 0) {
				pos = start;
				k = oddWindow;
				while (k > 0) {
					sample = line[pos];
					if (sample > maximum) {
						maximum = sample;
					}
					k--;
					pos--;
				}
				oddMax[count] = maximum;
				maximum = 0;
				count--;
				start -= 2;
			}
			// Writes back split by parity: the row becomes all even-position maxima in order,
			// followed by all odd-position maxima, not the original interleaving.
			src = rowEnd;
			count = oddLast;
			while (count >= 0) {
				buffer[src] = oddMax[count];
				count--;
				src--;
			}
			count = evenLast;
			while (count >= 0) {
				buffer[src] = evenMax[count];
				count--;
				src--;
			}
		}

		// Same steps down each column, using the other dimensions, MidY parity, and steps of
		// stride.
		dims = node.oMFgu();
		before = dims.Stride();
		beforeAlt = dims.Padding();
		after = dims.Offset();
		afterAlt = dims.Length();
		evenWindow = before + after + 1;
		oddWindow = beforeAlt + afterAlt + 1;
		parity = node.MidY % 2;
		if (node.Height % 2 == 0) {
			evenLast = nodeHeight / 2 - 1;
			oddLast = evenLast;
		} else if (node.MidY % 2 == 0) {
			evenLast = (nodeHeight + 1) / 2 - 1;
			oddLast = nodeHeight / 2 - 1;
		} else {
			oddLast = (nodeHeight + 1) / 2 - 1;
			evenLast = nodeHeight / 2 - 1;
		}
		lead = before > beforeAlt ? before : beforeAlt;
		trail = after > afterAlt ? after : afterAlt;
		for (pos = lead - 1; pos >= 0; pos--) {
			line[pos] = 0;
		}
		for (pos = lead + nodeHeight - 1 + trail; pos >= nodeHeight; pos--) {
			line[pos] = 0;
		}
		// Starts one past the last column of the node's last row; each pass first moves it back to
		// the next column.
		int columnEnd = (nodeY + nodeHeight - 1) * stride + nodeX + width;
		for (int c = width - 1; c >= 0; c--) {
			columnEnd--;
			src = columnEnd;
			count = nodeHeight;
			pos = count - 1 + lead;
			while (count > 0) {
				line[pos] = buffer[src];
				count--;
				src -= stride;
				pos--;
			}
			start = lead + parity + 2 * evenLast + after;
			count = evenLast;
			while (count >= 0) {
				pos = start;
				k = evenWindow;
				while (k > 0) {
					sample = line[pos];
					if (sample > maximum) {
						maximum = sample;
					}
					k--;
					pos--;
				}
				evenMax[count] = maximum;
				maximum = 0;
				count--;
				start -= 2;
			}
			start = lead - parity + 2 * oddLast + 1 + afterAlt;
			count = oddLast;
			while (count >= 0) {
				pos = start;
				k = oddWindow;
				while (k > 0) {
					sample = line[pos];
					if (sample > maximum) {
						maximum = sample;
					}
					k--;
					pos--;
				}
				oddMax[count] = maximum;
				maximum = 0;
				count--;
				start -= 2;
			}
			src = columnEnd;
			count = oddLast;
			while (count >= 0) {
				buffer[src] = oddMax[count];
				count--;
				src -= stride;
			}
			count = evenLast;
			while (count >= 0) {
				buffer[src] = evenMax[count];
				count--;
				src -= stride;
			}
		}
		// Always true here, since leaves returned earlier; visits GetThirdChild, GetSecondChild,
		// GetFirstChild and oMFgu in that order.
		if (node.HasChildren) {
			this.Dilate(node.GetThirdChild(), stride, height, channel);
			this.Dilate(node.GetSecondChild(), stride, height, channel);
			this.Dilate(node.GetFirstChild(), stride, height, channel);
			this.Dilate(node.oMFgu(), stride, height, channel);
		}
	}
}
/// <summary>
/// EMF record base. Length counts 16-bit words and ByteSize is twice that. The constructor reads
/// RecordAttribute from the runtime type: y gives the record type, and U gives Length unless b is
/// true.
/// </summary>
internal abstract class RecordBase5 : RecordData {
	private uint length;
	private RecordType recordType;
	public RecordBase5() {
		RecordAttribute attribute = System.Attribute.GetCustomAttribute(GetType(), typeof(RecordAttribute)) as RecordAttribute;
		if (attribute != null) {
			this.RecordType(attribute.y);
			if (!attribute.b) {
				this.Length(attribute.U);
			}
		}
	}

	public uint Length() {
		return this.length;
	}

	public void Length(uint value) {
		this.length = value;
	}

	public uint ByteSize() {
		return this.Length() * 2u;
	}

	/// <summary>
	/// Integer division drops an odd byte: ByteSize(9) stores 4 words, which reads back as 8.
	/// </summary>
	public void ByteSize(uint value) {
		this.Length(value / 2u);
	}

	public RecordType RecordType() {
		return this.recordType;
	}

	public void RecordType(RecordType value) {
		this.recordType = value;
	}

	public override string ToString() {
		string text = this.Describe();
		if (text == null) {
			text = RecordType().ToString();
		}
		return text;
	}

	public virtual void ReadFrom(System.IO.BinaryReader reader) {
		// The body past the 8-byte header is skipped only when ByteSize exceeds 8.
		if (this.ByteSize() > 8u) {
			// Seeks relative to Current, so the reader must sit just past the 8 header bytes:
			// Length 10 gives ByteSize 20 and skips 12 bytes.
			reader.BaseStream.Seek((long)(this.ByteSize() - 8u), System.IO.SeekOrigin.Current);
		}
	}

	/// <summary>
	/// Refuses a Length below 3 words with ParseException2 naming the type. Otherwise writes Length
	/// as a uint, then the type as a ushort.
	/// </summary>
	public virtual void WriteRecord(System.IO.BinaryWriter writer) {
		if (this.Length() < 3u) {
			throw new ParseException2(EmbeddedStrings.GetString(-1351971656) + GetType()?.ToString());
		}
		writer.Write(this.Length());
		writer.Write((ushort)RecordType());
	}

	public string Describe() {
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
		this.AppendDescription(stringBuilder);
		return stringBuilder.ToString();
	}

	/// <summary>
	/// Adds three formatted lines: the type name, Length with ByteSize, and the record type as a
	/// number and as a name.
	/// </summary>
	protected virtual void AppendDescription(System.Text.StringBuilder builder) {
		builder.AppendFormat(EmbeddedStrings.GetString(-1351971648), GetType().Name).AppendLine();
		builder.AppendFormat(EmbeddedStrings.GetString(-1351971600), this.Length(), this.ByteSize()).AppendLine();
		builder.AppendFormat(EmbeddedStrings.GetString(-1351971064), (ushort)RecordType(), RecordType().ToString()).AppendLine();
	}
}
/// <summary>
/// Scanner built with the default KeyKind and a null third argument. It holds a flag and two
/// nullable strings; the accessors turn null into an empty string, and IsEmpty and IsBlockKind test
/// for null.
/// </summary>
internal sealed class BrowserProfile : SourceScanner {
	private bool flag;
	private string userAgent;
	private string appVersion;
	public BrowserProfile(bool flag, SourcePosition position) : base(default(KeyKind), position, null) {
		this.userAgent = null;
		this.appVersion = null;
		this.flag = flag;
	}

	public bool HasNonWhitespace() {
		return this.flag;
	}

	public void SetFlagged(bool value) {
		this.flag = value;
	}

	public bool IsEmpty() {
		return this.userAgent == null;
	}

	public bool IsBlockKind() {
		return this.appVersion == null;
	}

	public string UserAgent() {
		return this.userAgent ?? string.Empty;
	}

	public void SetText(string value) {
		this.userAgent = value;
	}

	public string AppVersion() {
		return this.appVersion ?? string.Empty;
	}

	public void AppVersion(string value) {
		this.appVersion = value;
	}

	/// <summary>
	/// True when either string starts, ignoring case, with one of its two listed prefixes.
	/// </summary>
	public bool HasLeadingBh() {
		string text = this.UserAgent();
		string text2 = this.AppVersion();
		return text.StartsWith(EmbeddedStrings.GetString(-1352071220), System.StringComparison.OrdinalIgnoreCase) || text.StartsWith(EmbeddedStrings.GetString(-1352071193), System.StringComparison.OrdinalIgnoreCase) || text2.StartsWith(EmbeddedStrings.GetString(-1352071622), System.StringComparison.OrdinalIgnoreCase) || text2.StartsWith(EmbeddedStrings.GetString(-1352071595), System.StringComparison.OrdinalIgnoreCase);
	}

	/// <summary>
	/// Returns true unless every one of these holds: flag false, GetText matching one string,
	/// UserAgent matching no listed prefix or exact value, and AppVersion differing from one value.
	/// When all hold, the result is AppVersion being null and UserAgent starting with one of the
	/// two strings HasLeadingBh tests AppVersion against.
	/// </summary>
	public bool IsEndOfItem() {
		string text = this.UserAgent();
		if (!this.HasNonWhitespace() && StringUtil.EqualsOrdinal(this.GetText(), EmbeddedStrings.GetString(-1352034970))
			&& !text.StartsWith(EmbeddedStrings.GetString(-1352071576), System.StringComparison.OrdinalIgnoreCase)
			&& !text.StartsWith(EmbeddedStrings.GetString(-1352071495), System.StringComparison.OrdinalIgnoreCase)
			&& !text.StartsWith(EmbeddedStrings.GetString(-1352071428), System.StringComparison.OrdinalIgnoreCase)
			&& !text.StartsWith(EmbeddedStrings.GetString(-1352072947), System.StringComparison.OrdinalIgnoreCase)
			&& !text.StartsWith(EmbeddedStrings.GetString(-1352072921), System.StringComparison.OrdinalIgnoreCase)
			&& !text.StartsWith(EmbeddedStrings.GetString(-1352072895), System.StringComparison.OrdinalIgnoreCase)
			&& !text.StartsWith(EmbeddedStrings.GetString(-1352072814), System.StringComparison.OrdinalIgnoreCase)
			&& !text.StartsWith(EmbeddedStrings.GetString(-1352072793), System.StringComparison.OrdinalIgnoreCase)
			&& !text.StartsWith(EmbeddedStrings.GetString(-1352072768), System.StringComparison.OrdinalIgnoreCase)
			&& !text.StartsWith(EmbeddedStrings.GetString(-1352072734), System.StringComparison.OrdinalIgnoreCase)
			&& !text.StartsWith(EmbeddedStrings.GetString(-1352073211), System.StringComparison.OrdinalIgnoreCase)
			&& !text.StartsWith(EmbeddedStrings.GetString(-1352073177), System.StringComparison.OrdinalIgnoreCase)
			&& !text.StartsWith(EmbeddedStrings.GetString(-1352073149), System.StringComparison.OrdinalIgnoreCase)
			&& !text.StartsWith(EmbeddedStrings.GetString(-1352073115), System.StringComparison.OrdinalIgnoreCase)
			&& !text.StartsWith(EmbeddedStrings.GetString(-1352073079), System.StringComparison.OrdinalIgnoreCase)
			&& !text.StartsWith(EmbeddedStrings.GetString(-1352073049), System.StringComparison.OrdinalIgnoreCase)
			&& !text.StartsWith(EmbeddedStrings.GetString(-1352073019), System.StringComparison.OrdinalIgnoreCase)
			&& !text.StartsWith(EmbeddedStrings.GetString(-1352072989), System.StringComparison.OrdinalIgnoreCase)
			&& !text.StartsWith(EmbeddedStrings.GetString(-1352072447), System.StringComparison.OrdinalIgnoreCase)
			&& !text.StartsWith(EmbeddedStrings.GetString(-1352072362), System.StringComparison.OrdinalIgnoreCase)
			&& !text.StartsWith(EmbeddedStrings.GetString(-1352072337), System.StringComparison.OrdinalIgnoreCase)
			&& !text.StartsWith(EmbeddedStrings.GetString(-1352072316), System.StringComparison.OrdinalIgnoreCase)
			&& !text.StartsWith(EmbeddedStrings.GetString(-1352072227), System.StringComparison.OrdinalIgnoreCase)
			&& !text.StartsWith(EmbeddedStrings.GetString(-1352072198), System.StringComparison.OrdinalIgnoreCase)
			&& !text.StartsWith(EmbeddedStrings.GetString(-1352072224), System.StringComparison.OrdinalIgnoreCase)
			&& !text.StartsWith(EmbeddedStrings.GetString(-1352072653), System.StringComparison.OrdinalIgnoreCase)
			&& !text.StartsWith(EmbeddedStrings.GetString(-1352072585), System.StringComparison.OrdinalIgnoreCase)
			&& !text.StartsWith(EmbeddedStrings.GetString(-1352072576), System.StringComparison.OrdinalIgnoreCase)
			&& !text.StartsWith(EmbeddedStrings.GetString(-1352072501), System.StringComparison.OrdinalIgnoreCase)
			&& !text.StartsWith(EmbeddedStrings.GetString(-1352069873), System.StringComparison.OrdinalIgnoreCase)
			&& !text.StartsWith(EmbeddedStrings.GetString(-1352069800), System.StringComparison.OrdinalIgnoreCase)
			&& !text.StartsWith(EmbeddedStrings.GetString(-1352069789), System.StringComparison.OrdinalIgnoreCase)
			&& !text.StartsWith(EmbeddedStrings.GetString(-1352069703), System.StringComparison.OrdinalIgnoreCase)
			&& !text.StartsWith(EmbeddedStrings.GetString(-1352069690), System.StringComparison.OrdinalIgnoreCase)
			&& !text.StartsWith(EmbeddedStrings.GetString(-1352070121), System.StringComparison.OrdinalIgnoreCase)
			&& !text.StartsWith(EmbeddedStrings.GetString(-1352070051), System.StringComparison.OrdinalIgnoreCase)
			&& !text.StartsWith(EmbeddedStrings.GetString(-1352069989), System.StringComparison.OrdinalIgnoreCase)
			&& !text.StartsWith(EmbeddedStrings.GetString(-1352069948), System.StringComparison.OrdinalIgnoreCase)
			&& !text.StartsWith(EmbeddedStrings.GetString(-1352069320), System.StringComparison.OrdinalIgnoreCase)
			&& !text.StartsWith(EmbeddedStrings.GetString(-1352069297), System.StringComparison.OrdinalIgnoreCase)
			&& !text.StartsWith(EmbeddedStrings.GetString(-1352069219), System.StringComparison.OrdinalIgnoreCase)
			&& !text.StartsWith(EmbeddedStrings.GetString(-1352069207), System.StringComparison.OrdinalIgnoreCase)
			&& !text.StartsWith(EmbeddedStrings.GetString(-1352069140), System.StringComparison.OrdinalIgnoreCase)
			&& !text.StartsWith(EmbeddedStrings.GetString(-1352069626), System.StringComparison.OrdinalIgnoreCase)
			&& !text.StartsWith(EmbeddedStrings.GetString(-1352069595), System.StringComparison.OrdinalIgnoreCase)
			&& !text.StartsWith(EmbeddedStrings.GetString(-1352069568), System.StringComparison.OrdinalIgnoreCase)
			&& !text.StartsWith(EmbeddedStrings.GetString(-1352069531), System.StringComparison.OrdinalIgnoreCase)
			&& !text.StartsWith(EmbeddedStrings.GetString(-1352069503), System.StringComparison.OrdinalIgnoreCase)
			&& !text.StartsWith(EmbeddedStrings.GetString(-1352069413), System.StringComparison.OrdinalIgnoreCase)
			&& !text.StartsWith(EmbeddedStrings.GetString(-1352069391), System.StringComparison.OrdinalIgnoreCase)
			&& !text.StartsWith(EmbeddedStrings.GetString(-1352070912), System.StringComparison.OrdinalIgnoreCase)
			&& !text.StartsWith(EmbeddedStrings.GetString(-1352070827), System.StringComparison.OrdinalIgnoreCase)
			&& !text.StartsWith(EmbeddedStrings.GetString(-1352070791), System.StringComparison.OrdinalIgnoreCase)
			&& !StringUtil.EqualsIgnoreCase(text, EmbeddedStrings.GetString(-1352070759))
			&& !text.StartsWith(EmbeddedStrings.GetString(-1352070740), System.StringComparison.OrdinalIgnoreCase)
			&& !text.StartsWith(EmbeddedStrings.GetString(-1352070718), System.StringComparison.OrdinalIgnoreCase)
			&& !StringUtil.EqualsIgnoreCase(text, EmbeddedStrings.GetString(-1352071140))
			&& !StringUtil.EqualsIgnoreCase(text, EmbeddedStrings.GetString(-1352031793))
			&& !AppVersion().Equals(EmbeddedStrings.GetString(-1352071115), System.StringComparison.OrdinalIgnoreCase)) {
			if (!this.IsBlockKind() || !text.StartsWith(EmbeddedStrings.GetString(-1352071622), System.StringComparison.OrdinalIgnoreCase)) {
				return this.IsBlockKind() && text.StartsWith(EmbeddedStrings.GetString(-1352071595), System.StringComparison.OrdinalIgnoreCase);
			}
		}
		return true;
	}

	/// <summary>
	/// False unless GetText matches the same string IsEndOfItem checks. For the first two UserAgent
	/// values a null AppVersion also passes; the next two need an exact AppVersion. Any other
	/// UserAgent falls to the final test.
	/// </summary>
	public bool IsFlagged() {
		if (StringUtil.EqualsOrdinal(this.GetText(), EmbeddedStrings.GetString(-1352034970))) {
			if (!this.IsEmpty()) {
				string text = this.UserAgent();
				if (StringUtil.EqualsOrdinal(text, EmbeddedStrings.GetString(-1352071054))) {
					return this.IsBlockKind() || StringUtil.EqualsOrdinal(this.AppVersion(), EmbeddedStrings.GetString(-1352071019));
				}
				if (StringUtil.EqualsOrdinal(text, EmbeddedStrings.GetString(-1352071006))) {
					return this.IsBlockKind() || StringUtil.EqualsOrdinal(this.AppVersion(), EmbeddedStrings.GetString(-1352070974));
				}
				if (StringUtil.EqualsOrdinal(text, EmbeddedStrings.GetString(-1352070378))) {
					return StringUtil.EqualsOrdinal(this.AppVersion(), EmbeddedStrings.GetString(-1352070351));
				}
				if (StringUtil.EqualsOrdinal(text, EmbeddedStrings.GetString(-1352070279))) {
					return StringUtil.EqualsOrdinal(this.AppVersion(), EmbeddedStrings.GetString(-1352070247));
				}
			}
			return this.IsBlockKind() || StringUtil.EqualsOrdinal(this.AppVersion(), EmbeddedStrings.GetString(-1352070236));
		}
		return false;
	}
}
/// <summary>
/// Layout node wrapping an ItemGroup2, which GetDefaultValue returns.
/// </summary>
internal sealed class GroupShape : NodeWrapper {
	private ItemGroup2 group;
	public GroupShape(LayoutNode2 node, ItemGroup2 group) : base(node) {
		this.group = group;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override TreeNode2 GetDefaultValue() {
		return this.group;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override bool GetDefaultSize() {
		return false;
	}

	/// <summary>
	/// Sets four state flags before anything else, including for an empty group, and leaves them
	/// set on return. An empty group returns the default result without layout.
	/// </summary>
	public override LayoutResult ComputeLayout(DocumentState state) {
		state.isLinearized = true;
		state.isEncrypted = true;
		state.useKerning = false;
		state.useSmoothing = false;
		if (this.group.Items().Count == 0) {
			return default(LayoutResult);
		}
		// Each pass resets the first child and gives the group's items to state.y. Passes repeat,
		// with no limit, until base.ComputeLayout returns something other than Restart.
		do {
			this.InvalidateFirstChild();
			state.y = this.group.Items();
		} while (base.ComputeLayout(state) == LayoutResult.Restart);
		Bounds extent = this.ComputeExtent();
		// Keeps the first three arguments from the current bounds and takes the fourth from the
		// computed extent.
		this.SetBounds(new Bounds(this.GetBounds().Z(), this.GetBounds().C(), this.GetBounds().U(), extent.y()));
		return default(LayoutResult);
	}

	/// <summary>
	/// Translates a matrix obtained from Clone by the group's bounds offset. It passes that matrix
	/// on with the paint returned by paint.Z(), with D set to true.
	/// </summary>
	public override void RenderChildren(RenderContext context, PaintState paint, AffineMatrix matrix) {
		matrix = matrix.Clone();
		matrix.Translate(this.GetBounds().Z(), this.GetBounds().C());
		paint = paint.Z();
		paint.D = true;
		base.RenderChildren(context, paint, matrix);
	}
}
