/*
 * Reads a PDF file into a Document4: ReadDocument checks the "%PDF-" header, then
 * DoParseIndirectXref follows the offset after "startxref" into cross-reference streams or,
 * failing those, classic xref tables linked by their Symbol.Fy entries. If that throws and the
 * options report read-only, DoParseDirectXref instead scans every line of the file for object
 * headers and a trailer. Both paths fill objectsIndex with one slot per object number, holding
 * LazyNode placeholders whose ResolveObject callback later seeks to the object or into an object
 * stream. While _xrefParsing is set, references met during parsing create temporary slots that
 * later xref entries adopt. The trailer then drives decryption setup and the OutputSession given
 * to the document.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

internal sealed class CrossRefReader : TokenReader
{
	private Document4 pdfDocument;

	/// <summary>
	/// Set only in ReadDocument from the trailer's Symbol.rB dictionary; ReadObject decrypts
	/// strings and stream data through it when its flags include PdfImageFormat.Encrypted.
	/// </summary>
	private OwnedNodeBase pdfEncryptor;

	/// <summary>
	/// Object number (width) and generation (height) of the last reference recognized by ReadNext;
	/// the IndirectObject case of ReadObject consumes it.
	/// </summary>
	private Size2 lookupKey;

	/// <summary>
	/// One slot per object number. Key is a file offset, or for IsFixed slots the number of the
	/// containing object stream; Index is the generation, or the position inside that stream.
	/// </summary>
	private SlotTable objectsIndex;

	private long xrefPosition;

	/// <summary>
	/// True only while cross-reference data is being parsed; it lets ReadObject create temporary
	/// slots for references to objects not yet indexed.
	/// </summary>
	private bool _xrefParsing;

	private ChangeNotifier m_pdfOptions;

	private OutputFormat m_pdfXrefMode;

	private HashDictionary trailer;

	/// <summary>
	/// Offsets of cross-reference streams already read in the current chain, used to stop circular
	/// Symbol.Fy links.
	/// </summary>
	private HashSet<long> visitedXrefStreams = new HashSet<long>();

	/// <summary>
	/// Nested reader over a decoded object stream; it shares the index, trailer and options so
	/// references inside resolve against the same table, while pdfEncryptor stays null so
	/// ReadObject does no decryption for these objects.
	/// </summary>
	private CrossRefReader(Stream stream, CrossRefReader other)
		: base(stream)
	{
		objectsIndex = other.objectsIndex;
		trailer = other.trailer;
		m_pdfOptions = other.m_pdfOptions;
	}

	public CrossRefReader(Stream stream, ChangeNotifier pdfOptions)
		: base(stream)
	{
		m_pdfOptions = pdfOptions;
		objectsIndex = new SlotTable();
	}

	/// <summary>
	/// Maps the three characters after "%PDF-" to a version, e.g. "1.7" to ObjectType.V1_7; any
	/// other text makes ReadDocument throw.
	/// </summary>
	public static readonly Dictionary<string, ObjectType> typeByKeyword = new Dictionary<string, ObjectType>
	{
		{ "1.0", ObjectType.V1_0 },
		{ "1.1", ObjectType.V1_1 },
		{ "1.2", ObjectType.V1_2 },
		{ "1.3", ObjectType.V1_3 },
		{ "1.4", ObjectType.V1_4 },
		{ "1.5", ObjectType.V1_5 },
		{ "1.6", ObjectType.V1_6 },
		{ "1.7", ObjectType.V1_7 },
		{ "2.0", ObjectType.V2_0 }
	};

	/// <summary>
	/// Searches backward from the end in 1024-byte windows, each stepping back by 1015 so
	/// neighbouring windows overlap by the nine characters of "startxref" and a marker split across
	/// them is still found. For a 3000-byte file the windows start at 1976 and then 961. The result
	/// is the offset just past the marker, where the xref offset number begins.
	/// </summary>
	private long FindXref()
	{
		int num = 1024;
		long num2 = Length() - num;
		if (num2 < 1)
		{
			num2 = 1L;
		}
		while (num2 > 0)
		{
			Seek2(num2);
			string text = ReadRawText(num);
			int num3 = text.LastIndexOf("startxref");
			if (num3 >= 0)
			{
				return num2 + num3 + 9;
			}
			num2 -= num - 9;
		}
		throw new IOException("Unable to find 'startxref' marker. Possibly the PDF file is corrupted.");
	}

	/// <summary>
	/// Reads one line into buf after skipping leading bytes that IsWhitespace accepts, with
	/// stopAtNewline passed through. A line ends at LF, CR, CRLF or end of input, and each run of
	/// tab, form feed or space keeps only its first byte: "1  0\tobj\r\n" yields "1 0\tobj". Once
	/// buf is full the rest of the line is read and dropped, so callers see only its first
	/// Capacity() bytes.
	/// </summary>
	private bool ReadLine(ByteBuffer2 buf, bool stopAtNewline)
	{
		int num;
		do
		{
			num = ReadRawByte();
		}
		while (TokenReader.IsWhitespace(num, stopAtNewline));
		bool flag = false;
		bool flag2 = false;
		while (!flag)
		{
			switch (num)
			{
			case -1:
			case 10:
				flag = true;
				break;
			// A CR ends the line; the next byte is consumed only if it is LF, otherwise the
			// position is restored so it starts the next line.
			case 13:
			{
				flag = true;
				long position = Position();
				if (ReadRawByte() != 10)
				{
					Seek2(position);
				}
				break;
			}
			case 9:
			case 12:
			case 32:
				if (!flag2)
				{
					flag2 = true;
					buf.Add((byte)num);
				}
				break;
			default:
				flag2 = false;
				buf.Add((byte)num);
				break;
			}
			if (flag || buf.Count == buf.Capacity())
			{
				flag = true;
			}
			else
			{
				num = ReadRawByte();
			}
		}
		if (buf.Count == buf.Capacity())
		{
			flag = false;
			while (!flag)
			{
				num = ReadRawByte();
				if (num == -1 || num == 10)
				{
					flag = true;
				}
				else if (num == 13)
				{
					flag = true;
					long position2 = Position();
					if (ReadRawByte() != 10)
					{
						Seek2(position2);
					}
				}
			}
		}
		// False only at end of input with nothing collected, which is how the line scanners detect
		// the end of the file.
		return num != -1 || buf.Count != 0;
	}

	private void DoParseIndirectXref()
	{
		// Lands just past "startxref"; the number read there is the offset of the newest
		// cross-reference section.
		Seek2(FindXref());
		ReadToken();
		if (CurrentKind() != TokenKind.Number)
		{
			throw new IOException("Invalid PDF structure: 'xref' marker not found");
		}
		xrefPosition = GetBufferLong();
		try
		{
			_xrefParsing = true;
			trailer = null;
			visitedXrefStreams.Clear();
			// Any exception from the stream attempt is swallowed; whatever state it left is reset
			// below before the table format is tried.
			try
			{
				if (ReadXrefStream(xrefPosition))
				{
					m_pdfXrefMode = OutputFormat.XrefStream;
					return;
				}
			}
			catch
			{
			}
			trailer = null;
			objectsIndex.Clear();
			visitedXrefStreams.Clear();
			m_pdfXrefMode = OutputFormat.XrefTable;
			long num = xrefPosition;
			trailer = ReadXrefTable(num);
			HashDictionary yH = trailer;
			// Follows the Symbol.Fy chain from newest to older tables; since ReadXrefTable never
			// overwrites a slot that is already final, entries from newer sections win. A table
			// whose Fy equals its own offset throws.
			while (true)
			{
				int num2 = DictionaryChain.GetValueOrDefault<IntegerValue>(yH, Symbol.Fy, IntegerValue.Create(-1)).GetEmpty();
				if (num2 == -1)
				{
					break;
				}
				if (num2 == num)
				{
					throw new IOException("Invalid PDF structure: circular xref dependency");
				}
				num = num2;
				yH = ReadXrefTable(num);
			}
		}
		finally
		{
			_xrefParsing = false;
			// Runs on success and failure alike, including the early return after a successful
			// stream read.
			objectsIndex.RemoveUnused();
		}
	}

	/// <summary>
	/// Reads one classic section at position: subsection headers "first count", each followed by
	/// count entries "offset generation keyword", until the KeywordT token, then the dictionary
	/// after it.
	/// </summary>
	private HashDictionary ReadXrefTable(long position)
	{
		Seek2(position);
		ReadNext();
		if (!GetBufferBytes().SequenceEqual(PrimaryKeyword))
		{
			ThrowError("Expected 'trailer' keyword");
		}
		while (true)
		{
			ReadNext();
			if (GetBufferBytes().SequenceEqual(KeywordT))
			{
				break;
			}
			if (CurrentKind() != TokenKind.Number)
			{
				ThrowError("Expected trailer directive(s)");
			}
			int num = GetBufferInt();
			ReadNext();
			if (CurrentKind() != TokenKind.Number)
			{
				ThrowError("Expected number");
			}
			int num2 = GetBufferInt() + num;
			long num3;
			int num4;
			// A subsection starting at 1 whose first entry has offset 0 and generation 65535 or
			// more is treated as starting at object 0: for "1 4" with such a first entry, the loop
			// covers objects 0 to 3. The position is restored so the loop reads that entry again.
			if (num == 1)
			{
				long position2 = Position();
				ReadNext();
				num3 = GetBufferLong();
				ReadNext();
				num4 = GetBufferInt();
				if (num3 == 0L && num4 >= 65535)
				{
					num--;
					num2--;
				}
				Seek2(position2);
			}
			objectsIndex.EnsureCapacity(num2);
			for (int i = num; i < num2; i++)
			{
				ReadNext();
				num3 = GetBufferLong();
				ReadNext();
				num4 = GetBufferInt();
				ReadNext();
				if (GetBufferBytes().SequenceEqual(KeywordM))
				{
					// For a KeywordM entry an empty slot gets a LazyNode, a final slot is left
					// alone, and a temporary slot from an earlier reference becomes final, keeping
					// its LazyNode only if the generation matches.
					SlotTable.Slot yd = objectsIndex[i];
					if (yd == null)
					{
						objectsIndex[i] = new SlotTable.Slot
						{
							Key = num3,
							Index = num4,
							Value = new LazyNode(pdfDocument, new Size2(i, num4), ResolveObject)
						};
						continue;
					}
					if (!yd.IsTemporary)
					{
						continue;
					}
					LazyNode kp = yd.Value as LazyNode;
					if (kp != null)
					{
						yd.IsTemporary = false;
						yd.Key = num3;
						yd.Index = num4;
						if (kp.Info().GetHeight() != num4)
						{
							yd.Value = new LazyNode(pdfDocument, new Size2(i, num4), ResolveObject);
						}
					}
				}
				else if (GetBufferBytes().SequenceEqual(KeywordE))
				{
					// A KeywordE entry records offset and generation with no value; a temporary
					// slot holding a LazyNode is turned into such a value-less final slot.
					SlotTable.Slot yd2 = objectsIndex[i];
					if (yd2 == null)
					{
						objectsIndex[i] = new SlotTable.Slot
						{
							Key = num3,
							Index = num4
						};
					}
					else if (yd2.IsTemporary && yd2.Value is LazyNode)
					{
						yd2.IsTemporary = false;
						yd2.Key = num3;
						yd2.Index = num4;
						yd2.Value = null;
					}
				}
				else
				{
					ThrowError("Invalid xref table syntax");
				}
			}
		}
		// The trailer must parse as a HashDictionary or the cast throws. Its Symbol.yC value
		// presizes the index, and an integer Symbol.gd value names an extra cross-reference stream
		// read into the same index.
		HashDictionary yH = (HashDictionary)ReadObject(Size2.Empty);
		int num5 = DictionaryChain.GetValueOrDefault<IntegerValue>(yH, Symbol.yC, IntegerValue.Zero2).GetEmpty();
		objectsIndex.EnsureCapacity(num5);
		IntegerValue lH = DictionaryChain.GetResolvedValue(yH, Symbol.gd, true, ValueKind.Number) as IntegerValue;
		if (lH != null)
		{
			ReadXrefStream(lH.GetEmpty());
		}
		return yH;
	}

	/// <summary>
	/// Returns false instead of throwing when the "number generation keyword" header is absent, the
	/// object is not a stream whose Symbol.IU equals Symbol.Jd, Symbol.Md is missing, or the data
	/// ends inside an entry.
	/// </summary>
	private bool ReadXrefStream(long position)
	{
		Seek2(position);
		if (!ReadToken() || CurrentKind() != TokenKind.Number)
		{
			return false;
		}
		int num = GetBufferInt();
		if (!ReadToken() || CurrentKind() != TokenKind.Number)
		{
			return false;
		}
		int num2 = GetBufferInt();
		if (!ReadToken() || !GetBufferBytes().SequenceEqual(HeaderMagic))
		{
			return false;
		}
		PdfStreamObject xrefStream = ReadObject(new Size2(num, num2)) as PdfStreamObject;
		if (xrefStream == null || !DictionaryChain.GetValueOrDefault<Symbol>(xrefStream.GetDictionary(), Symbol.IU, Symbol.Empty).Equals(Symbol.Jd))
		{
			return false;
		}
		if (trailer == null)
		{
			// Only the first stream read in a chain becomes the trailer, and its dictionary is
			// locked.
			trailer = xrefStream.GetDictionary().SetLocked(true);
		}
		int num3 = DictionaryChain.GetValueOrDefault<IntegerValue>(xrefStream.GetDictionary(), Symbol.yC, IntegerValue.Zero2).GetEmpty();
		objectsIndex.EnsureCapacity(num3);
		// Symbol.Px holds pairs of first object number and count; when missing it defaults to the
		// single subsection [0, yC].
		NodeList2 qH = DictionaryChain.GetResolvedValue(xrefStream.GetDictionary(), Symbol.Px, true, ValueKind.Array) as NodeList2;
		if (qH == null)
		{
			qH = NodeList2.FromArray<IntegerValue>(new IntegerValue[] { IntegerValue.Create(0), IntegerValue.Create(num3) });
		}
		NodeList2 qH2 = DictionaryChain.GetResolvedValue(xrefStream.GetDictionary(), Symbol.Md, true, ValueKind.Array) as NodeList2;
		if (qH2 == null)
		{
			return false;
		}
		// Byte widths of the three fields of each entry, from Symbol.Md; a missing width counts as
		// 0.
		int[] array = new int[3];
		for (int i = 0; i < 3; i++)
		{
			array[i] = ValueHelpers.Z<IntegerValue>(qH2, i, IntegerValue.Zero2).GetEmpty();
		}
		long num4 = DictionaryChain.GetValueOrDefault<IntegerValue>(xrefStream.GetDictionary(), Symbol.Fy, IntegerValue.Create(-1)).GetEmpty();
		using (Stream stream = xrefStream.OpenStream(StreamMode.Read, StreamAccess.Decoded))
		{
			int num5 = 0;
			while (num5 < qH.Count)
			{
				int num6 = ValueHelpers.Z<IntegerValue>(qH, num5, IntegerValue.Zero2).GetEmpty();
				int num7 = ValueHelpers.Z<IntegerValue>(qH, num5 + 1, IntegerValue.Zero2).GetEmpty();
				objectsIndex.EnsureCapacity(num6 + num7);
				while (num7-- > 0)
				{
					// The type field defaults to 1 when its width is 0. Fields are big-endian:
					// with widths [1, 2, 1] the bytes 01 00 1A 00 give type 1, value 26 and 0.
					int num8 = 1;
					if (array[0] > 0)
					{
						num8 = 0;
						for (int j = 0; j < array[0]; j++)
						{
							int num9 = stream.ReadByte();
							if (num9 == -1)
							{
								return false;
							}
							num8 = (num8 << 8) + (num9 & 0xFF);
						}
					}
					long num10 = 0L;
					for (int k = 0; k < array[1]; k++)
					{
						int num9 = stream.ReadByte();
						if (num9 == -1)
						{
							return false;
						}
						num10 = (num10 << 8) + (num9 & 0xFF);
					}
					int num11 = 0;
					for (int l = 0; l < array[2]; l++)
					{
						int num9 = stream.ReadByte();
						if (num9 == -1)
						{
							return false;
						}
						num11 = (num11 << 8) + (num9 & 0xFF);
					}
					SlotTable.Slot yd = objectsIndex[num6];
					LazyNode kp = null;
					// Only empty slots, or temporary ones holding a LazyNode, are filled, so
					// sections read earlier keep priority. Types other than 0, 1 and 2 only clear
					// IsTemporary.
					if (yd == null || (yd.IsTemporary && (kp = yd.Value as LazyNode) != null))
					{
						if (yd == null)
						{
							yd = new SlotTable.Slot();
							objectsIndex[num6] = yd;
						}
						yd.IsTemporary = false;
						switch (num8)
						{
						case 0:
							yd.Value = null;
							yd.Key = num10;
							yd.Index = num11;
							break;
						case 1:
							yd.Value = ((kp != null && kp.Info().GetHeight() == num11) ? kp : new LazyNode(pdfDocument, new Size2(num6, num11), ResolveObject));
							yd.Key = num10;
							yd.Index = num11;
							break;
						case 2:
							// Type 2 is an object inside an object stream: Key becomes the
							// stream's object number, Index the object's position in it, and
							// IsFixed routes ResolveObject through LoadObjectStream.
							yd.Value = ((kp != null && kp.Info().GetHeight() == 0) ? kp : new LazyNode(pdfDocument, new Size2(num6, 0), ResolveObject));
							yd.Key = num10;
							yd.Index = num11;
							yd.IsFixed = true;
							break;
						}
					}
					num6++;
				}
				num5 += 2;
			}
		}
		if (num4 == -1)
		{
			return true;
		}
		// The current offset is recorded before the check, so a Fy pointing back at any stream
		// already visited in this chain throws; otherwise the older section is read recursively
		// and its result returned.
		visitedXrefStreams.Add(position);
		if (visitedXrefStreams.Contains(num4))
		{
			throw new IOException("Invalid PDF structure: circular xref dependency");
		}
		return ReadXrefStream(num4);
	}

	/// <summary>
	/// Reads the file from offset 0 line by line, indexing each line that parses as an object
	/// header and keeping as trailer the last dictionary after a KeywordT line that contains
	/// Symbol.mS. Only the first 24 bytes of each line are examined.
	/// </summary>
	private void DoParseDirectXref()
	{
		trailer = null;
		objectsIndex.Clear();
		xrefPosition = 0L;
		Seek2(0L);
		ByteBuffer2 j = new ByteBuffer2(24);
		while (true)
		{
			long position = Position();
			j.Clear();
			if (!ReadLine(j, stopAtNewline: true))
			{
				break;
			}
			if (j.Count == 0)
			{
				continue;
			}
			if (j[0] == 116)
			{
				if (!KeywordT.SequenceEqual(j.Take(KeywordT.Length)))
				{
					continue;
				}
				// The reader re-reads the keyword as a token and parses the object after it; on
				// failure, or a dictionary without Symbol.mS, it returns to just after the keyword
				// and scanning resumes.
				Seek2(position);
				ReadToken();
				position = Position();
				try
				{
					if (ReadObject(Size2.Empty) is HashDictionary yH && yH.ContainsKey(Symbol.mS))
					{
						trailer = yH;
					}
					else
					{
						Seek2(position);
					}
					continue;
				}
				catch
				{
					Seek2(position);
					continue;
				}
			}
			// Lines not starting with an ASCII digit cannot be object headers.
			if (j[0] < 48 || j[0] > 57)
			{
				continue;
			}
			long position2 = Position();
			Seek2(position);
			Size2 objectId = ReadHeader();
			// ReadHeader parses from the line start, then the reader returns to the end of the
			// line so scanning continues with the next one.
			Seek2(position2);
			if (objectId.Equals(Size2.Empty))
			{
				continue;
			}
			objectsIndex.EnsureCapacity(objectId.GetWidth() + 1);
			SlotTable.Slot yd = objectsIndex[objectId.GetWidth()];
			// When an object number repeats, a lower generation than the indexed one is ignored,
			// while an equal or higher one replaces the slot, so later occurrences win ties.
			if (yd != null && yd.Index > objectId.GetHeight())
			{
				continue;
			}
			SlotTable hH = objectsIndex;
			int num = objectId.GetWidth();
			SlotTable.Slot yd2 = new SlotTable.Slot
			{
				Key = position,
				Index = objectId.GetHeight()
			};
			LazyNode kp;
			// A temporary LazyNode already handed out is reused when its generation matches,
			// keeping earlier references bound to it.
			if (yd == null || !yd.IsTemporary || (kp = yd.Value as LazyNode) == null || kp.Info().GetHeight() != objectId.GetHeight())
			{
				kp = new LazyNode(pdfDocument, objectId, ResolveObject);
			}
			yd2.Value = kp;
			hH[num] = yd2;
		}
		if (trailer == null)
		{
			throw new IOException("Corrupted PDF file: no trailer or xref found");
		}
	}

	/// <summary>
	/// Finds a stream's data length by scanning lines from pos, with a 16-byte line buffer, until
	/// one starts with KeywordD or SecondaryMarker; at end of input the length stays 0.
	/// </summary>
	private int FindStreamLength(long pos)
	{
		Seek2(pos);
		int num = 0;
		long position;
		ByteBuffer2 j = new ByteBuffer2(16);
		while (true)
		{
			position = Position();
			j.Clear();
			if (!ReadLine(j, stopAtNewline: false))
			{
				break;
			}
			if (j.Take(KeywordD.Length).SequenceEqual(KeywordD))
			{
				num = (int)(position - pos);
				break;
			}
			if (j.Take(SecondaryMarker.Length).SequenceEqual(SecondaryMarker))
			{
				// For a SecondaryMarker line, the 16 bytes before it are searched for another
				// marker string and the end is moved back to it when found.
				Seek2(position - 16);
				int num2 = ReadRawText(16).IndexOf(EmbeddedStrings.GetString(-1351764618), StringComparison.Ordinal);
				if (num2 >= 0)
				{
					position = position - 16 + num2;
				}
				num = (int)(position - pos);
				break;
			}
		}
		// A CR and LF just before the end marker are not counted: data starting at 100 with the
		// marker line at 140 preceded by "\r\n" gives 40 - 2 = 38. Results below 0 become 0.
		Seek2(position - 2);
		if (ReadRawByte() == 13)
		{
			num--;
		}
		Seek2(position - 1);
		if (ReadRawByte() == 10)
		{
			num--;
		}
		return Math.Max(0, num);
	}

	/// <summary>
	/// Decodes an object stream and parses its header of number pairs; the second number of each
	/// pair plus the Symbol.PT value is that entry's offset in the decoded data, and Symbol.G2
	/// gives the entry count. The bytes are copied into a MemoryStream so the nested reader can
	/// seek after the source stream is closed.
	/// </summary>
	private ObjectStreamInfo LoadObjectStream(PdfStreamObject stm)
	{
		int num = ((IntegerValue)DictionaryChain.GetResolvedRequiredValue(stm.GetDictionary(), Symbol.PT, Array.Empty<ValueKind>())).GetEmpty();
		int num2 = ((IntegerValue)DictionaryChain.GetResolvedRequiredValue(stm.GetDictionary(), Symbol.G2, Array.Empty<ValueKind>())).GetEmpty();
		CrossRefReader reader;
		using (Stream stream = stm.OpenStream(StreamMode.Read, StreamAccess.Decoded))
		{
			MemoryStream memoryStream = new MemoryStream();
			byte[] array = new byte[4096];
			int count;
			while ((count = stream.Read(array, 0, array.Length)) > 0)
			{
				memoryStream.Write(array, 0, count);
			}
			memoryStream.Seek(0L, SeekOrigin.Begin);
			reader = new CrossRefReader(memoryStream, this);
		}
		int[] array2 = new int[num2];
		int num3 = 0;
		while (num3 < num2)
		{
			if (!reader.ReadToken() || reader.CurrentKind() != TokenKind.Number || !reader.ReadToken() || reader.CurrentKind() != TokenKind.Number)
			{
				break;
			}
			array2[num3++] = reader.GetBufferInt() + num;
		}
		if (num3 < num2)
		{
			throw new IOException("Corrupted PDF file: unable to locate the index of objects stored in stream object");
		}
		return new ObjectStreamInfo
		{
			reader = reader,
			offsets = array2
		};
	}

	/// <summary>
	/// Reads one value of any kind. key is the object's number and generation, passed to the
	/// encryptor for decryption, and Size2.Empty for values that are not top-level objects.
	/// </summary>
	protected override VisitableNode ReadObject(Size2 key)
	{
		ReadNext();
		switch (CurrentKind())
		{
		case TokenKind.Dictionary:
		{
			HashDictionary yH = base.ReadArray(key);
			// Position after the dictionary, restored below when no stream keyword follows so the
			// peeked token is read again.
			long position = Position();
			ReadNext();
			if (CurrentKind() == TokenKind.Primitive && GetBufferBytes().SequenceEqual(KeywordB))
			{
				int num;
				// Skips spaces, tabs, NUL and form feeds after the keyword, then consumes an LF or
				// a CR LF pair before the data begins.
				do
				{
					num = ReadRawByte();
				}
				while (num == 32 || num == 9 || num == 0 || num == 12);
				if (num != 10)
				{
					num = ReadRawByte();
				}
				if (num != 10)
				{
					PushBack(num);
				}
				long position2 = Position();
				IntegerValue lH = DictionaryChain.GetResolvedValue(yH, Symbol.O0, true, ValueKind.Number) as IntegerValue;
				bool flag;
				// The declared Symbol.O0 length is trusted only if data plus 20 bytes fits in the
				// file and an end marker starts right after it: data at 500 with length 1000 is
				// kept when the text at 1500 starts with "endstream". Otherwise FindStreamLength
				// scans for the end.
				if (lH != null)
				{
					if ((long)lH.GetEmpty() + position2 > Length() - 20)
					{
						flag = true;
					}
					else
					{
						Seek2(position2 + lH.GetEmpty());
						string text = ReadRawText(20);
						flag = !text.StartsWith("endstream") && !text.StartsWith(" endstream") && !text.StartsWith("\rendstream") && !text.StartsWith(EmbeddedStrings.GetString(-1351764618));
					}
				}
				else
				{
					flag = true;
				}
				int num2 = (flag ? FindStreamLength(position2) : lH.GetEmpty());
				Seek2(position2);
				byte[] array = new byte[num2];
				ReadBytes(array, 0, num2);
				PdfStreamObject stm = new PdfStreamObject(yH);
				// Raw data is decrypted unless a MarkerEntry filter is present whose Z() differs
				// from bN.Default; Visit(key) runs before Decrypt so the object's number and
				// generation are supplied first.
				if (pdfEncryptor is PdfSecurity security && (security.GetFlags() & PdfImageFormat.Encrypted) == PdfImageFormat.Encrypted)
				{
					MarkerEntry marker = stm.GetFilters().FirstOrDefault((FilterBase2 n) => n is MarkerEntry) as MarkerEntry;
					if (marker == null || marker.Z() == bN.Default)
					{
						pdfEncryptor.Visit(key);
						array = pdfEncryptor.Decrypt(array);
					}
				}
				using (Stream stream = stm.OpenStream(StreamMode.Write, StreamAccess.Raw))
				{
					stream.Write(array, 0, array.Length);
				}
				return stm;
			}
			Seek2(position);
			return yH;
		}
		case TokenKind.Array:
			return ReadDictionary(key);
		case TokenKind.Number:
			return NumericValue.ParseInvariant(GetBufferText());
		case TokenKind.String:
		{
			byte[] bytes;
			if (pdfEncryptor is PdfSecurity stringSecurity && (stringSecurity.GetFlags() & PdfImageFormat.Encrypted) == PdfImageFormat.Encrypted)
			{
				pdfEncryptor.Visit(key);
				bytes = pdfEncryptor.Decrypt(GetBufferBytes());
			}
			else
			{
				bytes = GetBufferBytes();
			}
			return StringValue.Z(bytes, hexMode ? StringFormat.Hex : StringFormat.Literal);
		}
		case TokenKind.Name:
			return Symbol.CreateRaw(GetBufferBytes());
		case TokenKind.IndirectObject:
		{
			// Uses the reference that ReadNext just stored in lookupKey.
			SlotTable.Slot yd6 = objectsIndex[lookupKey.GetWidth()];
			if (yd6 == null)
			{
				// During xref parsing an unknown object gets a temporary slot and LazyNode so
				// later xref entries can adopt it and this reference stays bound; outside parsing
				// it resolves to the empty node.
				if (!_xrefParsing)
				{
					return VisitableNode.GetEmpty();
				}
				objectsIndex.EnsureCapacity(lookupKey.GetWidth() + 1);
				LazyNode kp2 = new LazyNode(pdfDocument, lookupKey, ResolveObject);
				objectsIndex[lookupKey.GetWidth()] = new SlotTable.Slot
				{
					IsTemporary = true,
					Value = kp2,
					Index = lookupKey.GetHeight()
				};
				return kp2;
			}
			if (!(yd6.Value is LazyNode kp3))
			{
				return VisitableNode.GetEmpty();
			}
			// During parsing, a temporary slot referenced with a higher generation than its
			// LazyNode gets a new LazyNode for that generation. Outside parsing the cached
			// LazyNode is returned only when the generations agree; other cases give the empty
			// node.
			if (_xrefParsing && yd6.IsTemporary)
			{
				if (kp3.Info().GetHeight() < lookupKey.GetHeight())
				{
					LazyNode kp4 = new LazyNode(pdfDocument, lookupKey, ResolveObject);
					yd6.Value = kp4;
					return kp4;
				}
			}
			else if (kp3.Info().GetHeight() == lookupKey.GetHeight())
			{
				return kp3;
			}
			return VisitableNode.GetEmpty();
		}
		case TokenKind.BadReference:
			throw new IOException("Bad object reference");
		case TokenKind.Primitive:
			if (GetBufferBytes().SequenceEqual(KeywordK))
			{
				return BooleanValue.u();
			}
			if (GetBufferBytes().SequenceEqual(KeywordP))
			{
				return BooleanValue.Z();
			}
			if (GetBufferBytes().SequenceEqual(KeywordSmall))
			{
				return VisitableNode.GetEmpty();
			}
			// Unrecognized keywords return null, which ResolveObject turns into the empty node.
			return null;
		default:
			return null;
		}
	}

	/// <summary>
	/// Groups tokens so that "number number TertiaryMarker" becomes one IndirectObject token with
	/// lookupKey set; num counts the numbers already seen, and comment tokens are skipped.
	/// </summary>
	public override bool ReadNext()
	{
		int num = 0;
		byte[] array = null;
		byte[] array2 = null;
		long position = 0L;
		while (ReadToken())
		{
			if (CurrentKind() == TokenKind.Comment)
			{
				continue;
			}
			switch (num)
			{
			default:
				// When the third token is not the marker, the reader goes back to just after the
				// first number and reports it alone: for "[5 6 7]" the call returns Number 5 and
				// the next call starts at 6.
				if (CurrentKind() != TokenKind.Primitive || !GetBufferBytes().SequenceEqual(TertiaryMarker))
				{
					Seek2(position);
					SetCurrentKind(TokenKind.Number);
					ResetBuffer(array);
					return true;
				}
				SetCurrentKind(TokenKind.IndirectObject);
				try
				{
					// Numbers that int.Parse rejects give the key (0, 65535).
					lookupKey = new Size2(int.Parse(EncodingExtensions.GetString((ICodec)CMapType.C(), array)), int.Parse(EncodingExtensions.GetString((ICodec)CMapType.C(), array2)));
				}
				catch
				{
					lookupKey = new Size2(0, 65535);
				}
				return true;
			case 1:
				if (CurrentKind() != TokenKind.Number)
				{
					Seek2(position);
					SetCurrentKind(TokenKind.Number);
					ResetBuffer(array);
					return true;
				}
				array2 = GetBufferBytes();
				num++;
				break;
			case 0:
				if (CurrentKind() != TokenKind.Number)
				{
					return true;
				}
				position = Position();
				array = GetBufferBytes();
				num++;
				break;
			}
		}
		// Input ending after one or two numbers also reports only the first, with the reader
		// placed just after it.
		if (num > 0)
		{
			Seek2(position);
			SetCurrentKind(TokenKind.Number);
			ResetBuffer(array);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Callback given to each LazyNode: finds the object's slot and reads it either at the file
	/// offset in Key or, for IsFixed slots, from the containing object stream.
	/// </summary>
	private VisitableNode ResolveObject(LazyNode key)
	{
		SlotTable.Slot yd = objectsIndex[key.Info().GetWidth()];
		if (yd == null || !(yd.Value is LazyNode))
		{
			return VisitableNode.GetEmpty();
		}
		if (yd.IsFixed)
		{
			SlotTable.Slot yd2 = objectsIndex[(int)yd.Key];
			if (yd2 == null)
			{
				return VisitableNode.GetEmpty();
			}
			ObjectStreamInfo info;
			// The object stream's own slot swaps its LazyNode for the parsed ObjectStreamInfo, so
			// later objects in the same stream reuse the nested reader and offsets.
			if (yd2.Value is LazyNode fH)
			{
				info = LoadObjectStream((PdfStreamObject)fH.EnsureValue());
				yd2.Value = info;
			}
			else if (yd2.Value is ObjectStreamInfo loaded)
			{
				info = loaded;
			}
			else
			{
				return VisitableNode.GetEmpty();
			}
			if (yd.Index < info.offsets.Length)
			{
				info.reader.Seek2(info.offsets[yd.Index]);
				return info.reader.ReadObject(Size2.Empty);
			}
			return VisitableNode.GetEmpty();
		}
		Seek2(yd.Key);
		// The header at the offset must match both number and generation; a mismatch yields the
		// empty node.
		Size2 objectId = ReadHeader();
		if (!objectId.Equals(key.Info()))
		{
			return VisitableNode.GetEmpty();
		}
		return ReadObject(key.Info()) ?? VisitableNode.GetEmpty();
	}

	public Document4 ReadDocument()
	{
		Seek2(0L);
		string s = ReadRawText(1024);
		int num = s.IndexOf("%PDF-");
		if (num < 0)
		{
			throw new IOException("Invalid PDF structure: '%PDF' marker not found");
		}
		// For "%PDF-1.7" at index 0, baseOffset is 0 and the version is V1_7.
		baseOffset = num;
		if (!typeByKeyword.TryGetValue(s.Substring(num + 5, 3), out var value))
		{
			throw new IOException("Invalid PDF version");
		}
		pdfDocument = new Document4();
		ElementExtensions2.AsYhElement(pdfDocument).Remove(Symbol.Kx);
		try
		{
			DoParseIndirectXref();
		}
		catch
		{
			// Recovery by scanning runs only when the options' GetReadOnly() is true; otherwise
			// the original exception propagates.
			if (!m_pdfOptions.GetReadOnly())
			{
				throw;
			}
			try
			{
				_xrefParsing = true;
				DoParseDirectXref();
			}
			finally
			{
				_xrefParsing = false;
				objectsIndex.RemoveUnused();
			}
		}
		// A Symbol.rB dictionary in the trailer sets up pdfEncryptor, using the first string in
		// the Symbol.kx array as password bytes or a fallback from Guid.Empty; OnAttached runs
		// only when GetVisible() is true.
		if (DictionaryChain.GetResolvedValue(trailer, Symbol.rB, true, ValueKind.Dictionary) is HashDictionary yH)
		{
			NodeList2 qH = (NodeList2)DictionaryChain.GetResolvedValue(trailer, Symbol.kx, true, ValueKind.Array);
			byte[] pdfPassword;
			if (qH == null || !(ValueHelpers.C(qH, 0, true, ValueKind.String) is StringValue cr))
			{
				pdfPassword = Guid.Empty.ToByteArray();
			}
			else
			{
				pdfPassword = cr.ToArray();
			}
			pdfEncryptor = OwnedNodeBase.Create(yH, m_pdfOptions, pdfPassword);
			if (pdfEncryptor != null && m_pdfOptions.GetVisible())
			{
				pdfEncryptor.OnAttached();
			}
		}
		// The session keeps the source stream, base offset, version, index and xref position, and
		// the export options keep the detected format, stream or table, for saving.
		OutputSession outputSession = new OutputSession();
		outputSession.SetStream(GetStream());
		outputSession.SetBytesWritten(baseOffset);
		outputSession.SetOptions(value);
		outputSession.SetWriter(objectsIndex);
		outputSession.SetLimit(xrefPosition);
		outputSession.SetSink(pdfEncryptor);
		pdfDocument.SetEngine(outputSession);
		ExportOptions exportOptions = new ExportOptions();
		exportOptions.SetProfile(pdfEncryptor);
		exportOptions.SetFormatMode(m_pdfXrefMode);
		pdfDocument.SetSaveOptions(exportOptions);
		HashDictionary yH2 = ElementExtensions2.AsYhElement(pdfDocument);
		// The trailer's Symbol.mS entry is copied as a LazyNode, so the cast throws if it is
		// stored directly. Kx and kx entries are carried over, with direct dictionaries and arrays
		// unlocked.
		yH2[Symbol.mS] = (LazyNode)trailer[Symbol.mS];
		if (trailer.TryGetValue(Symbol.Kx, out var value2))
		{
			yH2[Symbol.Kx] = ((value2 is LazyNode) ? value2 : ((HashDictionary)value2).SetLocked(false));
		}
		if (trailer.TryGetValue(Symbol.kx, out var value3))
		{
			yH2[Symbol.kx] = ((value3 is LazyNode) ? value3 : ((NodeList2)value3).SetLocked(false));
		}
		return pdfDocument;
	}

	/// <summary>
	/// Parsed object stream cached in its slot's Value: the nested reader over the decoded data,
	/// and offsets indexed by an object's position in the stream.
	/// </summary>
	private sealed class ObjectStreamInfo
	{
		public CrossRefReader reader;

		public int[] offsets;
	}
}
