/*
 * Passes bytes between a caller and a base stream through a codec that is built on first use,
 * compressing or decompressing in raw, zlib or GZip framing. The first Write or Read fixes the
 * direction in state, and any later call of the other kind throws. Write hands the caller's data
 * to the codec and copies each filled working buffer to the base stream. Read pulls base-stream
 * chunks into the working buffer and lets the codec fill the caller's array. Close runs Finish,
 * which drains the codec and writes or checks the GZip trailer, then EndCodec, and closes the base
 * stream unless leaveOpen is set.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;

internal sealed partial class DeflateStream : Stream
{
	protected internal CompressionStream3 codec;

	protected internal Dictionary2 flushMode;

	protected internal BufferSize format;

	protected internal CompressionMode2 mode;

	protected internal CompressionLevel settings;

	protected internal bool leaveOpen;

	protected internal byte[] buffer;

	protected internal Stream baseStream;

	protected internal Strategy dictionary;

	/// <summary>
	/// Created only for GZip, so null marks the other formats; Write and Read feed it the bytes
	/// they pass through.
	/// </summary>
	private z6 crc;

	protected internal string fileName;

	protected internal string comment;

	protected internal System.DateTime modified;

	/// <summary>
	/// Byte count returned by ReadGzipHeader on the first GZip Read.
	/// </summary>
	protected internal int headerLength;

	/// <summary>
	/// Set once a base-stream read returns 0; after that the input buffer is never refilled.
	/// </summary>
	private bool endOfInput;

	/// <summary>
	/// Undefined until the first Write or Read, then Writer or Reader for the rest of the stream's
	/// life.
	/// </summary>
	protected internal DeflateMode state = DeflateMode.Undefined;

	/// <summary>
	/// Size of the working buffer that GetBuffer allocates; a change only has effect before that
	/// first allocation.
	/// </summary>
	protected internal int bufferSize = 16384;

	/// <summary>
	/// One-byte scratch array for ReadZeroTerminatedString.
	/// </summary>
	protected internal byte[] singleByte = new byte[1];

	public DeflateStream(Stream stream, CompressionMode2 compressionMode, CompressionLevel level, BufferSize streamFormat, bool leaveStreamOpen)
	{
		flushMode = Dictionary2.None;
		baseStream = stream;
		leaveOpen = leaveStreamOpen;
		mode = compressionMode;
		format = streamFormat;
		settings = level;
		if (streamFormat == BufferSize.GZip)
		{
			crc = new z6();
		}
	}

	/// <summary>
	/// Returns 0 for non-GZip streams because they have no crc object.
	/// </summary>
	internal int GetChecksum()
	{
		if (crc == null)
		{
			return 0;
		}
		return crc.opd();
	}

	/// <summary>
	/// True when mode is Compress; every choice between Deflate and Inflate below depends on this
	/// result.
	/// </summary>
	protected internal bool IsDecompressing()
	{
		return mode == CompressionMode2.Compress;
	}

	/// <summary>
	/// Builds the codec once. The header flag is on only for the zlib format, and the preset
	/// dictionary is applied only outside Decompress mode.
	/// </summary>
	private CompressionStream3 GetCodec()
	{
		if (codec == null)
		{
			bool wantHeader = format == BufferSize.Zlib;
			codec = new CompressionStream3();
			if (mode == CompressionMode2.Decompress)
			{
				codec.InitWithFlag(wantHeader);
			}
			else
			{
				codec.PresetDictionary = dictionary;
				codec.InitDeflateWithFlush(settings, wantHeader);
			}
		}
		return codec;
	}

	private byte[] GetBuffer()
	{
		if (buffer == null)
		{
			buffer = new byte[bufferSize];
		}
		return buffer;
	}

	public override void Write(byte[] data, int offset, int count)
	{
		// crc is updated before the state check, so it also sees zero-length writes.
		if (crc != null)
		{
			crc.Z(data, offset, count);
		}
		if (state == DeflateMode.Undefined)
		{
			state = DeflateMode.Writer;
		}
		else if (state != DeflateMode.Writer)
		{
			throw new ProcessingException(EmbeddedStrings.GetString(-1351908339));
		}
		if (count == 0)
		{
			return;
		}
		// The input side points straight at the caller's array; only the output side uses the
		// internal buffer.
		GetCodec().InputBuffer = data;
		codec.InputOffset = offset;
		codec.InputAvailable = count;
		bool done = false;
		// Each pass resets the output to the whole working buffer, runs one codec step and writes
		// out what it produced. Any result other than 0 or 1 throws with the codec's message.
		do
		{
			codec.OutputBuffer = GetBuffer();
			codec.OutputOffset = 0;
			codec.OutputRemaining = buffer.Length;
			int result = IsDecompressing() ? codec.Deflate(flushMode) : codec.Inflate(flushMode);
			if (result != 0 && result != 1)
			{
				throw new ProcessingException((IsDecompressing() ? EmbeddedStrings.GetString(-1351901425) : EmbeddedStrings.GetString(-1352021124)) + EmbeddedStrings.GetString(-1351901436) + codec.Message);
			}
			baseStream.Write(buffer, 0, buffer.Length - codec.OutputRemaining);
			// The loop ends once all input is consumed and the last step left room in the buffer,
			// because the codec then had nothing more to emit.
			done = codec.InputAvailable == 0 && codec.OutputRemaining != 0;
			if (format == BufferSize.GZip && !IsDecompressing())
			{
				done = codec.InputAvailable == 8 && codec.OutputRemaining != 0;
			}
		}
		while (!done);
	}

	private void Finish()
	{
		// No codec means nothing was ever written or read, so there is nothing to drain or check.
		if (codec == null)
		{
			return;
		}
		if (state == DeflateMode.Writer)
		{
			bool done = false;
			// This is the same drain loop as in Write, but with the Finish flush, so the codec
			// emits everything it holds. Passes that produce no bytes are not written.
			do
			{
				codec.OutputBuffer = GetBuffer();
				codec.OutputOffset = 0;
				codec.OutputRemaining = buffer.Length;
				int result = IsDecompressing() ? codec.Deflate(Dictionary2.Finish) : codec.Inflate(Dictionary2.Finish);
				if (result != 1 && result != 0)
				{
					string operation = (IsDecompressing() ? EmbeddedStrings.GetString(-1351901425) : EmbeddedStrings.GetString(-1352021124)) + EmbeddedStrings.GetString(-1351908309);
					if (codec.Message == null)
					{
						throw new ProcessingException(string.Format(EmbeddedStrings.GetString(-1351908259), operation, result));
					}
					throw new ProcessingException(operation + EmbeddedStrings.GetString(-1352013325) + codec.Message);
				}
				if (buffer.Length - codec.OutputRemaining > 0)
				{
					baseStream.Write(buffer, 0, buffer.Length - codec.OutputRemaining);
				}
				done = codec.InputAvailable == 0 && codec.OutputRemaining != 0;
				if (format == BufferSize.GZip && !IsDecompressing())
				{
					done = codec.InputAvailable == 8 && codec.OutputRemaining != 0;
				}
			}
			while (!done);
			Flush();
			if (format == BufferSize.GZip)
			{
				// The GZip trailer is the crc.opd() value followed by crc.Z() masked to its low 32
				// bits, 4 bytes each. For example, 5,000,000,000 masked gives 705,032,704.
				if (IsDecompressing())
				{
					int checksum = crc.opd();
					baseStream.Write(System.BitConverter.GetBytes(checksum), 0, 4);
					int length = (int)(crc.Z() & 0xFFFFFFFFu);
					baseStream.Write(System.BitConverter.GetBytes(length), 0, 4);
					return;
				}
				// A GZip writer that is not in Compress mode throws here instead of writing a
				// trailer.
				throw new ProcessingException(EmbeddedStrings.GetString(-1351908281));
			}
		}
		else if (state == DeflateMode.Reader && format == BufferSize.GZip)
		{
			// A GZip reader in Decompress mode ends by checking the 8-byte trailer against crc and
			// the codec's total output.
			if (!IsDecompressing())
			{
				// When nothing was decompressed, there is no trailer to check.
				if (codec.TotalOut == 0L)
				{
					return;
				}
				byte[] trailer = new byte[8];
				// Trailer bytes come first from input left in the working buffer, and the rest is
				// read from the base stream. For example, with 3 bytes left it copies 3 and reads
				// 5 more; a short read throws with the count obtained.
				if (codec.InputAvailable < 8)
				{
					System.Array.Copy(codec.InputBuffer, codec.InputOffset, trailer, 0, codec.InputAvailable);
					int missing = 8 - codec.InputAvailable;
					int read = baseStream.Read(trailer, codec.InputAvailable, missing);
					if (missing != read)
					{
						throw new ProcessingException(string.Format(EmbeddedStrings.GetString(-1351908206), codec.InputAvailable + read));
					}
				}
				else
				{
					System.Array.Copy(codec.InputBuffer, codec.InputOffset, trailer, 0, trailer.Length);
				}
				int expectedChecksum = System.BitConverter.ToInt32(trailer, 0);
				int actualChecksum = crc.opd();
				int expectedLength = System.BitConverter.ToInt32(trailer, 4);
				int actualLength = (int)(codec.TotalOut & 0xFFFFFFFFu);
				// A checksum or length mismatch throws, reporting the actual and expected values.
				if (actualChecksum != expectedChecksum)
				{
					throw new ProcessingException(string.Format(EmbeddedStrings.GetString(-1351908145), actualChecksum, expectedChecksum));
				}
				if (actualLength != expectedLength)
				{
					throw new ProcessingException(string.Format(EmbeddedStrings.GetString(-1351907573), actualLength, expectedLength));
				}
				return;
			}
			throw new ProcessingException(EmbeddedStrings.GetString(-1351907508));
		}
	}

	/// <summary>
	/// Ends the codec in the direction that was used and clears it, so a later Finish returns at
	/// once.
	/// </summary>
	private void EndCodec()
	{
		if (GetCodec() == null)
		{
			return;
		}
		if (IsDecompressing())
		{
			codec.EndDeflate();
		}
		else
		{
			codec.EndInflate();
		}
		codec = null;
	}

	/// <summary>
	/// baseStream is set to null at the end, so a second Close returns at once. The finally block
	/// ends the codec and handles the base stream even when Finish throws.
	/// </summary>
	public override void Close()
	{
		if (baseStream == null)
		{
			return;
		}
		try
		{
			Finish();
		}
		finally
		{
			EndCodec();
			if (!leaveOpen)
			{
				baseStream.Close();
			}
			baseStream = null;
		}
	}

	public override void Flush()
	{
		baseStream.Flush();
	}

	/// <summary>
	/// Seeking is not supported, and Position throws as well.
	/// </summary>
	public override long Seek(long offset, SeekOrigin origin)
	{
		throw new System.NotSupportedException();
	}

	public override void SetLength(long value)
	{
		baseStream.SetLength(value);
	}

	/// <summary>
	/// Reads one byte at a time up to a zero byte, which is dropped. Reaching end of stream first
	/// throws. The bytes are decoded with GzipCodecStream.HeaderEncoding.
	/// </summary>
	private string ReadZeroTerminatedString()
	{
		List<byte> bytes = new List<byte>();
		bool done = false;
		do
		{
			if (baseStream.Read(singleByte, 0, 1) != 1)
			{
				throw new ProcessingException(EmbeddedStrings.GetString(-1351907427));
			}
			if (singleByte[0] == 0)
			{
				done = true;
			}
			else
			{
				bytes.Add(singleByte[0]);
			}
		}
		while (!done);
		byte[] data = bytes.ToArray();
		return GzipCodecStream.HeaderEncoding.GetString(data, 0, data.Length);
	}

	/// <summary>
	/// Parses a GZip member header and returns the bytes it counted. It returns 0 only when the
	/// base stream is already empty.
	/// </summary>
	private int ReadGzipHeader()
	{
		int totalRead = 0;
		byte[] header = new byte[10];
		int read = baseStream.Read(header, 0, header.Length);
		if (read == 0)
		{
			return 0;
		}
		if (read != 10)
		{
			throw new ProcessingException(EmbeddedStrings.GetString(-1351907405));
		}
		// Requires the magic bytes 31 and 139 and compression method 8, which is deflate.
		if (header[0] != 31 || header[1] != 139 || header[2] != 8)
		{
			throw new ProcessingException(EmbeddedStrings.GetString(-1351907374));
		}
		// Bytes 4 to 7 hold the modification time in seconds, added to GzipCodecStream.UnixEpoch.
		int timestamp = System.BitConverter.ToInt32(header, 4);
		modified = GzipCodecStream.UnixEpoch.AddSeconds(timestamp);
		totalRead += read;
		// header[3] holds the flags: 4 for the extra field, 8 for the file name, 16 for the
		// comment and 2 for the header CRC, handled in that order. The 2-byte reads below
		// overwrite only header[0] and header[1], so the flags survive.
		if ((header[3] & 4) == 4)
		{
			read = baseStream.Read(header, 0, 2);
			totalRead += read;
			// The extra length is little-endian: bytes 6 and 1 give 6 + 256 = 262.
			short extraLength = (short)(header[0] + header[1] * 256);
			byte[] extra = new byte[extraLength];
			read = baseStream.Read(extra, 0, extra.Length);
			if (read != extraLength)
			{
				throw new ProcessingException(EmbeddedStrings.GetString(-1351907331));
			}
			totalRead += read;
		}
		if ((header[3] & 8) == 8)
		{
			fileName = ReadZeroTerminatedString();
		}
		if ((header[3] & 0x10) == 16)
		{
			comment = ReadZeroTerminatedString();
		}
		if ((header[3] & 2) == 2)
		{
			// The 2-byte header CRC is read and skipped.
			read = baseStream.Read(header, 0, 2);
			totalRead += read;
		}
		return totalRead;
	}

	public override int Read(byte[] destination, int offset, int count)
	{
		// The first call fixes Reader state and, for GZip, consumes the header; an empty GZip
		// stream returns 0.
		if (state == DeflateMode.Undefined)
		{
			if (!baseStream.CanRead)
			{
				throw new ProcessingException(EmbeddedStrings.GetString(-1351907829));
			}
			state = DeflateMode.Reader;
			GetCodec().InputAvailable = 0;
			if (format == BufferSize.GZip)
			{
				headerLength = ReadGzipHeader();
				if (headerLength == 0)
				{
					return 0;
				}
			}
		}
		if (state != DeflateMode.Reader)
		{
			throw new ProcessingException(EmbeddedStrings.GetString(-1351907799));
		}
		if (count == 0)
		{
			return 0;
		}
		// Once input has ended, later reads in Compress mode return 0 at once.
		if (endOfInput && IsDecompressing())
		{
			return 0;
		}
		if (destination == null)
		{
			throw new System.ArgumentNullException(EmbeddedStrings.GetString(-1351907770));
		}
		if (count < 0)
		{
			throw new System.ArgumentOutOfRangeException(EmbeddedStrings.GetString(-1351907715));
		}
		if (offset < destination.GetLowerBound(0))
		{
			throw new System.ArgumentOutOfRangeException(EmbeddedStrings.GetString(-1351907728));
		}
		if (offset + count > destination.GetLength(0))
		{
			throw new System.ArgumentOutOfRangeException(EmbeddedStrings.GetString(-1351907737));
		}
		int result = 0;
		// Output goes straight into the caller's array, while input flows through the working
		// buffer and is refilled only when drained.
		codec.OutputBuffer = destination;
		codec.OutputOffset = offset;
		codec.OutputRemaining = count;
		codec.InputBuffer = GetBuffer();
		do
		{
			if (codec.InputAvailable == 0 && !endOfInput)
			{
				codec.InputOffset = 0;
				codec.InputAvailable = baseStream.Read(buffer, 0, buffer.Length);
				if (codec.InputAvailable == 0)
				{
					endOfInput = true;
				}
			}
			result = IsDecompressing() ? codec.Deflate(flushMode) : codec.Inflate(flushMode);
			// When input has ended and the codec returns -5, the read reports 0 bytes.
			if (endOfInput && result == -5)
			{
				return 0;
			}
			if (result != 0 && result != 1)
			{
				throw new ProcessingException(string.Format(EmbeddedStrings.GetString(-1351907686), IsDecompressing() ? EmbeddedStrings.GetString(-1351901425) : EmbeddedStrings.GetString(-1352021124), result, codec.Message));
			}
			// Stops when a step produced nothing and either input has ended or the result is 1.
			if ((endOfInput || result == 1) && codec.OutputRemaining == count)
			{
				break;
			}
		}
		while (codec.OutputRemaining > 0 && (!endOfInput && result == 0));
		if (codec.OutputRemaining > 0)
		{
			// When input has ended in Compress mode and room is left, a Finish step pushes the
			// codec's remaining output into the caller's array.
			if (endOfInput && IsDecompressing())
			{
				result = codec.Deflate(Dictionary2.Finish);
				if (result != 0 && result != 1)
				{
					throw new ProcessingException(string.Format(EmbeddedStrings.GetString(-1351907655), result, codec.Message));
				}
			}
		}
		// The returned count is the number of bytes produced; they also go to crc, which Finish
		// checks against the GZip trailer.
		result = count - codec.OutputRemaining;
		if (crc != null)
		{
			crc.Z(destination, offset, result);
		}
		return result;
	}

	/// <summary>
	/// The capability flags and Length come from the base stream.
	/// </summary>
	public override bool CanRead => baseStream.CanRead;

	public override bool CanSeek => baseStream.CanSeek;

	public override bool CanWrite => baseStream.CanWrite;

	public override long Length => baseStream.Length;

	public override long Position
	{
		get
		{
			throw new System.NotSupportedException();
		}
		set
		{
			throw new System.NotSupportedException();
		}
	}

	/// <summary>
	/// The static helpers take the passed stream and dispose of it when they are done. This one
	/// writes text as UTF-8.
	/// </summary>
	public static void WriteAllText(string text, Stream stream)
	{
		byte[] data = Encoding.UTF8.GetBytes(text);
		using (stream)
		{
			stream.Write(data, 0, data.Length);
		}
	}

	public static void WriteAllBytes(byte[] data, Stream stream)
	{
		using (stream)
		{
			stream.Write(data, 0, data.Length);
		}
	}

	/// <summary>
	/// Copies the stream into memory in 1024-byte chunks, then decodes the whole buffer as UTF-8.
	/// </summary>
	public static string ReadAllText(byte[] data, Stream stream)
	{
		byte[] chunk = new byte[1024];
		Encoding encoding = Encoding.UTF8;
		MemoryStream output = new MemoryStream();
		try
		{
			using (stream)
			{
				int read;
				while ((read = stream.Read(chunk, 0, chunk.Length)) != 0)
				{
					output.Write(chunk, 0, read);
				}
			}
			output.Seek(0L, SeekOrigin.Begin);
			return new StreamReader(output, encoding).ReadToEnd();
		}
		finally
		{
			((System.IDisposable)output)?.Dispose();
		}
	}

	/// <summary>
	/// Same chunked copy, but returns the raw bytes.
	/// </summary>
	public static byte[] ReadAllBytes(byte[] data, Stream stream)
	{
		byte[] chunk = new byte[1024];
		MemoryStream output = new MemoryStream();
		try
		{
			using (stream)
			{
				int read;
				while ((read = stream.Read(chunk, 0, chunk.Length)) != 0)
				{
					output.Write(chunk, 0, read);
				}
			}
			return output.ToArray();
		}
		finally
		{
			((System.IDisposable)output)?.Dispose();
		}
	}
}
