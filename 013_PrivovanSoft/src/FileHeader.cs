/*
 * Holds the fixed-size header fields of a file and moves them between a byte array and a stream.
 * The byte-array constructor reads every field from its fixed offset, and WriteTo seeks to each of
 * the same offsets to write the field back, so both directions share one layout. ToString renders
 * the fields in hexadecimal for inspection. The static offsets form a chain in which each offset
 * is the previous one plus the width of the field before it.
 */
using System;
using System.IO;
using System.Text;

internal sealed class FileHeader
{
	public int FormatVersion;
	public int Revision;
	public int ByteOrder;
	public int SectorShift;
	public int MiniSectorShift;
	public int FatSectorCount;
	public int DirectoryStart;
	public int MiniStreamCutoff;
	public int MiniFatStart;
	public int MiniFatCount;
	public int DifatStart;
	public int DifatCount;
	public int Flags;
	public int Checksum;
	public qo ClassIdentifier;
	public No TimeStamps;
	public FixedVector ExtraData;
	/// <summary>
	/// Always 44 bytes; HeaderLength adds the same 44 after ReservedOffset, so changing one size
	/// without the other misplaces the end of the header.
	/// </summary>
	public byte[] Reserved = new byte[44];

	/// <summary>
	/// Leaves ClassIdentifier, TimeStamps and ExtraData null, so they must be assigned before
	/// WriteTo, which calls a method on each of them.
	/// </summary>
	public FileHeader()
	{
	}

	/// <summary>
	/// data must hold at least HeaderLength bytes, because the Reserved copy reads up to
	/// ReservedOffset + 43.
	/// </summary>
	public FileHeader(byte[] data)
	{
		// Fields are read in declaration order rather than layout order; each read goes by its own
		// offset, so the order of these lines does not matter.
		FormatVersion = gv.kvg(data, FormatVersionOffset);
		Revision = gv.kvg(data, RevisionOffset);
		ByteOrder = gv.kvg(data, ByteOrderOffset);
		SectorShift = gv.kvg(data, SectorShiftOffset);
		MiniSectorShift = gv.kvg(data, MiniSectorShiftOffset);
		FatSectorCount = gv.kvg(data, FatSectorCountOffset);
		DirectoryStart = gv.kvg(data, DirectoryStartOffset);
		MiniStreamCutoff = gv.kvg(data, MiniStreamCutoffOffset);
		MiniFatStart = gv.kvg(data, MiniFatStartOffset);
		MiniFatCount = gv.kvg(data, MiniFatCountOffset);
		DifatStart = gv.kvg(data, DifatStartOffset);
		DifatCount = gv.kvg(data, DifatCountOffset);
		Flags = gv.kvg(data, FlagsOffset);
		Checksum = gv.kvg(data, ChecksumOffset);
		ClassIdentifier = gv.kvd(data, ClassIdentifierOffset);
		TimeStamps = gv.kve(data, TimeStampsOffset);
		ExtraData = gv.Z(data, ExtraDataOffset);
		for (int index = 0; index < Reserved.Length; index++)
		{
			Reserved[index] = data[ReservedOffset + index];
		}
	}

	private static readonly string NewLine = Environment.NewLine;
	private static int FirstProbe = gv.kvg(Encoding.ASCII.GetBytes(StringTable.Z(401646224)), 0);
	public static int SecondProbe = gv.kvg(Encoding.ASCII.GetBytes(StringTable.Z(401646239)), 0);
	/// <summary>
	/// Static initializers run in textual order and each offset uses the one above it, so moving a
	/// line above the field it depends on would read that field as 0. Each int field takes 4 bytes,
	/// and the three object fields take qo.Z, No.Z and FixedVector.SerializedSize bytes. Example:
	/// FormatVersion sits at 0, Revision at 4, ClassIdentifier at 8 and ByteOrder at 8 + qo.Z.
	/// </summary>
	private static int FormatVersionOffset = 0;
	private static int RevisionOffset = FormatVersionOffset + 4;
	private static int ClassIdentifierOffset = RevisionOffset + 4;
	private static int ByteOrderOffset = ClassIdentifierOffset + qo.Z;
	private static int SectorShiftOffset = ByteOrderOffset + 4;
	private static int MiniSectorShiftOffset = SectorShiftOffset + 4;
	private static int TimeStampsOffset = MiniSectorShiftOffset + 4;
	private static int FatSectorCountOffset = TimeStampsOffset + No.Z;
	private static int DirectoryStartOffset = FatSectorCountOffset + 4;
	private static int MiniStreamCutoffOffset = DirectoryStartOffset + 4;
	private static int MiniFatStartOffset = MiniStreamCutoffOffset + 4;
	private static int MiniFatCountOffset = MiniFatStartOffset + 4;
	private static int DifatStartOffset = MiniFatCountOffset + 4;
	private static int DifatCountOffset = DifatStartOffset + 4;
	private static int FlagsOffset = DifatCountOffset + 4;
	private static int ExtraDataOffset = FlagsOffset + 4;
	private static int ChecksumOffset = ExtraDataOffset + FixedVector.SerializedSize;
	private static int ReservedOffset = ChecksumOffset + 4;
	/// <summary>
	/// Total header size, because the reserved block is the last field in the layout.
	/// </summary>
	public static int HeaderLength = ReservedOffset + 44;

