/*
 * Rewrites a JPEG 2000 codestream file: it can strip SOP and EPH markers and clear their flags in
 * COD, split each tile into tile parts of a set number of packets, and move packet headers into
 * PPT or PPM marker segments. Encode calls ReadMarkers, ReadSegments, BuildTileParts and
 * WriteCodestream in that order, and each step fills the array fields the next one reads.
 * ReadMarkers patches COD in place and records segment offsets. ReadSegments slices the bytes into
 * arrays, BuildTileParts assembles the tile parts, and WriteCodestream writes the result through a
 * second stream. Encode returns the change in file size.
 */
using System;
using System.Collections;
using System.IO;

internal sealed class BlockCompressor
{
	/// <summary>
	/// JPEG 2000 marker codes stored as signed 16-bit values, so -112 is 0xFF90 (SOT) and -109 is
	/// 0xFF93 (SOD).
	/// </summary>
	private const short SotMarker = -112;
	private const short SodMarker = -109;
	private const short SopMarker = -111;
	private const short EphMarker = -110;
	private const short CodMarker = -174;
	private const int PptMarker = -159;
	private const int PpmMarker = -160;
	private const int EocMarker = -39;

	private bool usePpm;
	private bool usePpt;
	private bool removeSop;
	private bool removeEph;
	/// <summary>
	/// Size of a minimal tile-part header: a 12-byte SOT segment plus the 2-byte SOD marker.
	/// BuildTileParts reserves the first 12 bytes and writes SOD itself.
	/// </summary>
	private static int tilePartHeaderSize;
	private int tileCount;
	/// <summary>
	/// Packets per tile part. Zero means one part per tile, but BuildTileParts overwrites the field
	/// with the first tile's packet count, and later tiles keep that count.
	/// </summary>
	private int packetsPerTilePart;
	private string fileName;
	private int maxTileParts;
	private int[] packetCounts;
	/// <summary>
	/// Stream positions, each 2 bytes past a marker start: one per tile at SOT, then one per SOP
	/// and one per EPH, then one past the end. The differences between neighbours give segment
	/// lengths.
	/// </summary>
	private int[] segmentOffsets;
	private byte[] mainHeader;
	private byte[][][] tileParts;
	private byte[][] tileHeaders;
	private byte[][][] packetHeaders;
	private byte[][][] packetBodies;
	/// <summary>
	/// sopMarkers entries stay null when removeSop is set; BuildTileParts only reads them when it
	/// is not.
	/// </summary>
	private byte[][][] sopMarkers;

	public BlockCompressor(string fileName, int tileCount, int packetsPerTilePart, bool usePpm, bool usePpt, bool removeSop, bool removeEph)
	{
		InitPacketCounts();
		this.fileName = fileName;
		this.tileCount = tileCount;
		this.packetsPerTilePart = packetsPerTilePart;
		this.usePpm = usePpm;
		this.usePpt = usePpt;
		this.removeSop = removeSop;
		this.removeEph = removeEph;
	}

	static BlockCompressor()
	{
		tilePartHeaderSize = 14;
	}

	private void InitPacketCounts()
	{
		packetCounts = new int[tileCount];
	}

	public int Encode()
	{
		// Starts at minus the old length and adds the new one, so a negative result means the file
		// shrank.
		int sizeChange = 0;
		packetCounts = new int[tileCount];
		tileParts = new byte[tileCount][][];
		tileHeaders = new byte[tileCount][];
		packetHeaders = new byte[tileCount][][];
		packetBodies = new byte[tileCount][][];
		sopMarkers = new byte[tileCount][][];
		// With no PPM, no PPT and zero packets per tile part there is nothing to change, so the
		// file is not touched.
		if (!usePpm && !usePpt && packetsPerTilePart == 0)
		{
			return 0;
		}
		BigEndianStream stream = new BigEndianStream(fileName, EmbeddedStrings.GetString(-1351888968));
		sizeChange -= stream.GetLength();
		// The first stream both reads the file and patches COD bytes in place. It is closed before
		// a second stream rewrites the whole codestream from the arrays.
		ReadMarkers(stream);
		ReadSegments(stream);
		stream.Close();
		stream = new BigEndianStream(fileName, EmbeddedStrings.GetString(-1351896345));
		BuildTileParts();
		WriteCodestream(stream);
		stream.FlushBuffer();
		sizeChange += stream.GetLength();
		stream.Close();
		return sizeChange;
	}

