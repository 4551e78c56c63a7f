/*
 * Writes a storage tree to a stream as an OLE2 compound file with 512-byte sectors and 64-byte
 * mini sectors. AllocateLayout first plans every sector. It walks the tree, gives each node a
 * directory entry, copies streams under 4096 bytes into an in-memory mini stream and chains larger
 * ones in the sector table. It then adds chains for the mini FAT, the mini stream, the directory
 * and the FAT and DIFAT sectors. The writes follow in that same sector order, so the indices in
 * the header, tables and directory match where the bytes land.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;

/// <summary>
/// Window 2000 compound doc format aka "OLE2" structured storage.
/// </summary>
internal sealed class CompoundFileWriter : CompoundFileWriter2
{
	private tI storage;

	private Stream output;

	/// <summary>
	/// Entries in write order; a node's position here is its directory index, and the root added
	/// first is index 0.
	/// </summary>
	private ArrayList entries = new ArrayList();

	public CompoundFileWriter(tI storage, Stream output)
	{
		SectorSize = 512;
		MiniSectorSize = 64;
		MiniStreamCutoff = 4096;
		this.Sectors = new ArrayList();
		this.MiniFatSectors = new ArrayList();
		this.Buffer = new MemoryStream();
		this.storage = storage;
		this.output = output;
		// Layout must finish before any write, because the header needs the final sector counts
		// and start indices.
		this.AllocateLayout();
		BinaryWriter bw = new BinaryWriter(output);
		this.WriteHeader(bw);
		// The visit must reach large streams in the same order AllocateEntry chained them in
		// Sectors.
		this.storage.oam().Visit(new Kp(this.WriteLargeStream));
		// FatSectorCount holds the mini stream's byte length, so the mini FAT and mini stream are
		// written only when a small non-empty stream exists.
		if (this.FatSectorCount > 0)
		{
			this.WriteTable(bw, this.MiniFatSectors);
			this.WriteMiniStream();
		}
		this.WriteDirectory(bw);
		this.WriteTable(bw, this.Sectors);
		this.WriteDifat(bw);
	}

	private void AllocateLayout()
	{
		DirectoryEntry obj = new DirectoryEntry
		{
			Payload = this.storage.oam(),
			Index = -1,
			SiblingIndex = -1,
			Depth = -1
		};
		this.entries.Add(obj);
		this.storage.oam().VisitWithState(new Kp(this.AllocateEntry), obj);
		if (this.MiniFatSectors.Count > 0)
		{
			// DifatSectorCount gets the mini FAT's first sector and DirectoryStart its sector
			// count, at 4 bytes per mini sector. DirectorySectorCount gets the mini stream's first
			// sector and FatSectorCount its byte length.
			this.DifatSectorCount = CompoundFileWriter.AllocateChain(this.MiniFatSectors.Count * 4, this.Sectors, SectorSize);
			this.DirectoryStart = this.Sectors.Count - this.DifatSectorCount;
			this.DirectorySectorCount = CompoundFileWriter.AllocateChain((int)this.Buffer.Length, this.Sectors, SectorSize);
			this.FatSectorCount = (int)this.Buffer.Length;
		}
		else
		{
			// -2 marks an absent chain.
			this.DifatSectorCount = -2;
			this.DirectoryStart = 0;
			this.DirectorySectorCount = -2;
			this.FatSectorCount = 0;
		}
		// Each directory entry takes 128 bytes; MiniFatSectorCount receives the directory chain's
		// first sector.
		this.MiniFatSectorCount = CompoundFileWriter.AllocateChain(this.entries.Count * 128, this.Sectors, SectorSize);
		this.AllocateFatSectors();
	}

	private void AllocateFatSectors()
	{
		// A FAT sector holds 128 entries and a DIFAT sector 127, its last slot linking onward. The
		// FAT must also cover its own and the DIFAT's sectors, so the loop repeats until the total
		// stops growing. Taking DivideRoundUp as a ceiling, 128 sectors need 1 FAT sector, giving
		// 129; that needs 2, giving 130, which still needs 2.
		int num = SectorSize / 4;
		int num2 = num - 1;
		int count = this.Sectors.Count;
		int num4;
		do
		{
			num4 = count;
			this.DifatStart = CompoundFileWriter2.DivideRoundUp(count, num);
			// The header lists the first 109 FAT sectors, so only the rest need DIFAT sectors.
			if (this.DifatStart > 109)
			{
				this.DataLength = CompoundFileWriter2.DivideRoundUp(this.DifatStart - 109, num2);
			}
			else
			{
				this.DataLength = 0;
			}
			count = this.Sectors.Count + this.DifatStart + this.DataLength;
		}
		while (count > num4);
		this.MiniFatStart = this.ReserveSectors(this.DifatStart, CompoundFileWriter2.SectorMarker.SAT);
		if (this.DataLength > 0)
		{
			this.FatStart = this.ReserveSectors(this.DataLength, CompoundFileWriter2.SectorMarker.MSAT);
		}
		else
		{
			this.FatStart = -2;
		}
		if (this.Sectors.Count != count)
		{
			throw new ProcessingException2(EmbeddedStrings.GetString(-1351790762));
		}
	}

	/// <summary>
	/// Runs once per node during the walk. Small streams are copied into Buffer at once, each
	/// padded to a 64-byte mini sector.
	/// </summary>
	private void AllocateEntry(Gp A)
	{
		DirectoryEntry obj = new DirectoryEntry
		{
			Payload = A.Z(),
			Index = -1,
			SiblingIndex = -1,
			Depth = -1
		};
		int index = this.entries.Add(obj);
		ContentStream stream = A.Z() as ContentStream;
		if (stream != null)
		{
			if (stream.Length() < MiniStreamCutoff)
			{
				// An empty stream gets no chain and -2 as its start.
				if (stream.Length() == 0)
				{
					stream.GenerationNumber = -2;
				}
				else
				{
					stream.GenerationNumber = CompoundFileWriter.AllocateChain(stream.Length(), this.MiniFatSectors, MiniSectorSize);
					CompoundFileWriter.WriteStream(stream, this.Buffer, MiniSectorSize);
				}
			}
			else
			{
				stream.GenerationNumber = CompoundFileWriter.AllocateChain(stream.Length(), this.Sectors, SectorSize);
			}
		}
		else
		{
			// Only containers are stored at their depth in A.jwm(), so nodes one level deeper find
			// their parent at A.jwk() - 1.
			A.jwm()[A.jwk()] = obj;
		}
		DirectoryEntry parent = (DirectoryEntry)A.jwm()[A.jwk() - 1];
		this.InsertIntoTree(ref parent.Depth, obj.Payload.Z(), index);
	}

	/// <summary>
	/// Appends a chain for A bytes in C-byte units: each slot points to the next index, the last
	/// holds -2, and the first index is returned. For example, 1000 bytes at 512 with u.Count 10
	/// appends 11 and -2 and returns 10.
	/// </summary>
	private static int AllocateChain(int A, ArrayList u, int C)
	{
		int count = u.Count;
		int num = CompoundFileWriter2.DivideRoundUp(A, C);
		for (int i = 0; i < num - 1; i++)
		{
			u.Add(u.Count + 1);
		}
		u.Add(-2);
		return count;
	}

	private int ReserveSectors(int A, CompoundFileWriter2.SectorMarker u)
	{
		int count = this.Sectors.Count;
		for (int i = 0; i < A; i++)
		{
			this.Sectors.Add(u);
		}
		return count;
	}

	/// <summary>
	/// Binary tree with -1 as an empty link. Names that order lower go to Index, all others, equal
	/// ones included, to SiblingIndex, and nothing rebalances.
	/// </summary>
	private void InsertIntoTree(ref int A, string u, int C)
	{
		if (A == -1)
		{
			A = C;
			return;
		}
		DirectoryEntry C2 = (DirectoryEntry)this.entries[A];
		if (CompoundFileWriter.NameLess(u, C2.Payload.Z()))
		{
			this.InsertIntoTree(ref C2.Index, u, C);
			return;
		}
		this.InsertIntoTree(ref C2.SiblingIndex, u, C);
	}

	/// <summary>
	/// Shorter names come first and equal lengths compare ordinally, so "Zz" precedes "Abc".
	/// </summary>
	private static bool NameLess(string AA, string AAA)
	{
		if (AA.Length < AAA.Length)
		{
			return true;
		}
		if (AA.Length > AAA.Length)
		{
			return false;
		}
		return CultureInfo.InvariantCulture.CompareInfo.Compare(AA, AAA, CompareOptions.Ordinal) < 0;
	}

	private void WriteHeader(BinaryWriter A)
	{
		// 65534 is the byte-order mark; the shifts 9 and 6 give 2^9 = 512 and 2^6 = 64 bytes.
		A.Write(CompoundFileWriter2.OleSignature);
		A.Write(this.storage.oan());
		A.Write(this.storage.idm);
		A.Write(this.storage.y);
		A.Write((ushort)65534);
		SectorSize = 512;
		A.Write((ushort)9);
		MiniSectorSize = 64;
		A.Write((ushort)6);
		A.Write(this.storage.u());
		A.Write(this.DifatStart);
		A.Write(this.MiniFatSectorCount);
		A.Write(this.storage.C());
		A.Write(MiniStreamCutoff);
		A.Write(this.DifatSectorCount);
		A.Write(this.DirectoryStart);
		A.Write(this.FatStart);
		A.Write(this.DataLength);
		// The first FAT sectors were reserved consecutively from MiniFatStart; unused slots are
		// -1.
		for (int i = 0; i < 109; i++)
		{
			if (i < this.DifatStart)
			{
				A.Write(this.MiniFatStart + i);
			}
			else
			{
				A.Write(-1);
			}
		}
	}

	private void WriteLargeStream(Gp A)
	{
		ContentStream stream = A.Z() as ContentStream;
		if (stream != null)
		{
			// Smaller streams already went into the mini stream in AllocateEntry.
			if (stream.Length() >= MiniStreamCutoff)
			{
				CompoundFileWriter.WriteStream(stream, this.output, SectorSize);
				return;
			}
		}
	}

	private static void WriteStream(ContentStream A, Stream u, int C)
	{
		byte[] buffer = A.GetData();
		CompoundFileWriter.WritePadded(buffer, buffer.Length, u, C);
	}

	/// <summary>
	/// Zero-fills to the next multiple of y so the next data starts on a sector boundary.
	/// </summary>
	private static void WritePadded(byte[] A, int u, Stream C, int y)
	{
		C.Write(A, 0, u);
		int num = CompoundFileWriter2.PaddingFor(u, y);
		for (int i = 0; i < num; i++)
		{
			C.WriteByte(0);
		}
	}

	private void WriteTable(BinaryWriter A, ArrayList u)
	{
		foreach (int num in u)
		{
			A.Write(num);
		}
		// Pads unused table slots with -1 up to a full sector.
		int num2 = CompoundFileWriter2.PaddingFor(u.Count * 4, SectorSize) / 4;
		for (int i = 0; i < num2; i++)
		{
			A.Write(-1);
		}
	}

	private void WriteMiniStream()
	{
		// GetBuffer can return more bytes than were written, so only Buffer.Length bytes are
		// copied.
		CompoundFileWriter.WritePadded(this.Buffer.GetBuffer(), (int)this.Buffer.Length, this.output, SectorSize);
	}

	private void WriteDirectory(BinaryWriter A)
	{
		foreach (DirectoryEntry entry in this.entries)
		{
			this.WriteDirectoryEntry(A, entry);
		}
		int num = CompoundFileWriter2.PaddingFor(this.entries.Count * 128, SectorSize);
		for (int i = 0; i < num; i++)
		{
			A.Write((byte)0);
		}
	}

	private void WriteDirectoryEntry(BinaryWriter A, DirectoryEntry u)
	{
		MI entry = u.Payload;
		int num;
		int num2;
		CompoundFileWriter2.bfl storageType;
		// The root's start and size are the mini stream's; any payload that is not the root, a
		// storage or a stream throws.
		if (entry == this.storage.idl)
		{
			storageType = CompoundFileWriter2.bfl.Root;
			num = this.DirectorySectorCount;
			num2 = this.FatSectorCount;
		}
		else if (entry is ContainerNode2)
		{
			storageType = CompoundFileWriter2.bfl.Storage;
			num = 0;
			num2 = 0;
		}
		else
		{
			if (!(entry is ContentStream))
			{
				throw new ProcessingException2(EmbeddedStrings.GetString(-1351790747));
			}
			ContentStream stream = (ContentStream)u.Payload;
			storageType = CompoundFileWriter2.bfl.Stream;
			num = stream.GenerationNumber;
			num2 = stream.Length();
		}
		string text = entry.Z();
		// Names are UTF-16 units padded to 32, and the length field counts bytes with the
		// terminator: "Book" gives 8 bytes, 28 zero units and a length of 10.
		foreach (char value in text)
		{
			A.Write((ushort)value);
		}
		int num3 = 32 - text.Length;
		for (int i = 0; i < num3; i++)
		{
			A.Write((ushort)0);
		}
		A.Write((ushort)((text.Length + 1) * 2));
		A.Write((byte)storageType);
		A.Write((byte)0);
		A.Write(u.Index);
		A.Write(u.SiblingIndex);
		A.Write(u.Depth);
		A.Write(entry.kos());
		A.Write(entry.u());
		A.Write(entry.C());
		A.Write(entry.y());
		A.Write(num);
		A.Write(num2);
		A.Write(entry.U());
	}

	/// <summary>
	/// Each DIFAT sector lists 127 FAT sectors beyond the first 109, counting up from MiniFatStart
	/// + 109, with -1 in unused slots. Its last slot links to FatStart + i + 1, or holds -2 after
	/// the last sector.
	/// </summary>
	private void WriteDifat(BinaryWriter A)
	{
		int num = SectorSize / 4 - 1;
		int num2 = this.DifatStart - 109;
		int num3 = this.MiniFatStart + 109;
		for (int i = 0; i < this.DataLength; i++)
		{
			for (int j = 0; j < num; j++)
			{
				if (num2 > 0)
				{
					A.Write(num3);
					num3++;
					num2--;
				}
				else
				{
					A.Write(-1);
				}
			}
			if (num2 > 0)
			{
				A.Write(this.FatStart + i + 1);
			}
			else
			{
				A.Write(-2);
			}
		}
	}
}
