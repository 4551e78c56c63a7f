/// <summary>
/// Reads a zlib-format stream around its compressed blocks: a two-byte header, an optional
/// four-byte dictionary identifier, the blocks through InflateBlocks, and a four-byte big-endian
/// checksum trailer. Inflate is a resumable state machine kept in stream.HeaderState, so it returns
/// when input runs out and resumes at the same byte on the next call. Init must run first. Reset,
/// SetDictionary and Sync move the machine back into decoding, and only Reset or Sync leave the
/// error state 13.
/// </summary>
internal sealed class HeaderParser
{
	/// <summary>
	/// States 0 and 1 read the header, 2 to 5 the dictionary identifier, 6 waits for SetDictionary,
	/// 7 decodes blocks, 8 to 11 read the trailer, and 12 is done.
	/// </summary>
	internal int State;

	internal int Header;

	internal long Checksum;

	/// <summary>
	/// Counts the SyncMarker bytes matched so far. Header and trailer errors set it to 5, past the
	/// pattern length, so a later Sync consumes nothing and returns -3.
	/// </summary>
	internal int Marker;

	internal int Wrap;

	internal int WindowBits;

	internal InflateBlocks Window;

	internal long[] Expected = new long[1] { 0L };

	private static readonly byte[] SyncMarker = new byte[4]
	{
		0,
		0,
		(byte)StreamIo.Z(255L),
		(byte)StreamIo.Z(255L)
	};

	internal int Reset(InflateStream stream)
	{
		if (stream == null || stream.HeaderState == null)
		{
			return -2;
		}
		stream.TotalOutput = (stream.TotalWritten = 0L);
		stream.Tag = null;
		stream.HeaderState.State = ((stream.HeaderState.Wrap != 0) ? 7 : 0);
		stream.HeaderState.Window.Reset(stream, null);
		return 0;
	}

	internal int End(InflateStream stream)
	{
		if (Window != null)
		{
			Window.Free(stream);
		}
		Window = null;
		return 0;
	}

	/// <summary>
	/// A negative windowBits turns on Wrap, which skips both header and trailer: -15 becomes 15
	/// with Wrap 1. After the sign flip only 8 to 15 pass; anything else frees the window and
	/// returns -2.
	/// </summary>
	internal int Init(InflateStream stream, int windowBits)
	{
		stream.Tag = null;
		Window = null;
		Wrap = 0;
		if (windowBits < 0)
		{
			windowBits = -windowBits;
			Wrap = 1;
		}
		if (windowBits < 8 || windowBits > 15)
		{
			End(stream);
			return -2;
		}
		WindowBits = windowBits;
		// Wrap is read back through stream.HeaderState, so that must be this parser. The window is
		// 1 << windowBits bytes, 32768 for 15.
		stream.HeaderState.Window = new InflateBlocks(stream, (stream.HeaderState.Wrap != 0) ? null : this, 1 << windowBits);
		Reset(stream);
		return 0;
	}

