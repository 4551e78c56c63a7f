/*
 * Decodes DEFLATE length/literal and distance codes into a circular window, resuming across calls
 * through State. Initialize stores the two decoding tables and their root bit widths. Inflate then
 * pulls input bytes into a local bit buffer and writes literals and back-reference copies into
 * blocks.Window. It calls blocks.Flush whenever the window is full or input runs out. When enough
 * window space and input are available, it hands off to InflateFast, which decodes without
 * per-byte input checks. Both methods copy the input position, bit buffer and write index into
 * locals and store them back before each return.
 */
using System;

internal sealed class InflateState3
{
	/// <summary>
	/// Step Inflate resumes at: 0 tries the fast path, 1 reads a length/literal code, 2 reads
	/// length extra bits, 3 reads a distance code, 4 reads distance extra bits, 5 copies a match, 6
	/// writes a literal, 7 ends the block, 8 is done, 9 is a data error; any other value returns
	/// -2.
	/// </summary>
	internal int State;

	internal int CopyLength;

	/// <summary>
	/// Table currently being walked; each entry is three ints (operation bits, code length in bits,
	/// base value), so entry i starts at index i * 3.
	/// </summary>
	internal int[] Table;

	internal int TableOffset;

	/// <summary>
	/// Number of input bits used to index the current table level.
	/// </summary>
	internal int Bits;

	/// <summary>
	/// In state 6 this holds the literal byte to write.
	/// </summary>
	internal int Distance;

	internal int ExtraBits;

	/// <summary>
	/// Back-reference distance being assembled: its base comes from the table, and its extra bits
	/// are added in state 4.
	/// </summary>
	internal int DistanceOffset;

	internal byte LiteralBits;

	internal byte DistanceBits;

	internal int[] LiteralTable;

	internal int LiteralTableOffset;

	internal int[] DistanceTable;

	internal int DistanceTableOffset;

	internal InflateState3()
	{
	}

	/// <summary>
	/// inflateMask[n] has the low n bits set, for example inflateMask[5] = 31, so bitBuffer &amp;
	/// inflateMask[n] takes the next n input bits.
	/// </summary>
	private static readonly int[] inflateMask = new int[17]
	{
		0, 1, 3, 7, 15, 31, 63, 127, 255, 511,
		1023, 2047, 4095, 8191, 16383, 32767, 65535
	};

	/// <summary>
	/// Resets State to 0 so the next Inflate call starts at a fresh code, and stores the
	/// literal/length and distance tables with their offsets and root bit widths.
	/// </summary>
	internal void Initialize(int literalBits, int distanceBits, int[] literalTable, int literalTableOffset, int[] distanceTable, int distanceTableOffset, CodecState codec)
	{
		State = 0;
		LiteralBits = (byte)literalBits;
		DistanceBits = (byte)distanceBits;
		LiteralTable = literalTable;
		LiteralTableOffset = literalTableOffset;
		DistanceTable = distanceTable;
		DistanceTableOffset = distanceTableOffset;
		Table = null;
	}

