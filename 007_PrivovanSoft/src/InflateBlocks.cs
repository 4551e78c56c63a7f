/*
 * Decodes DEFLATE blocks as a resumable state machine. Decompress reads header, stored and
 * dynamic-table data from the stream's input buffer, hands compressed block bodies to an
 * InflateCodes decoder, and collects output in a circular Window that Flush copies into
 * stream.Window. Mode records where decoding stopped, and the bit buffer and window positions
 * carry partial progress between calls. A call can therefore return whenever input or output room
 * runs out and resume there next time. When CheckObject is set, flushed bytes also update
 * CheckValue and stream.Checksum.
 */
using System;
internal sealed class InflateBlocks
{
	/// <summary>
	/// BitMasks[n] keeps the low n bits: BitMasks[5] is 31.
	/// </summary>
	private static readonly int[] BitMasks = new int[17]
	{
		0, 1, 3, 7, 15, 31, 63, 127, 255, 511,
		1023, 2047, 4095, 8191, 16383, 32767, 65535
	};

	/// <summary>
	/// Order in which DEFLATE lists the 19 code-length code lengths in a dynamic block header.
	/// </summary>
	internal static readonly int[] CodeOrder = new int[19]
	{
		16, 17, 18, 0, 8, 7, 9, 6, 10, 5,
		11, 4, 12, 3, 13, 2, 14, 1, 15
	};

	/// <summary>
	/// Decode state: 0 block header, 1 stored lengths, 2 stored copy, 3 table sizes, 4 code-length
	/// codes, 5 literal and distance lengths, 6 compressed body, 7 final flush, 8 done, 9 error.
	/// </summary>
	internal int Mode;

	internal int StoredLength;

	/// <summary>
	/// The 14 dynamic header bits: two 5-bit symbol counts in the low ten bits, then the
	/// code-length code count.
	/// </summary>
	internal int TableSpec;

	internal int CodeIndex;

	internal int[] CodeLengths;

	internal InflateCodes CodeDecoder;

	internal int LastBlock;

	/// <summary>
	/// Bits read from input but not yet consumed, lowest bit first; Decompress works on local
	/// copies and stores them back before returning.
	/// </summary>
	internal int BitCount;

	internal int BitBuffer;

	internal int[] HuffmanTable;

	/// <summary>
	/// Single-element arrays passed to j6.Z; Decompress later reads their [0] entries as the
	/// code-length lookup width and table offset.
	/// </summary>
	internal int[] LengthBits = new int[1];

	internal int[] TableBase = new int[1];

	/// <summary>
	/// Circular output buffer: decoded bytes are written at WindowRead, and Flush copies out
	/// starting from WindowWrite, so pending output lies between the two positions.
	/// </summary>
	internal byte[] Window;

	internal int WindowSize;

	internal int WindowWrite;

	internal int WindowRead;

	internal object CheckObject;

	internal long CheckValue;

	internal InflateBlocks(InflateStream stream, object checkObject, int windowSize)
	{
		// 4320 ints give 1440 three-int entries, matching the * 3 indexing in Decompress.
		HuffmanTable = new int[4320];
		Window = new byte[windowSize];
		WindowSize = windowSize;
		CheckObject = checkObject;
		// Mode is 0 before Reset runs, so Reset neither clears CodeLengths nor resets a
		// CodeDecoder that doesn't exist yet.
		Mode = 0;
		Reset(stream, null);
	}

	internal void Reset(InflateStream stream, long[] check)
	{
		// The check value accumulated so far is handed out before it is restarted.
		if (check != null)
		{
			check[0] = CheckValue;
		}
		// CodeLengths exists only while tables are read (modes 4 and 5) and the decoder only in
		// mode 6, so each is cleaned up only in its own mode.
		if (Mode == 4 || Mode == 5)
		{
			CodeLengths = null;
		}
		if (Mode == 6)
		{
			CodeDecoder.Reset(stream);
		}
		Mode = 0;
		BitCount = 0;
		BitBuffer = 0;
		WindowWrite = (WindowRead = 0);
		if (CheckObject != null)
		{
			stream.Checksum = (CheckValue = stream.ChecksumState.Z(0L, null, 0, 0));
		}
	}