	internal int Inflate(InflateStream stream, int flush)
	{
		if (stream == null || stream.HeaderState == null || stream.InputBuffer == null)
		{
			return -2;
		}
		// With flush 4, each step that consumed input reports -5, otherwise 0. The result stays -5
		// until a byte is read.
		flush = ((flush == 4) ? (-5) : 0);
		int result = -5;
		while (true)
		{
			switch (stream.HeaderState.State)
			{
			case 0:
				if (stream.InputAvailable == 0)
				{
					return result;
				}
				result = flush;
				stream.InputAvailable--;
				stream.TotalOutput++;
				stream.HeaderState.Header = stream.InputBuffer[stream.InputOffset++];
				// The low four bits must be 8. The high four bits plus 8 give the window the
				// stream needs, which may not exceed WindowBits: 0x78 needs 7 + 8 = 15.
				if ((stream.HeaderState.Header & 0xF) != 8)
				{
					stream.HeaderState.State = 13;
					stream.Tag = EmbeddedStrings.GetString(-1351902080);
					stream.HeaderState.Marker = 5;
				}
				else if ((stream.HeaderState.Header >> 4) + 8 > stream.HeaderState.WindowBits)
				{
					stream.HeaderState.State = 13;
					stream.Tag = EmbeddedStrings.GetString(-1351902047);
					stream.HeaderState.Marker = 5;
				}
				else
				{
					stream.HeaderState.State = 1;
				}
				break;
			case 1:
			{
				if (stream.InputAvailable == 0)
				{
					return result;
				}
				result = flush;
				stream.InputAvailable--;
				stream.TotalOutput++;
				int flags = stream.InputBuffer[stream.InputOffset++] & 0xFF;
				// Both bytes read as one big-endian number must divide by 31: 0x78 0x9C is 30876 =
				// 31 * 996. Bit 0x20 signals a dictionary identifier; 0x9C lacks it, so decoding
				// moves to state 7.
				if (((stream.HeaderState.Header << 8) + flags) % 31 != 0)
				{
					stream.HeaderState.State = 13;
					stream.Tag = EmbeddedStrings.GetString(-1351902009);
					stream.HeaderState.Marker = 5;
				}
				else if ((flags & 0x20) == 0)
				{
					stream.HeaderState.State = 7;
				}
				else
				{
					stream.HeaderState.State = 2;
				}
				break;
			}
			case 2:
				if (stream.InputAvailable == 0)
				{
					return result;
				}
				result = flush;
				stream.InputAvailable--;
				stream.TotalOutput++;
				stream.HeaderState.Checksum = (stream.InputBuffer[stream.InputOffset++] & 0xFF) << 24 & -16777216;
				stream.HeaderState.State = 3;
				break;
			case 3:
				if (stream.InputAvailable == 0)
				{
					return result;
				}
				result = flush;
				stream.InputAvailable--;
				stream.TotalOutput++;
				stream.HeaderState.Checksum += (stream.InputBuffer[stream.InputOffset++] & 0xFF) << 16 & 0xFF0000;
				stream.HeaderState.State = 4;
				break;
			case 4:
				if (stream.InputAvailable == 0)
				{
					return result;
				}
				result = flush;
				stream.InputAvailable--;
				stream.TotalOutput++;
				stream.HeaderState.Checksum += (stream.InputBuffer[stream.InputOffset++] & 0xFF) << 8 & 0xFF00;
				stream.HeaderState.State = 5;
				break;
			case 5:
				if (stream.InputAvailable == 0)
				{
					return result;
				}
				result = flush;
				stream.InputAvailable--;
				stream.TotalOutput++;
				stream.HeaderState.Checksum += stream.InputBuffer[stream.InputOffset++] & 0xFF;
				// Inflate returns 2 with the identifier in stream.Checksum. SetDictionary must
				// come before the next Inflate, or state 6 fails with -2.
				stream.Checksum = stream.HeaderState.Checksum;
				stream.HeaderState.State = 6;
				return 2;
			case 6:
				stream.HeaderState.State = 13;
				stream.Tag = EmbeddedStrings.GetString(-1351904711);
				stream.HeaderState.Marker = 0;
				return -2;
			case 7:
				// A result of -3 becomes the error state and 0 becomes the flush value. Any other
				// result except 1 is returned as is; 1 means the last block ended.
				result = stream.HeaderState.Window.Decompress(stream, result);
				if (result == -3)
				{
					stream.HeaderState.State = 13;
					stream.HeaderState.Marker = 0;
					break;
				}
				if (result == 0)
				{
					result = flush;
				}
				if (result != 1)
				{
					return result;
				}
				result = flush;
				stream.HeaderState.Window.Reset(stream, stream.HeaderState.Expected);
				if (stream.HeaderState.Wrap != 0)
				{
					stream.HeaderState.State = 12;
					break;
				}
				stream.HeaderState.State = 8;
				break;
			case 8:
				if (stream.InputAvailable == 0)
				{
					return result;
				}
				result = flush;
				stream.InputAvailable--;
				stream.TotalOutput++;
				// A first byte of 0x80 or more makes the int shift negative. The int casts in the
				// comparison below keep only the low 32 bits, so the sign does not matter.
				stream.HeaderState.Checksum = (stream.InputBuffer[stream.InputOffset++] & 0xFF) << 24 & -16777216;
				stream.HeaderState.State = 9;
				break;
			case 9:
				if (stream.InputAvailable == 0)
				{
					return result;
				}
				result = flush;
				stream.InputAvailable--;
				stream.TotalOutput++;
				stream.HeaderState.Checksum += (stream.InputBuffer[stream.InputOffset++] & 0xFF) << 16 & 0xFF0000;
				stream.HeaderState.State = 10;
				break;
			case 10:
				if (stream.InputAvailable == 0)
				{
					return result;
				}
				result = flush;
				stream.InputAvailable--;
				stream.TotalOutput++;
				stream.HeaderState.Checksum += (stream.InputBuffer[stream.InputOffset++] & 0xFF) << 8 & 0xFF00;
				stream.HeaderState.State = 11;
				break;
			case 11:
				if (stream.InputAvailable == 0)
				{
					return result;
				}
				result = flush;
				stream.InputAvailable--;
				stream.TotalOutput++;
				stream.HeaderState.Checksum += stream.InputBuffer[stream.InputOffset++] & 0xFF;
				if ((int)stream.HeaderState.Expected[0] != (int)stream.HeaderState.Checksum)
				{
					stream.HeaderState.State = 13;
					stream.Tag = EmbeddedStrings.GetString(-1351901976);
					stream.HeaderState.Marker = 5;
					break;
				}
				stream.HeaderState.State = 12;
				return 1;
			case 12:
				return 1;
			case 13:
				return -3;
			default:
				return -2;
			}
		}
	}

