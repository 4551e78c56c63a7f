/*
 * Reads records one at a time from a binary stream. The first ReadRecord call checks a 4-byte
 * signature and returns a FileHeaderRecord. Later calls each read a type and size, build the
 * handler registered for that type (or an UnknownRecord), and let it read its fields. Callers
 * alternate ReadRecord and IsAtEnd.
 */
using System;
using System.IO;

internal sealed class RecordReader : IDisposable
{
	private Stream stream;

	private BinaryReader reader;

	private bool disposed;

	private bool headerRead;

	public RecordReader(Stream stream)
	{
		this.stream = stream;
		reader = new BinaryReader(stream);
	}

	public bool GetDisposed()
	{
		return disposed;
	}

	protected void SetDisposed(bool value)
	{
		disposed = value;
	}

	public bool GetRead()
	{
		return headerRead;
	}

	protected void SetRead(bool value)
	{
		headerRead = value;
	}

	public bool IsAtEnd()
	{
		// Requires a stream that can report Length and Position, meaning a seekable one.
		return stream.Length == stream.Position;
	}

	public PageItem ReadRecord()
	{
		if (!GetRead())
		{
			SetRead(value: true);
			byte[] signature = reader.ReadBytes(4);
			if (signature.Length < 4 || signature[0] != 1 || signature[1] != 0 || signature[2] != 0 || signature[3] != 0)
			{
				throw new RecordFormatException(StringTable.Z(-1806930268));
			}
			FileHeaderRecord header = new FileHeaderRecord();
			header.ReadFields(reader);
			return header;
		}
		long start = reader.BaseStream.Position;
		uint typeValue = reader.ReadUInt32();
		uint size = reader.ReadUInt32();
		EmfRecordType type = (EmfRecordType)(int)typeValue;
		EmfRecordBase record = HandlerLocator.FindHandlerFor(type) as EmfRecordBase;
		if (record == null)
		{
			record = new UnknownRecord();
			record.RecordType(type);
		}
		record.WordCount(size);
		record.ReadFields(reader);
		long consumed = reader.BaseStream.Position - start;
		// Bytes the record did not read are skipped so the next read starts at start + size. For
		// example, size 24 with 16 bytes consumed skips 8; if more than size was consumed, nothing
		// is skipped.
		long remaining = size - consumed;
		if (remaining > 0)
		{
			StreamSkipper.Z(reader, (int)remaining);
		}
		return record;
	}

	public void Dispose()
	{
		if (reader != null)
		{
			// BinaryReader.Close also closes the underlying stream. Clearing the field makes a
			// second Dispose do nothing.
			reader.Close();
			reader = null;
		}
	}
}