	internal int Decompress(InflateStream stream, int result)
	{
		int input = stream.InputOffset;
		int available = stream.InputAvailable;
		int bits = BitBuffer;
		int bitCount = BitCount;
		int position = WindowRead;
		// Free room after the write position. When it trails the flush position, one byte is kept
		// empty so that equal positions mean nothing is pending. For example, position 10 with
		// WindowWrite 50 gives 39, and position 100 with WindowWrite 50 and WindowSize 32768 gives
		// 32668.
		int space = ((position < WindowWrite) ? (WindowWrite - position - 1) : (WindowSize - position));
		int temp;
		while (true)
		{
			switch (Mode)
			{
			case 0:
				// Bytes enter above the bits already held. Once any input is taken, result becomes
				// 0, so the caller's code is returned only when no progress was made.
				while (bitCount < 3)
				{
					if (available == 0)
					{
						return Leave(result);
					}
					result = 0;
					available--;
					bits |= (stream.InputBuffer[input++] & 0xFF) << bitCount;
					bitCount += 8;
				}
				temp = bits & 7;
				// The low header bit marks the final block; the switch takes the block type from
				// the other two bits.
				LastBlock = temp & 1;
				switch (StreamIo.Z(temp, 1))
				{
				// Stored block: after the 3 header bits, the rest of the current byte is dropped
				// so the lengths start on a byte boundary. With 8 bits held, 3 and then 5 bits are
				// removed.
				case 0:
					bits = StreamIo.Z(bits, 3);
					bitCount -= 3;
					temp = bitCount & 7;
					bits = StreamIo.Z(bits, temp);
					bitCount -= temp;
					Mode = 1;
					continue;
				case 1:
				{
					int[] fixedLiteralBits = new int[1];
					int[] fixedDistanceBits = new int[1];
					int[][] fixedLiteralTree = new int[1][];
					int[][] fixedDistanceTree = new int[1][];
					j6.Z(fixedLiteralBits, fixedDistanceBits, fixedLiteralTree, fixedDistanceTree, stream);
					CodeDecoder = new InflateCodes(fixedLiteralBits[0], fixedDistanceBits[0], fixedLiteralTree[0], fixedDistanceTree[0], stream);
					bits = StreamIo.Z(bits, 3);
					bitCount -= 3;
					Mode = 6;
					continue;
				}
				case 2:
					bits = StreamIo.Z(bits, 3);
					bitCount -= 3;
					Mode = 3;
					continue;
				case 3:
					bits = StreamIo.Z(bits, 3);
					bitCount -= 3;
					Mode = 9;
					// Type 3 is reserved, so the stream is rejected and later calls keep returning
					// -3 from Mode 9.
					stream.Tag = "invalid block type";
					return Leave(-3);
				default:
					continue;
				}
			case 1:
				// Needs the 16-bit length and its 16-bit complement; for length 5 the complement
				// is 0xFFFA.
				while (bitCount < 32)
				{
					if (available == 0)
					{
						return Leave(result);
					}
					result = 0;
					available--;
					bits |= (stream.InputBuffer[input++] & 0xFF) << bitCount;
					bitCount += 8;
				}
				if ((StreamIo.Z(~bits, 16) & 0xFFFF) != (bits & 0xFFFF))
				{
					Mode = 9;
					stream.Tag = "invalid stored block lengths";
					return Leave(-3);
				}
				StoredLength = bits & 0xFFFF;
				bits = (bitCount = 0);
				// An empty stored block copies nothing and goes straight to the final flush or the
				// next header.
				Mode = ((StoredLength != 0) ? 2 : ((LastBlock != 0) ? 7 : 0));
				continue;
			case 2:
			{
				if (available == 0)
				{
					return Leave(result);
				}
				// With no room, the position first wraps to the window start, but only if the
				// flush position isn't 0, since landing on it would make pending data look empty.
				// Then a flush is tried; if there is still no room, the call returns to wait for
				// output space.
				if (space == 0)
				{
					if (position == WindowSize && WindowWrite != 0)
					{
						position = 0;
						space = ((position < WindowWrite) ? (WindowWrite - position - 1) : (WindowSize - position));
					}
					if (space == 0)
					{
						WindowRead = position;
						result = Flush(stream, result);
						position = WindowRead;
						space = ((position < WindowWrite) ? (WindowWrite - position - 1) : (WindowSize - position));
						if (position == WindowSize && WindowWrite != 0)
						{
							position = 0;
							space = ((position < WindowWrite) ? (WindowWrite - position - 1) : (WindowSize - position));
						}
						if (space == 0)
						{
							return Leave(result);
						}
					}
				}
				result = 0;
				// Copies as much as the block, the input and the window room all allow.
				int count = StoredLength;
				if (count > available)
				{
					count = available;
				}
				if (count > space)
				{
					count = space;
				}
				System.Buffer.BlockCopy(stream.InputBuffer, input, Window, position, count);
				input += count;
				available -= count;
				position += count;
				space -= count;
				StoredLength -= count;
				if (StoredLength != 0)
				{
					continue;
				}
				Mode = ((LastBlock != 0) ? 7 : 0);
				continue;
			}
			case 3:
				while (bitCount < 14)
				{
					if (available == 0)
					{
						return Leave(result);
					}
					result = 0;
					available--;
					bits |= (stream.InputBuffer[input++] & 0xFF) << bitCount;
					bitCount += 8;
				}
				TableSpec = temp = bits & 0x3FFF;
				// Counts over 29 would exceed 286 literal/length codes or 30 distance codes.
				if ((temp & 0x1F) > 29 || ((temp >> 5) & 0x1F) > 29)
				{
					Mode = 9;
					stream.Tag = "too many length or distance symbols";
					return Leave(-3);
				}
				// Total lengths to read are (257 + literal count) + (1 + distance count), e.g. 316
				// when both 5-bit fields are 29.
				temp = 258 + (temp & 0x1F) + ((temp >> 5) & 0x1F);
				CodeLengths = new int[temp];
				bits = StreamIo.Z(bits, 14);
				bitCount -= 14;
				CodeIndex = 0;
				Mode = 4;
				continue;
			case 4:
				// Reads 4 plus the header's count of 3-bit lengths in CodeOrder order; the rest of
				// the 19 are set to 0.
				while (CodeIndex < 4 + StreamIo.Z(TableSpec, 10))
				{
					while (bitCount < 3)
					{
						if (available == 0)
						{
							return Leave(result);
						}
						result = 0;
						available--;
						bits |= (stream.InputBuffer[input++] & 0xFF) << bitCount;
						bitCount += 8;
					}
					CodeLengths[CodeOrder[CodeIndex++]] = bits & 7;
					bits = StreamIo.Z(bits, 3);
					bitCount -= 3;
				}
				while (CodeIndex < 19)
				{
					CodeLengths[CodeOrder[CodeIndex++]] = 0;
				}
				LengthBits[0] = 7;
				temp = j6.Z(CodeLengths, LengthBits, TableBase, HuffmanTable, stream);
				// -3 is fatal and moves to Mode 9; any other nonzero code is returned with the
				// mode unchanged.
				if (temp != 0)
				{
					result = temp;
					if (result == -3)
					{
						CodeLengths = null;
						Mode = 9;
					}
					return Leave(result);
				}
				CodeIndex = 0;
				Mode = 5;
				continue;
			case 5:
			{
				while (true)
				{
					temp = TableSpec;
					if (CodeIndex >= 258 + (temp & 0x1F) + ((temp >> 5) & 0x1F))
					{
						break;
					}
					temp = LengthBits[0];
					while (bitCount < temp)
					{
						if (available == 0)
						{
							return Leave(result);
						}
						result = 0;
						available--;
						bits |= (stream.InputBuffer[input++] & 0xFF) << bitCount;
						bitCount += 8;
					}
					// Table entries are three ints: slot 1 holds the code's bit length and slot 2
					// its symbol.
					temp = HuffmanTable[(TableBase[0] + (bits & BitMasks[temp])) * 3 + 1];
					int code = HuffmanTable[(TableBase[0] + (bits & BitMasks[temp])) * 3 + 2];
					// Symbols below 16 are lengths themselves. 16 repeats the previous length 3 to
					// 6 times (2 extra bits), 17 writes 3 to 10 zeros (3 bits), and 18 writes 11
					// to 138 zeros (7 bits). For example, 17 with extra bits 5 gives 8 zeros.
					if (code < 16)
					{
						bits = StreamIo.Z(bits, temp);
						bitCount -= temp;
						CodeLengths[CodeIndex++] = code;
						continue;
					}
					int extra = ((code == 18) ? 7 : (code - 14));
					int repeat = ((code == 18) ? 11 : 3);
					while (bitCount < temp + extra)
					{
						if (available == 0)
						{
							return Leave(result);
						}
						result = 0;
						available--;
						bits |= (stream.InputBuffer[input++] & 0xFF) << bitCount;
						bitCount += 8;
					}
					bits = StreamIo.Z(bits, temp);
					bitCount -= temp;
					repeat += bits & BitMasks[extra];
					bits = StreamIo.Z(bits, extra);
					bitCount -= extra;
					int index = CodeIndex;
					temp = TableSpec;
					// A repeat may not run past the total count, and 16 needs a previous length to
					// copy.
					if (index + repeat > 258 + (temp & 0x1F) + ((temp >> 5) & 0x1F) || (code == 16 && index < 1))
					{
						CodeLengths = null;
						Mode = 9;
						stream.Tag = "invalid bit length repeat";
						return Leave(-3);
					}
					code = ((code == 16) ? CodeLengths[index - 1] : 0);
					do
					{
						CodeLengths[index++] = code;
					}
					while (--repeat != 0);
					CodeIndex = index;
				}
				// Starting widths 9 and 6 go in with the lengths; the decoder then gets
				// HuffmanTable twice, with the offsets read from literalTree and distanceTree.
				TableBase[0] = -1;
				int[] literalBits = new int[1];
				int[] distanceBits = new int[1];
				int[] literalTree = new int[1];
				int[] distanceTree = new int[1];
				literalBits[0] = 9;
				distanceBits[0] = 6;
				temp = TableSpec;
				temp = j6.Z(257 + (temp & 0x1F), 1 + ((temp >> 5) & 0x1F), CodeLengths, literalBits, distanceBits, literalTree, distanceTree, HuffmanTable, stream);
				if (temp != 0)
				{
					if (temp == -3)
					{
						CodeLengths = null;
						Mode = 9;
					}
					return Leave(temp);
				}
				CodeDecoder = new InflateCodes(literalBits[0], distanceBits[0], HuffmanTable, literalTree[0], HuffmanTable, distanceTree[0], stream);
				CodeLengths = null;
				Mode = 6;
				continue;
			}
			case 6:
				// InflateCodes works on the fields and the stream directly, so local progress is
				// stored first and reloaded afterwards. A return of 1 means the block ended; any
				// other result is flushed and returned.
				BitBuffer = bits;
				BitCount = bitCount;
				stream.InputAvailable = available;
				stream.TotalOutput += input - stream.InputOffset;
				stream.InputOffset = input;
				WindowRead = position;
				if ((result = CodeDecoder.Inflate(this, stream, result)) != 1)
				{
					return Flush(stream, result);
				}
				result = 0;
				CodeDecoder.Reset(stream);
				input = stream.InputOffset;
				available = stream.InputAvailable;
				bits = BitBuffer;
				bitCount = BitCount;
				position = WindowRead;
				space = ((position < WindowWrite) ? (WindowWrite - position - 1) : (WindowSize - position));
				Mode = ((LastBlock != 0) ? 7 : 0);
				continue;
			case 7:
				WindowRead = position;
				result = Flush(stream, result);
				position = WindowRead;
				space = ((position < WindowWrite) ? (WindowWrite - position - 1) : (WindowSize - position));
				// Unflushed bytes remain, so Mode reaches 8 only on a later call that finds room
				// to copy them out.
				if (WindowWrite != WindowRead)
				{
					return Leave(result);
				}
				Mode = 8;
				continue;
			case 8:
				return Leave(1);
			case 9:
				return Leave(-3);
			default:
				return Leave(-2);
			}
		}

		// Every exit stores the local input, bit and window progress, adds the consumed input
		// bytes to TotalOutput, then flushes what it can.
		int Leave(int code)
		{
			BitBuffer = bits;
			BitCount = bitCount;
			stream.InputAvailable = available;
			stream.TotalOutput += input - stream.InputOffset;
			stream.InputOffset = input;
			WindowRead = position;
			return Flush(stream, code);
		}
	}