	private void ReadMarkers(BufferedFileStream input)
	{
		int position;
		int length;
		int scod;
		ArrayList offsets = ArrayList.Synchronized(new ArrayList(10));
		input.PeekByte();
		// Walks the main header one segment at a time. Each length counts from the position just
		// after the marker, and a SOT marker ends the walk.
		short marker = (short)input.PeekByte();
		while (marker != SotMarker)
		{
			position = input.GetPosition();
			length = input.PeekByte();
			// In COD the Scod byte follows the 2-byte length. Clearing 0x02 turns off SOP use and
			// clearing 0x04 turns off EPH use, so the header matches the markers that are removed.
			if (marker == CodMarker)
			{
				scod = input.PeekByte();
				if (removeSop)
				{
					scod &= 253;
				}
				if (removeEph)
				{
					scod &= 251;
				}
				input.SeekTo(position + 2);
				input.WriteByte(scod);
			}
			input.SeekTo(position + length);
			marker = (short)input.PeekByte();
		}
		position = input.GetPosition();
		// Steps back so that the tile loop begins on the SOT marker.
		input.SeekTo(position - 2);
		for (int i = 0; i < tileCount; i++)
		{
			input.PeekByte();
			position = input.GetPosition();
			offsets.Add(input.GetPosition());
			input.ReadInt32();
			length = input.ReadInt32();
			input.PeekByte();
			// Psot counts from the SOT marker start, 2 bytes before position, so tileEnd is the
			// first byte after this tile part.
			int tileEnd = (position + length) - 2;
			marker = (short)input.PeekByte();
			while (marker != SodMarker)
			{
				position = input.GetPosition();
				length = input.PeekByte();
				if (marker == CodMarker)
				{
					scod = input.PeekByte();
					if (removeSop)
					{
						scod &= 253;
					}
					if (removeEph)
					{
						scod &= 251;
					}
					input.SeekTo(position + 2);
					input.WriteByte(scod);
				}
				input.SeekTo(position + length);
				marker = (short)input.PeekByte();
			}
			// Scans the tile data for 0xFF pairs. Each SOP adds a packet and skips its 4 bytes of
			// length and sequence number; each SOP and EPH position is saved.
			for (int j = input.GetPosition(); j < tileEnd; j++)
			{
				int value = input.PeekByte();
				if (value == 255)
				{
					marker = (short)((value << 8) + input.PeekByte());
					j++;
					if (marker == SopMarker)
					{
						offsets.Add(input.GetPosition());
						packetCounts[i]++;
						input.SkipBytes(4);
						j += 4;
					}
					if (marker == EphMarker)
					{
						offsets.Add(input.GetPosition());
					}
				}
			}
		}
		// Closing offset, 2 past the end of the last tile to match the shift of the others, so the
		// last body length comes out right.
		offsets.Add(input.GetPosition() + 2);
		segmentOffsets = new int[offsets.Count];
		offsets.CopyTo(segmentOffsets);
	}