	/// <summary>
	/// Resumes decoding at State and returns the value of blocks.Flush. result carries the status
	/// into the flush: 1 at end of block, -3 on an invalid code, -2 on an unknown state.
	/// </summary>
	internal int Inflate(InflateState4 blocks, CodecState codec, int result)
	{
		int inputIndex = codec.nextInIndex;
		int available = codec.availIn;
		int bitBuffer = blocks.BitBuffer;
		int bitCount = blocks.BitBufferCount;
		int writeIndex = blocks.WindowWrite;
		// Writable bytes before the write index must stop. For example, with a window of 32768
		// bytes, write 100 and read 50 give 32668 bytes up to the end. Write 50 and read 100 give
		// 49, leaving one slot so that write never catches up with read.
		int space = ((writeIndex < blocks.WindowRead) ? (blocks.WindowRead - writeIndex - 1) : (blocks.WindowSize - writeIndex));
		int need;
		int tablePosition;
		int extra;
		while (true)
		{
			switch (State)
			{
			case 0:
				// 258 is the longest DEFLATE match, so InflateFast can finish any code without
				// running out of window. It also needs 10 input bytes, because it refills without
				// checking the input count.
				if (space >= 258 && available >= 10)
				{
					// InflateFast reads its position from blocks and codec, so the locals are
					// written back first and reloaded afterwards.
					blocks.BitBuffer = bitBuffer;
					blocks.BitBufferCount = bitCount;
					codec.availIn = available;
					codec.totalIn += inputIndex - codec.nextInIndex;
					codec.nextInIndex = inputIndex;
					blocks.WindowWrite = writeIndex;
					result = InflateFast(LiteralBits, DistanceBits, LiteralTable, LiteralTableOffset, DistanceTable, DistanceTableOffset, blocks, codec);
					inputIndex = codec.nextInIndex;
					available = codec.availIn;
					bitBuffer = blocks.BitBuffer;
					bitCount = blocks.BitBufferCount;
					writeIndex = blocks.WindowWrite;
					space = ((writeIndex < blocks.WindowRead) ? (blocks.WindowRead - writeIndex - 1) : (blocks.WindowSize - writeIndex));
					if (result != 0)
					{
						// 1 from InflateFast means end of block and goes to state 7; any other
						// nonzero value is an error and goes to state 9.
						State = ((result == 1) ? 7 : 9);
						continue;
					}
				}
				Bits = LiteralBits;
				Table = LiteralTable;
				TableOffset = LiteralTableOffset;
				State = 1;
				continue;
			case 1:
				need = Bits;
				// When bits are short and no input is left, state is saved and the method returns
				// without changing State, so the next call retries this same code. result becomes
				// 0 once input is present, to report progress.
				while (bitCount < need)
				{
					if (available != 0)
					{
						result = 0;
					}
					else
					{
						blocks.BitBuffer = bitBuffer;
						blocks.BitBufferCount = bitCount;
						codec.availIn = available;
						codec.totalIn += inputIndex - codec.nextInIndex;
						codec.nextInIndex = inputIndex;
						blocks.WindowWrite = writeIndex;
						return blocks.Flush(codec, result);
					}
					available--;
					bitBuffer |= (codec.nextIn[inputIndex++] & 0xFF) << bitCount;
					bitCount += 8;
				}
				// The entry index is TableOffset plus the next need bits; after the lookup, the
				// code's length in bits is dropped from the buffer.
				tablePosition = (TableOffset + (bitBuffer & inflateMask[need])) * 3;
				bitBuffer = BinaryHelpers.LogicalShiftRight(bitBuffer, Table[tablePosition + 1]);
				bitCount -= Table[tablePosition + 1];
				extra = Table[tablePosition];
				// An operation of 0 is a literal, whose byte value is the entry's base.
				if (extra == 0)
				{
					Distance = Table[tablePosition + 2];
					State = 6;
					continue;
				}
				// Bit 0x10 marks a length base; the low four bits give the number of extra bits to
				// read in state 2.
				if ((extra & 0x10) != 0)
				{
					ExtraBits = extra & 0xF;
					CopyLength = Table[tablePosition + 2];
					State = 2;
					continue;
				}
				// Without 0x40 the entry points to a sub-table. The operation gives its index
				// width, and the base is added to this entry's index. For example, entry 100 with
				// base 20 continues at entry 120.
				if ((extra & 0x40) == 0)
				{
					Bits = extra;
					TableOffset = tablePosition / 3 + Table[tablePosition + 2];
					continue;
				}
				// 0x40 with 0x20 marks end of block; 0x40 alone is an invalid code.
				if ((extra & 0x20) != 0)
				{
					State = 7;
					continue;
				}
				State = 9;
				codec.message = EmbeddedStrings.GetString(-1351901873);
				result = -3;
				blocks.BitBuffer = bitBuffer;
				blocks.BitBufferCount = bitCount;
				codec.availIn = available;
				codec.totalIn += inputIndex - codec.nextInIndex;
				codec.nextInIndex = inputIndex;
				blocks.WindowWrite = writeIndex;
				return blocks.Flush(codec, result);
			case 2:
				need = ExtraBits;
				while (bitCount < need)
				{
					if (available != 0)
					{
						result = 0;
					}
					else
					{
						blocks.BitBuffer = bitBuffer;
						blocks.BitBufferCount = bitCount;
						codec.availIn = available;
						codec.totalIn += inputIndex - codec.nextInIndex;
						codec.nextInIndex = inputIndex;
						blocks.WindowWrite = writeIndex;
						return blocks.Flush(codec, result);
					}
					available--;
					bitBuffer |= (codec.nextIn[inputIndex++] & 0xFF) << bitCount;
					bitCount += 8;
				}
				// Extra bits are added to the length base; for example, base 11 with one extra bit
				// set gives 12.
				CopyLength += bitBuffer & inflateMask[need];
				bitBuffer >>= need;
				bitCount -= need;
				Bits = DistanceBits;
				Table = DistanceTable;
				TableOffset = DistanceTableOffset;
				State = 3;
				continue;
			case 3:
				need = Bits;
				while (bitCount < need)
				{
					if (available != 0)
					{
						result = 0;
					}
					else
					{
						blocks.BitBuffer = bitBuffer;
						blocks.BitBufferCount = bitCount;
						codec.availIn = available;
						codec.totalIn += inputIndex - codec.nextInIndex;
						codec.nextInIndex = inputIndex;
						blocks.WindowWrite = writeIndex;
						return blocks.Flush(codec, result);
					}
					available--;
					bitBuffer |= (codec.nextIn[inputIndex++] & 0xFF) << bitCount;
					bitCount += 8;
				}
				tablePosition = (TableOffset + (bitBuffer & inflateMask[need])) * 3;
				bitBuffer >>= Table[tablePosition + 1];
				bitCount -= Table[tablePosition + 1];
				extra = Table[tablePosition];
				// Distance entries carry no literal or end-of-block marker, so only a base with
				// extra bits or a sub-table link is accepted.
				if ((extra & 0x10) != 0)
				{
					ExtraBits = extra & 0xF;
					DistanceOffset = Table[tablePosition + 2];
					State = 4;
					continue;
				}
				if ((extra & 0x40) == 0)
				{
					Bits = extra;
					TableOffset = tablePosition / 3 + Table[tablePosition + 2];
					continue;
				}
				State = 9;
				codec.message = EmbeddedStrings.GetString(-1351901843);
				result = -3;
				blocks.BitBuffer = bitBuffer;
				blocks.BitBufferCount = bitCount;
				codec.availIn = available;
				codec.totalIn += inputIndex - codec.nextInIndex;
				codec.nextInIndex = inputIndex;
				blocks.WindowWrite = writeIndex;
				return blocks.Flush(codec, result);
			case 4:
				need = ExtraBits;
				while (bitCount < need)
				{
					if (available != 0)
					{
						result = 0;
					}
					else
					{
						blocks.BitBuffer = bitBuffer;
						blocks.BitBufferCount = bitCount;
						codec.availIn = available;
						codec.totalIn += inputIndex - codec.nextInIndex;
						codec.nextInIndex = inputIndex;
						blocks.WindowWrite = writeIndex;
						return blocks.Flush(codec, result);
					}
					available--;
					bitBuffer |= (codec.nextIn[inputIndex++] & 0xFF) << bitCount;
					bitCount += 8;
				}
				DistanceOffset += bitBuffer & inflateMask[need];
				bitBuffer >>= need;
				bitCount -= need;
				State = 5;
				continue;
			case 5:
			{
				// The source position wraps backwards around the window; for example, write 10,
				// distance 30 and size 32768 give 32748.
				int from = writeIndex - DistanceOffset;
				while (from < 0)
				{
					from += blocks.WindowSize;
				}
				while (CopyLength != 0)
				{
					// When the window is full, writing first wraps to 0 if it is at the end and
					// read is not at 0. Otherwise output is flushed and space is recomputed. If
					// there is still no room, the method returns so the caller can take output,
					// and State stays 5.
					if (space == 0)
					{
						if (writeIndex == blocks.WindowSize && blocks.WindowRead != 0)
						{
							writeIndex = 0;
							space = ((writeIndex < blocks.WindowRead) ? (blocks.WindowRead - writeIndex - 1) : (blocks.WindowSize - writeIndex));
						}
						if (space == 0)
						{
							blocks.WindowWrite = writeIndex;
							result = blocks.Flush(codec, result);
							writeIndex = blocks.WindowWrite;
							space = ((writeIndex < blocks.WindowRead) ? (blocks.WindowRead - writeIndex - 1) : (blocks.WindowSize - writeIndex));
							if (writeIndex == blocks.WindowSize && blocks.WindowRead != 0)
							{
								writeIndex = 0;
								space = ((writeIndex < blocks.WindowRead) ? (blocks.WindowRead - writeIndex - 1) : (blocks.WindowSize - writeIndex));
							}
							if (space == 0)
							{
								blocks.BitBuffer = bitBuffer;
								blocks.BitBufferCount = bitCount;
								codec.availIn = available;
								codec.totalIn += inputIndex - codec.nextInIndex;
								codec.nextInIndex = inputIndex;
								blocks.WindowWrite = writeIndex;
								return blocks.Flush(codec, result);
							}
						}
					}
					// Copying one byte at a time lets an overlapping match, with distance shorter
					// than length, repeat bytes it has just written.
					blocks.Window[writeIndex++] = blocks.Window[from++];
					space--;
					if (from == blocks.WindowSize)
					{
						from = 0;
					}
					CopyLength--;
				}
				State = 0;
				continue;
			}
			case 6:
				if (space == 0)
				{
					if (writeIndex == blocks.WindowSize && blocks.WindowRead != 0)
					{
						writeIndex = 0;
						space = ((writeIndex < blocks.WindowRead) ? (blocks.WindowRead - writeIndex - 1) : (blocks.WindowSize - writeIndex));
					}
					if (space == 0)
					{
						blocks.WindowWrite = writeIndex;
						result = blocks.Flush(codec, result);
						writeIndex = blocks.WindowWrite;
						space = ((writeIndex < blocks.WindowRead) ? (blocks.WindowRead - writeIndex - 1) : (blocks.WindowSize - writeIndex));
						if (writeIndex == blocks.WindowSize && blocks.WindowRead != 0)
						{
							writeIndex = 0;
							space = ((writeIndex < blocks.WindowRead) ? (blocks.WindowRead - writeIndex - 1) : (blocks.WindowSize - writeIndex));
						}
						if (space == 0)
						{
							blocks.BitBuffer = bitBuffer;
							blocks.BitBufferCount = bitCount;
							codec.availIn = available;
							codec.totalIn += inputIndex - codec.nextInIndex;
							codec.nextInIndex = inputIndex;
							blocks.WindowWrite = writeIndex;
							return blocks.Flush(codec, result);
						}
					}
				}
				result = 0;
				blocks.Window[writeIndex++] = (byte)Distance;
				space--;
				State = 0;
				continue;
			case 7:
				// The bit buffer may hold a whole byte that this block did not use; that byte is
				// returned to the input.
				if (bitCount > 7)
				{
					bitCount -= 8;
					available++;
					inputIndex--;
				}
				blocks.WindowWrite = writeIndex;
				result = blocks.Flush(codec, result);
				writeIndex = blocks.WindowWrite;
				space = ((writeIndex < blocks.WindowRead) ? (blocks.WindowRead - writeIndex - 1) : (blocks.WindowSize - writeIndex));
				// If flushing has not drained the window, State stays 7, so the next call flushes
				// again before reporting the end.
				if (blocks.WindowRead != blocks.WindowWrite)
				{
					blocks.BitBuffer = bitBuffer;
					blocks.BitBufferCount = bitCount;
					codec.availIn = available;
					codec.totalIn += inputIndex - codec.nextInIndex;
					codec.nextInIndex = inputIndex;
					blocks.WindowWrite = writeIndex;
					return blocks.Flush(codec, result);
				}
				State = 8;
				continue;
			case 8:
				result = 1;
				blocks.BitBuffer = bitBuffer;
				blocks.BitBufferCount = bitCount;
				codec.availIn = available;
				codec.totalIn += inputIndex - codec.nextInIndex;
				codec.nextInIndex = inputIndex;
				blocks.WindowWrite = writeIndex;
				return blocks.Flush(codec, result);
			case 9:
				result = -3;
				blocks.BitBuffer = bitBuffer;
				blocks.BitBufferCount = bitCount;
				codec.availIn = available;
				codec.totalIn += inputIndex - codec.nextInIndex;
				codec.nextInIndex = inputIndex;
				blocks.WindowWrite = writeIndex;
				return blocks.Flush(codec, result);
			default:
				result = -2;
				blocks.BitBuffer = bitBuffer;
				blocks.BitBufferCount = bitCount;
				codec.availIn = available;
				codec.totalIn += inputIndex - codec.nextInIndex;
				codec.nextInIndex = inputIndex;
				blocks.WindowWrite = writeIndex;
				return blocks.Flush(codec, result);
			}
		}
	}