	/// <summary>
	/// After Free the window and table are gone, so the object can't decode again.
	/// </summary>
	internal void Free(InflateStream stream)
	{
		Reset(stream, null);
		Window = null;
		HuffmanTable = null;
	}

	/// <summary>
	/// Loads count bytes at the window start as history. Both positions are set to count, so
	/// nothing is pending for Flush; count may not exceed WindowSize.
	/// </summary>
	internal void SetInput(byte[] data, int offset, int count)
	{
		System.Buffer.BlockCopy(data, offset, Window, 0, count);
		WindowWrite = (WindowRead = count);
	}

	/// <summary>
	/// Returns 1 only while waiting for a stored block's length bytes.
	/// </summary>
	internal int IsStoredBlock()
	{
		if (Mode != 1)
		{
			return 0;
		}
		return 1;
	}

	/// <summary>
	/// Copies pending window bytes out, limited by stream.Remaining, in up to two runs when the
	/// pending data wraps. With WindowSize 100, WindowWrite 90, WindowRead 20 and room for 50,
	/// first 10 and then 20 bytes go out. A -5 result becomes 0 when anything was copied.
	/// </summary>
	internal int Flush(InflateStream stream, int result)
	{
		int outputPosition = stream.WindowPosition;
		int readPosition = WindowWrite;
		int count = ((readPosition <= WindowRead) ? WindowRead : WindowSize) - readPosition;
		if (count > stream.Remaining)
		{
			count = stream.Remaining;
		}
		if (count != 0 && result == -5)
		{
			result = 0;
		}
		stream.Remaining -= count;
		stream.TotalWritten += count;
		if (CheckObject != null)
		{
			stream.Checksum = (CheckValue = stream.ChecksumState.Z(CheckValue, Window, readPosition, count));
		}
		System.Buffer.BlockCopy(Window, readPosition, stream.Window, outputPosition, count);
		outputPosition += count;
		readPosition += count;
		if (readPosition == WindowSize)
		{
			readPosition = 0;
			// A write position sitting at the window end wraps to 0 along with the flush position.
			if (WindowRead == WindowSize)
			{
				WindowRead = 0;
			}
			count = WindowRead - readPosition;
			if (count > stream.Remaining)
			{
				count = stream.Remaining;
			}
			if (count != 0 && result == -5)
			{
				result = 0;
			}
			stream.Remaining -= count;
			stream.TotalWritten += count;
			if (CheckObject != null)
			{
				stream.Checksum = (CheckValue = stream.ChecksumState.Z(CheckValue, Window, readPosition, count));
			}
			System.Buffer.BlockCopy(Window, readPosition, stream.Window, outputPosition, count);
			outputPosition += count;
			readPosition += count;
		}
		stream.WindowPosition = outputPosition;
		WindowWrite = readPosition;
		return result;
	}
}