	public void WriteTo(FileStream stream)
	{
		// The writer is not disposed, so the stream stays open; it writes straight through, so the
		// seeks and the parts' own writes in between stay in place.
		BinaryWriter writer = new BinaryWriter(stream);
		// Every field seeks to its own absolute offset first, so the writes may come in any order,
		// and a part that writes more or fewer bytes than its slot cannot shift the fields after
		// it.
		stream.Seek(FormatVersionOffset, SeekOrigin.Begin);
		writer.Write(FormatVersion);
		stream.Seek(RevisionOffset, SeekOrigin.Begin);
		writer.Write(Revision);
		stream.Seek(ClassIdentifierOffset, SeekOrigin.Begin);
		ClassIdentifier.qoFgZ(stream);
		stream.Seek(ByteOrderOffset, SeekOrigin.Begin);
		writer.Write(ByteOrder);
		stream.Seek(SectorShiftOffset, SeekOrigin.Begin);
		writer.Write(SectorShift);
		stream.Seek(MiniSectorShiftOffset, SeekOrigin.Begin);
		writer.Write(MiniSectorShift);
		stream.Seek(TimeStampsOffset, SeekOrigin.Begin);
		TimeStamps.NoFgZ(stream);
		stream.Seek(FatSectorCountOffset, SeekOrigin.Begin);
		writer.Write(FatSectorCount);
		stream.Seek(DirectoryStartOffset, SeekOrigin.Begin);
		writer.Write(DirectoryStart);
		stream.Seek(MiniStreamCutoffOffset, SeekOrigin.Begin);
		writer.Write(MiniStreamCutoff);
		stream.Seek(MiniFatStartOffset, SeekOrigin.Begin);
		writer.Write(MiniFatStart);
		stream.Seek(MiniFatCountOffset, SeekOrigin.Begin);
		writer.Write(MiniFatCount);
		stream.Seek(DifatStartOffset, SeekOrigin.Begin);
		writer.Write(DifatStart);
		stream.Seek(DifatCountOffset, SeekOrigin.Begin);
		writer.Write(DifatCount);
		stream.Seek(FlagsOffset, SeekOrigin.Begin);
		writer.Write(Flags);
		stream.Seek(ExtraDataOffset, SeekOrigin.Begin);
		ExtraData.Save(stream);
		stream.Seek(ChecksumOffset, SeekOrigin.Begin);
		writer.Write(Checksum);
		stream.Seek(ReservedOffset, SeekOrigin.Begin);
		stream.Write(Reserved, 0, Reserved.Length);
	}

	public override string ToString()
	{
		StringBuilder builder = new StringBuilder(StringTable.Z(401661046));
		// Numbers print in base 16 without padding, and a negative value prints in
		// two's-complement form, so -2 shows as fffffffe.
		builder.Append(NewLine + StringTable.Z(401660940) + Convert.ToString(FormatVersion, 16));
		builder.Append(NewLine + StringTable.Z(401660969) + Convert.ToString(Revision, 16));
		builder.Append(NewLine + StringTable.Z(401661130) + Convert.ToString(ByteOrder, 16));
		builder.Append(NewLine + StringTable.Z(401661159) + Convert.ToString(SectorShift, 16));
		builder.Append(NewLine + StringTable.Z(401661056) + Convert.ToString(MiniSectorShift, 16));
		builder.Append(NewLine + StringTable.Z(401661085) + Convert.ToString(FatSectorCount, 16));
		builder.Append(NewLine + StringTable.Z(401661118) + Convert.ToString(DirectoryStart, 16));
		builder.Append(NewLine + StringTable.Z(401661275) + Convert.ToString(MiniStreamCutoff, 16));
		builder.Append(NewLine + StringTable.Z(401661300) + Convert.ToString(MiniFatStart, 16));
		builder.Append(NewLine + StringTable.Z(401661201) + Convert.ToString(MiniFatCount, 16));
		builder.Append(NewLine + StringTable.Z(401661234) + Convert.ToString(DifatStart, 16));
		builder.Append(NewLine + StringTable.Z(401661391) + Convert.ToString(Flags, 16));
		builder.Append(NewLine + StringTable.Z(401661416) + Convert.ToString(Checksum, 16));
		// The null-conditional calls make a missing part print as empty, so ToString also works on
		// a default-constructed header.
		builder.Append(NewLine + StringTable.Z(401661317) + ClassIdentifier?.ToString());
		builder.Append(NewLine + StringTable.Z(401661350) + TimeStamps?.ToString());
		builder.Append(NewLine + StringTable.Z(401661507) + ExtraData?.ToString());
		return builder.Append(']').ToString();
	}
}
