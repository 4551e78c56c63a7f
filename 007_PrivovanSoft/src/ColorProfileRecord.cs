/*
 * Models a record tagged EMR_SETICMPROFILEA: ReadFrom takes three 32-bit unsigned header values
 * from a BinaryReader, then reads a byte block into ProfileData whose length comes from two of
 * them. The other members are plain getter and setter pairs.
 */
using System;
using System.IO;

[RecordAttribute(y = RecordType.EMR_SETICMPROFILEA, b = true)]
internal sealed class ColorProfileRecord : RecordBase5
{
	private uint flags;
	private uint offset;
	private uint size;
	private byte[] profileData;

	public ColorProfileRecord()
	{
	}

	public uint Flags()
	{
		return flags;
	}

	public void Flags(uint value)
	{
		flags = value;
	}

	public uint Offset()
	{
		return offset;
	}

	public void Offset(uint value)
	{
		offset = value;
	}

	public uint Size()
	{
		return size;
	}

	public void Size(uint value)
	{
		size = value;
	}

	public byte[] ProfileData()
	{
		return profileData;
	}

	public void ProfileData(byte[] value)
	{
		profileData = value;
	}

	public override void ReadFrom(BinaryReader reader)
	{
		Flags(reader.ReadUInt32());
		Offset(reader.ReadUInt32());
		Size(reader.ReadUInt32());
		// The block length is Offset plus Size summed as long, so two large uint values cannot
		// wrap: 0xFFFFFFFF plus 1 gives 4294967296.
		long count = (long)Offset() + Size();
		Stream stream = reader.BaseStream;
		if (stream.CanSeek)
		{
			// On a seekable stream the length is cut to the bytes left, never below zero; with
			// Offset 8, Size 100 and 50 bytes left, 50 bytes are read.
			count = Math.Min(count, Math.Max(0L, stream.Length - stream.Position));
		}
		// ReadBytes takes an int, so a length still above int.MaxValue is rejected with
		// InvalidDataException.
		if (count > int.MaxValue)
		{
			throw new InvalidDataException();
		}
		// ReadBytes can return fewer bytes than asked for when the stream ends early.
		ProfileData(reader.ReadBytes((int)count));
	}
}
