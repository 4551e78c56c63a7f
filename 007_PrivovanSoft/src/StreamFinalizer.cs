/// <summary>
/// Writes records to a stream through a single BinaryWriter. It can then patch the 18-byte header
/// at offset 22 with totals found by scanning the records from offset 40. RewriteHeader needs a
/// seekable stream and leaves the position at the end, so later writes append. Disposing closes the
/// writer and, with it, the stream.
/// </summary>
internal sealed class StreamFinalizer : System.IDisposable
{
	private System.IO.Stream stream;

	private System.IO.BinaryWriter output;

	public StreamFinalizer(System.IO.Stream target)
	{
		stream = target;
		output = new System.IO.BinaryWriter(target);
	}

	public void Write(BinaryRecord4 record)
	{
		record.WriteFields(output);
	}

	public void RewriteHeader()
	{
		if (!stream.CanSeek)
		{
			throw new RenderException(EmbeddedStrings.GetString(-1351790817));
		}
		stream.Seek(22L, System.IO.SeekOrigin.Begin);
		byte[] array = new byte[18];
		// The header bytes are copied out first because ScanRecords moves the shared stream
		// position.
		stream.Read(array, 0, 18);
		MetafileHeader ul = new MetafileHeader();
		using (System.IO.MemoryStream input = new System.IO.MemoryStream(array))
		{
			using System.IO.BinaryReader reader = new System.IO.BinaryReader(input);
			ScanRecords(out var maxRecordSize, out var objectCount);
			// Counts 16-bit words after the first 22 bytes, rounding up. For example, a 1023-byte
			// stream gives 1001 bytes, rounded to 1002, which is 501 words.
			long num = stream.Length - 22;
			if (num % 2L == 1L)
			{
				num++;
			}
			long num2 = num / 2;
			ul.ReadFields(reader);
			ul.Z((uint)num2);
			ul.C((ushort)objectCount);
			ul.u(maxRecordSize);
		}
		array = new byte[18];
		using (System.IO.MemoryStream memoryStream = new System.IO.MemoryStream())
		{
			using System.IO.BinaryWriter writer = new System.IO.BinaryWriter(memoryStream);
			ul.WriteFields(writer);
			array = memoryStream.ToArray();
		}
		stream.Seek(22L, System.IO.SeekOrigin.Begin);
		output.Write(array);
		stream.Seek(0L, System.IO.SeekOrigin.End);
	}

	protected void ScanRecords(out uint maxRecordSize, out uint objectCount)
	{
		maxRecordSize = 0u;
		objectCount = 0u;
		stream.Seek(40L, System.IO.SeekOrigin.Begin);
		System.IO.BinaryReader binaryReader = new System.IO.BinaryReader(stream);
		do
		{
			try
			{
				if (stream.Position == stream.Length)
				{
					break;
				}
				// Each record starts with a 32-bit size in 2-byte units and a 16-bit value. When
				// that value is 301 or 496, a further 16-bit index raises the count to index + 1.
				uint num = binaryReader.ReadUInt32();
				int num2 = 6;
				ushort num3 = binaryReader.ReadUInt16();
				maxRecordSize = System.Math.Max(num, maxRecordSize);
				if (num3 == 301 || num3 == 496)
				{
					ushort num4 = binaryReader.ReadUInt16();
					objectCount = System.Math.Max((uint)(num4 + 1), objectCount);
					num2 += 2;
				}
				// Skips the rest of the record. For example, a size of 5 with 8 bytes already read
				// skips 10 − 8 = 2 bytes.
				stream.Seek(2 * num - num2, System.IO.SeekOrigin.Current);
			}
			catch (System.IO.EndOfStreamException)
			{
				break;
			}
		}
		while (stream.Position != stream.Length);
		stream.Seek(0L, System.IO.SeekOrigin.End);
	}

	public void PadToEven()
	{
		if (stream.Length % 2 == 1L)
		{
			output.Write((byte)0);
		}
	}

	public void Dispose()
	{
		if (output != null)
		{
			output.Close();
			output = null;
		}
	}
}