	/// <summary>
	/// Decodes codes until window space drops below 258 or input drops below 10 bytes. It returns 0
	/// to continue, 1 at end of block, or -3 on an invalid code. Refills skip the input check
	/// because the caller guaranteed enough bytes for one full code.
	/// </summary>
	internal int InflateFast(int literalBits, int distanceBits, int[] literalTable, int literalTableOffset, int[] distanceTable, int distanceTableOffset, InflateState4 blocks, CodecState codec)
	{
		int inputIndex = codec.nextInIndex;
		int available = codec.availIn;
		int bitBuffer = blocks.BitBuffer;
		int bitCount = blocks.BitBufferCount;
		int writeIndex = blocks.WindowWrite;
		int space = ((writeIndex < blocks.WindowRead) ? (blocks.WindowRead - writeIndex - 1) : (blocks.WindowSize - writeIndex));
		int literalMask = inflateMask[literalBits];
		int distanceMask = inflateMask[distanceBits];
		int excess;
		do
		{
			// 20 bits cover the longest literal/length code, 15 bits, plus its up to 5 extra bits.
			while (bitCount < 20)
			{
				available--;
				bitBuffer |= (codec.nextIn[inputIndex++] & 0xFF) << bitCount;
				bitCount += 8;
			}
			int index = bitBuffer & literalMask;
			int[] table = literalTable;
			int tableBase = literalTableOffset;
			int tablePosition = (tableBase + index) * 3;
			int extra = table[tablePosition];
			if (extra == 0)
			{
				bitBuffer >>= table[tablePosition + 1];
				bitCount -= table[tablePosition + 1];
				blocks.Window[writeIndex++] = (byte)table[tablePosition + 2];
				space--;
				continue;
			}
			// Walks sub-tables until it reaches a literal, a length, an end-of-block marker or an
			// invalid entry.
			while (true)
			{
				bitBuffer >>= table[tablePosition + 1];
				bitCount -= table[tablePosition + 1];
				if ((extra & 0x10) != 0)
				{
					extra &= 0xF;
					int length = table[tablePosition + 2] + (bitBuffer & inflateMask[extra]);
					bitBuffer >>= extra;
					bitCount -= extra;
					// 15 bits cover the longest distance code before its extra bits are read.
					while (bitCount < 15)
					{
						available--;
						bitBuffer |= (codec.nextIn[inputIndex++] & 0xFF) << bitCount;
						bitCount += 8;
					}
					index = bitBuffer & distanceMask;
					table = distanceTable;
					tableBase = distanceTableOffset;
					tablePosition = (tableBase + index) * 3;
					extra = table[tablePosition];
					while (true)
					{
						bitBuffer >>= table[tablePosition + 1];
						bitCount -= table[tablePosition + 1];
						if ((extra & 0x10) != 0)
						{
							break;
						}
						if ((extra & 0x40) != 0)
						{
							codec.message = EmbeddedStrings.GetString(-1351901843);
							excess = codec.availIn - available;
							excess = ((bitCount >> 3 < excess) ? (bitCount >> 3) : excess);
							available += excess;
							inputIndex -= excess;
							bitCount -= excess << 3;
							blocks.BitBuffer = bitBuffer;
							blocks.BitBufferCount = bitCount;
							codec.availIn = available;
							codec.totalIn += inputIndex - codec.nextInIndex;
							codec.nextInIndex = inputIndex;
							blocks.WindowWrite = writeIndex;
							return -3;
						}
						index += table[tablePosition + 2];
						index += bitBuffer & inflateMask[extra];
						tablePosition = (tableBase + index) * 3;
						extra = table[tablePosition];
					}
					extra &= 0xF;
					// Distance extra bits can be more than the buffer still holds after the code,
					// so the buffer is topped up again.
					while (bitCount < extra)
					{
						available--;
						bitBuffer |= (codec.nextIn[inputIndex++] & 0xFF) << bitCount;
						bitCount += 8;
					}
					int distance = table[tablePosition + 2] + (bitBuffer & inflateMask[extra]);
					bitBuffer >>= extra;
					bitCount -= extra;
					// Space is reduced by the whole match at once; the entry check of 258 or more
					// bytes keeps it from going negative.
					space -= length;
					int from;
					if (writeIndex >= distance)
					{
						from = writeIndex - distance;
						// A distance of 1 makes the first two bytes overlap, so they are copied
						// one at a time. Array.Copy handles overlap as if through a temporary
						// buffer, so it would not repeat the byte.
						if (writeIndex - from > 0 && 2 > writeIndex - from)
						{
							blocks.Window[writeIndex++] = blocks.Window[from++];
							blocks.Window[writeIndex++] = blocks.Window[from++];
							length -= 2;
						}
						else
						{
							Array.Copy(blocks.Window, from, blocks.Window, writeIndex, 2);
							writeIndex += 2;
							from += 2;
							length -= 2;
						}
					}
					else
					{
						// The source lies before the start of the window. The bytes up to the
						// window's end are copied first, then copying continues from 0. For
						// example, with from 32748 and length 25 in a 32768-byte window, 20 bytes
						// are copied and then 5 from the start.
						from = writeIndex - distance;
						do
						{
							from += blocks.WindowSize;
						}
						while (from < 0);
						extra = blocks.WindowSize - from;
						if (length > extra)
						{
							length -= extra;
							if (writeIndex - from > 0 && extra > writeIndex - from)
							{
								do
								{
									blocks.Window[writeIndex++] = blocks.Window[from++];
								}
								while (--extra != 0);
							}
							else
							{
								Array.Copy(blocks.Window, from, blocks.Window, writeIndex, extra);
								writeIndex += extra;
							}
							from = 0;
						}
					}
					// Byte-by-byte copying is used whenever the source is fewer than length bytes
					// behind the write position, so repeated patterns expand correctly.
					if (writeIndex - from > 0 && length > writeIndex - from)
					{
						do
						{
							blocks.Window[writeIndex++] = blocks.Window[from++];
						}
						while (--length != 0);
					}
					else
					{
						Array.Copy(blocks.Window, from, blocks.Window, writeIndex, length);
						writeIndex += length;
					}
					break;
				}
				if ((extra & 0x40) != 0)
				{
					if ((extra & 0x20) != 0)
					{
						// Before returning at end of block, whole unused bytes in the bit buffer
						// are given back to the input.
						excess = codec.availIn - available;
						excess = ((bitCount >> 3 < excess) ? (bitCount >> 3) : excess);
						available += excess;
						inputIndex -= excess;
						bitCount -= excess << 3;
						blocks.BitBuffer = bitBuffer;
						blocks.BitBufferCount = bitCount;
						codec.availIn = available;
						codec.totalIn += inputIndex - codec.nextInIndex;
						codec.nextInIndex = inputIndex;
						blocks.WindowWrite = writeIndex;
						return 1;
					}
					codec.message = EmbeddedStrings.GetString(-1351901873);
					excess = codec.availIn - available;
					excess = ((bitCount >> 3 < excess) ? (bitCount >> 3) : excess);
					available += excess;
					inputIndex -= excess;
					bitCount -= excess << 3;
					blocks.BitBuffer = bitBuffer;
					blocks.BitBufferCount = bitCount;
					codec.availIn = available;
					codec.totalIn += inputIndex - codec.nextInIndex;
					codec.nextInIndex = inputIndex;
					blocks.WindowWrite = writeIndex;
					return -3;
				}
				// Sub-table step: the base and the next index bits select the entry in the
				// following level.
				index += table[tablePosition + 2];
				index += bitBuffer & inflateMask[extra];
				tablePosition = (tableBase + index) * 3;
				extra = table[tablePosition];
				if (extra == 0)
				{
					bitBuffer >>= table[tablePosition + 1];
					bitCount -= table[tablePosition + 1];
					blocks.Window[writeIndex++] = (byte)table[tablePosition + 2];
					space--;
					break;
				}
			}
		}
		while (space >= 258 && available >= 10);
		// Gives back whole unread bytes: excess is the smaller of the bytes consumed and bitCount
		// / 8. For example, 19 buffered bits with 5 bytes consumed return 2 bytes and leave 3
		// bits.
		excess = codec.availIn - available;
		excess = ((bitCount >> 3 < excess) ? (bitCount >> 3) : excess);
		available += excess;
		inputIndex -= excess;
		bitCount -= excess << 3;
		blocks.BitBuffer = bitBuffer;
		blocks.BitBufferCount = bitCount;
		codec.availIn = available;
		codec.totalIn += inputIndex - codec.nextInIndex;
		codec.nextInIndex = inputIndex;
		blocks.WindowWrite = writeIndex;
		return 0;
	}
}