	private void ReadSegments(BufferedFileStream input)
	{
		input.SeekTo(0);
		// The main header is every byte before the first SOT marker.
		int length = segmentOffsets[0] - 2;
		mainHeader = new byte[length];
		input.ReadBytes(mainHeader, 0, length);
		int segment = 0;
		for (int i = 0; i < tileCount; i++)
		{
			int count = packetCounts[i];
			packetHeaders[i] = new byte[count][];
			packetBodies[i] = new byte[count][];
			sopMarkers[i] = new byte[count][];
			// The tile header runs from the SOT marker through SOD and up to the first SOP.
			length = segmentOffsets[segment + 1] - segmentOffsets[segment];
			tileHeaders[i] = new byte[length];
			input.ReadBytes(tileHeaders[i], 0, length);
			segment++;
			for (int j = 0; j < count; j++)
			{
				// Assumes each packet is SOP, header, EPH, body. The SOP-to-EPH distance covers
				// the 6-byte SOP segment but not the EPH marker, so keeping EPH adds 2. Example:
				// offsets 100 and 130 give 24 header bytes, or 26 with EPH.
				length = segmentOffsets[segment + 1] - segmentOffsets[segment];
				if (removeSop)
				{
					length -= 6;
					input.SkipBytes(6);
				}
				else
				{
					length -= 6;
					sopMarkers[i][j] = new byte[6];
					input.ReadBytes(sopMarkers[i][j], 0, 6);
				}
				if (!removeEph)
				{
					length += 2;
				}
				packetHeaders[i][j] = new byte[length];
				input.ReadBytes(packetHeaders[i][j], 0, length);
				segment++;
				// The body is the EPH-to-next-marker distance less 2. When EPH is removed, its 2
				// bytes are still in the stream and are skipped here.
				length = segmentOffsets[segment + 1] - segmentOffsets[segment];
				length -= 2;
				if (removeEph)
				{
					input.SkipBytes(2);
				}
				packetBodies[i][j] = new byte[length];
				input.ReadBytes(packetBodies[i][j], 0, length);
				segment++;
			}
		}
	}

	private void BuildTileParts()
	{
		byte[] array;
		MemoryStream memoryStream = new MemoryStream();
		tileParts = new byte[tileCount][][];
		maxTileParts = 0;
		for (int i = 0; i < tileCount; i++)
		{
			if (packetsPerTilePart == 0)
			{
				packetsPerTilePart = packetCounts[i];
			}
			int remaining = packetCounts[i];
			// Example: 10 packets at 4 per part gives 3 parts holding 4, 4 and 2 packets.
			int partCount = (int)Math.Ceiling((double)remaining / (double)packetsPerTilePart);
			maxTileParts = partCount > maxTileParts ? partCount : maxTileParts;
			tileParts[i] = new byte[partCount][];
			int packetIndex = 0;
			int start = 0;
			int index = 0;
			for (int j = 0; j < partCount; j++)
			{
				int packetsInPart = packetsPerTilePart > remaining ? remaining : packetsPerTilePart;
				int count = packetsInPart;
				if (j == 0)
				{
					// The first part reuses the original tile header without its SOD. Later parts
					// get 12 zero bytes that are filled in as a new SOT segment below.
					memoryStream.Write(tileHeaders[i], 0, tileHeaders[i].Length - 2);
				}
				else
				{
					memoryStream.Write(new byte[tilePartHeaderSize - 2], 0, tilePartHeaderSize - 2);
				}
				if (usePpt)
				{
					// Lppt counts its own 2 bytes plus the Zppt index. When the next header would
					// push it past 65535, the headers gathered since start are written as one PPT
					// segment, and the next segment uses the following Zppt.
					int pptLength = 3;
					int pptIndex = 0;
					index = start;
					for (; count > 0; count--)
					{
						int headerLength = packetHeaders[i][index].Length;
						if (pptLength + headerLength > 65535)
						{
							memoryStream.WriteByte((byte)ByteHelper.ShiftRightUnsigned(PptMarker, 8));
							memoryStream.WriteByte((byte)97);
							memoryStream.WriteByte((byte)ByteHelper.ShiftRightUnsigned(pptLength, 8));
							memoryStream.WriteByte((byte)pptLength);
							memoryStream.WriteByte((byte)pptIndex++);
							for (int k = start; k < index; k++)
							{
								memoryStream.Write(packetHeaders[i][k], 0, packetHeaders[i][k].Length);
							}
							pptLength = 3;
							start = index;
						}
						pptLength += headerLength;
						index++;
					}
					memoryStream.WriteByte((byte)ByteHelper.ShiftRightUnsigned(PptMarker, 8));
					memoryStream.WriteByte((byte)97);
					memoryStream.WriteByte((byte)ByteHelper.ShiftRightUnsigned(pptLength, 8));
					memoryStream.WriteByte((byte)pptLength);
					memoryStream.WriteByte((byte)pptIndex);
					for (int k = start; k < index; k++)
					{
						memoryStream.Write(packetHeaders[i][k], 0, packetHeaders[i][k].Length);
					}
				}
				// start carries over, so the next part's PPT headers begin where this part's
				// ended.
				start = index;
				count = packetsInPart;
				memoryStream.WriteByte((byte)ByteHelper.ShiftRightUnsigned(SodMarker, 8));
				memoryStream.WriteByte((byte)147);
				for (index = packetIndex; index < packetIndex + count; index++)
				{
					if (!removeSop)
					{
						memoryStream.Write(sopMarkers[i][index], 0, 6);
					}
					// Packet headers stay in the packet stream only when neither PPM nor PPT holds
					// them.
					if (!usePpm && !usePpt)
					{
						memoryStream.Write(packetHeaders[i][index], 0, packetHeaders[i][index].Length);
					}
					memoryStream.Write(packetBodies[i][index], 0, packetBodies[i][index].Length);
				}
				packetIndex += count;
				// ToArray returns a copy, so the patches below change only this part's bytes and
				// the stream can be emptied for the next part.
				array = memoryStream.ToArray();
				tileParts[i][j] = array;
				int length = (int)memoryStream.Length;
				if (j == 0)
				{
					// Psot at bytes 6-9 is the full tile-part length, SOT marker included. TPsot
					// at byte 10 and TNsot at byte 11 give the part index and the part count.
					array[6] = (byte)ByteHelper.ShiftRightUnsigned(length, 24);
					array[7] = (byte)ByteHelper.ShiftRightUnsigned(length, 16);
					array[8] = (byte)ByteHelper.ShiftRightUnsigned(length, 8);
					array[9] = (byte)length;
					array[10] = (byte)ByteHelper.Identity(0L);
					array[11] = (byte)partCount;
				}
				else
				{
					// Later parts get a full SOT segment: marker, Lsot of 10, tile index Isot,
					// Psot, part index and part count.
					array[0] = (byte)ByteHelper.ShiftRightUnsigned(SotMarker, 8);
					array[1] = 144;
					array[2] = (byte)ByteHelper.Identity(0L);
					array[3] = (byte)ByteHelper.Identity(10L);
					array[4] = (byte)ByteHelper.ShiftRightUnsigned(i, 8);
					array[5] = (byte)i;
					array[6] = (byte)ByteHelper.ShiftRightUnsigned(length, 24);
					array[7] = (byte)ByteHelper.ShiftRightUnsigned(length, 16);
					array[8] = (byte)ByteHelper.ShiftRightUnsigned(length, 8);
					array[9] = (byte)length;
					array[10] = (byte)j;
					array[11] = (byte)partCount;
				}
				memoryStream.SetLength(0L);
				remaining -= count;
			}
		}
		memoryStream.Dispose();
	}