	internal int SetDictionary(InflateStream stream, byte[] dictionary, int length)
	{
		int index = 0;
		int size = length;
		if (stream == null || stream.HeaderState == null || stream.HeaderState.State != 6)
		{
			return -2;
		}
		// The value ChecksumState.Z computes from 1 and the dictionary must equal the identifier
		// read from the header; otherwise the state stays at 6.
		if (stream.ChecksumState.Z(1L, dictionary, 0, length) != stream.Checksum)
		{
			return -3;
		}
		stream.Checksum = stream.ChecksumState.Z(0L, null, 0, 0);
		// A dictionary at least as long as the window keeps only its last (1 << WindowBits) - 1
		// bytes: WindowBits 8 and 300 bytes give size 255 and index 45.
		if (size >= 1 << stream.HeaderState.WindowBits)
		{
			size = (1 << stream.HeaderState.WindowBits) - 1;
			index = length - size;
		}
		stream.HeaderState.Window.SetInput(dictionary, index, size);
		stream.HeaderState.State = 7;
		return 0;
	}

	internal int Sync(InflateStream stream)
	{
		if (stream == null || stream.HeaderState == null)
		{
			return -2;
		}
		// Sync forces the error state, so Inflate returns -3 until the pattern is found, after
		// which decoding resumes at state 7.
		if (stream.HeaderState.State != 13)
		{
			stream.HeaderState.State = 13;
			stream.HeaderState.Marker = 0;
		}
		int available;
		if ((available = stream.InputAvailable) == 0)
		{
			return -5;
		}
		int offset = stream.InputOffset;
		int marker = stream.HeaderState.Marker;
		while (available != 0 && marker < 4)
		{
			if (stream.InputBuffer[offset] == SyncMarker[marker])
			{
				marker++;
			}
			else
			{
				// A zero byte that breaks the match can still start a new one, since SyncMarker
				// begins with two zeros. After two matched bytes a 00 keeps 4 - 2 = 2; after three
				// it gives 1.
				marker = ((stream.InputBuffer[offset] == 0) ? (4 - marker) : 0);
			}
			offset++;
			available--;
		}
		stream.TotalOutput += offset - stream.InputOffset;
		stream.InputOffset = offset;
		stream.InputAvailable = available;
		stream.HeaderState.Marker = marker;
		if (marker != 4)
		{
			return -3;
		}
		long totalOutput = stream.TotalOutput;
		long totalWritten = stream.TotalWritten;
		Reset(stream);
		stream.TotalOutput = totalOutput;
		stream.TotalWritten = totalWritten;
		stream.HeaderState.State = 7;
		return 0;
	}

	internal int GetAdler32(InflateStream stream)
	{
		if (stream == null || stream.HeaderState == null || stream.HeaderState.Window == null)
		{
			return -2;
		}
		return stream.HeaderState.Window.IsStoredBlock();
	}
}