	private void WriteCodestream(BufferedFileStream output)
	{
		MemoryStream memoryStream;
		int ppmIndex;
		int length;
		byte[] array;
		int count;
		int ppmLength;
		int[] remaining;
		int tileTotal = tileParts.Length;
		// The first pass sums header bytes per tile part. These are the Nppm values that PPM needs
		// ahead of each part's headers.
		int[][] partHeaderLengths = new int[tileTotal][];
		for (int i = 0; i < tileTotal; i++)
		{
			partHeaderLengths[i] = new int[maxTileParts];
		}
		output.WriteBytes(mainHeader, 0, mainHeader.Length);
		if (usePpm)
		{
			memoryStream = new MemoryStream();
			ppmIndex = 0;
			remaining = new int[tileTotal];
			for (int t = 0; t < tileTotal; t++)
			{
				remaining[t] = packetHeaders[t].Length;
			}
			for (int part = 0; part < maxTileParts; part++)
			{
				for (int t = 0; t < tileTotal; t++)
				{
					if (tileParts[t].Length > part)
					{
						int total = packetHeaders[t].Length;
						// The last part takes whatever packets are left and the others take
						// packetsPerTilePart, matching the split made in BuildTileParts.
						count = part == tileParts[t].Length - 1 ? remaining[t] : packetsPerTilePart;
						int first = total - remaining[t];
						int last = first + count;
						for (int h = first; h < last; h++)
						{
							partHeaderLengths[t][part] += packetHeaders[t][h].Length;
						}
						remaining[t] -= count;
					}
				}
			}
			// Lppm is written as zero and patched to the array length minus 2 when the segment is
			// flushed. ppmLength starts at 3 to cover Lppm and Zppm.
			memoryStream.WriteByte((byte)ByteHelper.ShiftRightUnsigned(PpmMarker, 8));
			memoryStream.WriteByte((byte)96);
			memoryStream.WriteByte((byte)0);
			memoryStream.WriteByte((byte)0);
			memoryStream.WriteByte((byte)0);
			ppmLength = 3;
			ppmIndex++;
			for (int t = 0; t < tileTotal; t++)
			{
				remaining[t] = packetHeaders[t].Length;
			}
			for (int part = 0; part < maxTileParts; part++)
			{
				for (int t = 0; t < tileTotal; t++)
				{
					if (tileParts[t].Length > part)
					{
						int total = packetHeaders[t].Length;
						count = part == tileParts[t].Length - 1 ? remaining[t] : packetsPerTilePart;
						int first = total - remaining[t];
						int last = first + count;
						// A new PPM segment with the next Zppm starts whenever the 4-byte Nppm, or
						// a header below, would take Lppm past 65535.
						if (ppmLength + 4 > 65535)
						{
							array = memoryStream.ToArray();
							length = array.Length - 2;
							array[2] = (byte)ByteHelper.ShiftRightUnsigned(length, 8);
							array[3] = (byte)length;
							output.WriteBytes(array, 0, length + 2);
							memoryStream.SetLength(0L);
							memoryStream.WriteByte((byte)ByteHelper.ShiftRightUnsigned(PpmMarker, 8));
							memoryStream.WriteByte((byte)96);
							memoryStream.WriteByte((byte)0);
							memoryStream.WriteByte((byte)0);
							memoryStream.WriteByte((byte)ppmIndex++);
							ppmLength = 3;
						}
						length = partHeaderLengths[t][part];
						memoryStream.WriteByte((byte)ByteHelper.ShiftRightUnsigned(length, 24));
						memoryStream.WriteByte((byte)ByteHelper.ShiftRightUnsigned(length, 16));
						memoryStream.WriteByte((byte)ByteHelper.ShiftRightUnsigned(length, 8));
						memoryStream.WriteByte((byte)length);
						ppmLength += 4;
						for (int h = first; h < last; h++)
						{
							length = packetHeaders[t][h].Length;
							if (ppmLength + length > 65535)
							{
								array = memoryStream.ToArray();
								length = array.Length - 2;
								array[2] = (byte)ByteHelper.ShiftRightUnsigned(length, 8);
								array[3] = (byte)length;
								output.WriteBytes(array, 0, length + 2);
								memoryStream.SetLength(0L);
								memoryStream.WriteByte((byte)ByteHelper.ShiftRightUnsigned(PpmMarker, 8));
								memoryStream.WriteByte((byte)96);
								memoryStream.WriteByte((byte)0);
								memoryStream.WriteByte((byte)0);
								memoryStream.WriteByte((byte)ppmIndex++);
								ppmLength = 3;
							}
							memoryStream.Write(packetHeaders[t][h], 0, packetHeaders[t][h].Length);
							ppmLength += packetHeaders[t][h].Length;
						}
						remaining[t] -= count;
					}
				}
			}
			array = memoryStream.ToArray();
			length = array.Length - 2;
			array[2] = (byte)ByteHelper.ShiftRightUnsigned(length, 8);
			array[3] = (byte)length;
			output.WriteBytes(array, 0, length + 2);
		}
		// Tile parts are written interleaved: part 0 of every tile, then part 1, and so on, in the
		// same order the PPM headers were laid out.
		for (int part = 0; part < maxTileParts; part++)
		{
			for (int t = 0; t < tileCount; t++)
			{
				if (tileParts[t].Length > part)
				{
					array = tileParts[t][part];
					length = array.Length;
					output.WriteBytes(array, 0, length);
				}
			}
		}
		output.WriteInt32(EocMarker);
	}
}
