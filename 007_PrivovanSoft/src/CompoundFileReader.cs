/*
 * Parses an OLE compound file from a stream into the storage tree of a CompoundStorage, and later
 * serves the bytes of its streams on demand. The constructor runs a fixed sequence: header, DIFAT,
 * FAT, directory, mini FAT, then the mini stream. Each later step uses tables filled by earlier
 * ones, and the mini stream can only be read once the directory's root entry has supplied its
 * start and size. Sector chains are followed through GetChain, which throws InvalidDataException
 * on out-of-range links and on cycles.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;

internal sealed class CompoundFileReader : CompoundFileWriter2
{
    private CompoundStorage storage;
    internal Stream stream;
    internal bool isLoaded;

    public CompoundFileReader(CompoundStorage storage, Stream stream)
    {
        this.storage = storage;
        this.stream = stream;
        BinaryReader reader = new BinaryReader(stream);
        ArrayList difat;
        ReadHeader(reader, out difat);
        ReadDifat(reader, difat);
        ReadFat(reader, difat);
        ReadDirectory(reader);
        ReadMiniFat(reader);
        ReadMiniStream(reader);
    }

    private void ReadHeader(BinaryReader reader, out ArrayList difat)
    {
        // A file whose first 8 bytes differ from OleSignature is rejected before anything else is
        // read.
        byte[] signature = reader.ReadBytes(8);
        for (int i = 0; i < 8; i++)
        {
            if (signature[i] != OleSignature[i])
            {
                throw new ProcessingException2(EmbeddedStrings.GetString(-1351748476));
            }
        }
        storage.SetClassId(reader.ReadBytes(16));
        storage.MinorVersion = reader.ReadUInt16();
        storage.MajorVersion = reader.ReadUInt16();
        reader.ReadUInt16();
        // Sizes are stored as powers of two, so a shift of 9 gives 512-byte sectors and a shift of
        // 6 gives 64-byte mini sectors.
        SectorSize = 1 << reader.ReadUInt16();
        MiniSectorSize = 1 << reader.ReadUInt16();
        storage.SetReserved(reader.ReadBytes(10));
        DifatStart = reader.ReadInt32();
        MiniFatSectorCount = reader.ReadInt32();
        storage.SetTransactionSignature(reader.ReadBytes(4));
        MiniStreamCutoff = reader.ReadInt32();
        DifatSectorCount = reader.ReadInt32();
        DirectoryStart = reader.ReadInt32();
        FatStart = reader.ReadInt32();
        DataLength = reader.ReadInt32();
        difat = new ArrayList();
        // The header carries the first 109 DIFAT entries, and ReadDifat appends any further ones.
        for (int i = 0; i < 109; i++)
        {
            difat.Add(reader.ReadInt32());
        }
    }

    private void ReadDifat(BinaryReader reader, ArrayList difat)
    {
        // Each DIFAT sector holds SectorSize/4 - 1 FAT sector numbers, which is 127 for 512-byte
        // sectors. Its last int links to the next DIFAT sector and is read by the loop's step
        // expression, right after the entries.
        int entriesPerSector = SectorSize / 4 - 1;
        HashSet<int> visited = new HashSet<int>();
        for (int sector = FatStart; sector >= 0; sector = reader.ReadInt32())
        {
            // Revisiting a sector would loop forever, so it throws instead.
            if (!visited.Add(sector))
            {
                throw new InvalidDataException();
            }
            Seek(reader.BaseStream, sector, false);
            for (int i = 0; i < entriesPerSector; i++)
            {
                difat.Add(reader.ReadInt32());
            }
        }
    }

    private void Seek(Stream source, int sector, bool mini)
    {
        source.Seek(GetOffset(sector, mini), SeekOrigin.Begin);
    }

    private long GetOffset(int sector, bool mini)
    {
        // Mini sector offsets are relative to the mini stream buffer, so with 64-byte mini
        // sectors, mini sector 3 starts at 192.
        if (mini)
        {
            return (long)sector * MiniSectorSize;
        }
        // Regular sectors lie after the 512-byte header, so with 512-byte sectors, sector 3 starts
        // at 512 + 3*512 = 2048.
        return 512 + (long)sector * SectorSize;
    }

    private void ReadFat(BinaryReader reader, ArrayList difat)
    {
        int entriesPerSector = SectorSize / 4;
        Sectors = new ArrayList();
        foreach (int sector in difat)
        {
            // The FAT load stops at the first negative DIFAT entry, so unused trailing slots are
            // never read.
            if (sector < 0)
            {
                return;
            }
            Seek(reader.BaseStream, sector, false);
            for (int i = 0; i < entriesPerSector; i++)
            {
                Sectors.Add(reader.ReadInt32());
            }
        }
    }

    private static int[] GetChain(IList table, int start)
    {
        ArrayList chain = new ArrayList();
        // Follows next-links until a negative end marker, so for the table [1, 2, -2] and start 0
        // the chain is 0, 1, 2.
        for (int sector = start; sector >= 0; sector = (int)table[sector])
        {
            // A link past the end of the table, or a chain longer than the table, can only come
            // from corrupt data or a cycle, so both throw.
            if (sector >= table.Count || chain.Count >= table.Count)
            {
                throw new InvalidDataException();
            }
            chain.Add(sector);
        }
        return (int[])chain.ToArray(typeof(int));
    }

    private void ReadDirectory(BinaryReader reader)
    {
        // Directory entries are 128 bytes, four per 512-byte sector. Empty slots are stored as
        // null, so list positions match the entry numbers used by the tree links.
        int entriesPerSector = SectorSize / 128;
        ArrayList entries = new ArrayList();
        // The directory chain starts at the sector number held in MiniFatSectorCount.
        foreach (int sector in GetChain(Sectors, MiniFatSectorCount))
        {
            Seek(reader.BaseStream, sector, false);
            for (int i = 0; i < entriesPerSector; i++)
            {
                entries.Add(ReadDirectoryEntry(reader));
            }
        }
        // Child links can only resolve once every entry has been read, so tree building is a
        // second pass. Depth holds each entry's child link.
        foreach (DirectoryEntry entry in entries)
        {
            if (entry != null && entry.Payload != null && entry.Depth != -1)
            {
                AddTree((ContainerNode2)entry.Payload, entries, entry.Depth);
            }
        }
    }

    private void ReadMiniFat(BinaryReader reader)
    {
        int entriesPerSector = SectorSize / 4;
        MiniFatSectors = new ArrayList();
        // The mini FAT chain starts at the sector number held in DifatSectorCount.
        foreach (int sector in GetChain(Sectors, DifatSectorCount))
        {
            Seek(reader.BaseStream, sector, false);
            for (int i = 0; i < entriesPerSector; i++)
            {
                MiniFatSectors.Add(reader.ReadInt32());
            }
        }
    }

    private void ReadMiniStream(BinaryReader reader)
    {
        // FatSectorCount and DirectorySectorCount hold the root entry's size and start, which
        // ReadDirectoryEntry sets, so this must run after ReadDirectory.
        Buffer = new MemoryStream(ReadChain(FatSectorCount, DirectorySectorCount, false, SectorSize, reader.BaseStream, Sectors));
    }

    private static void AddTree(ContainerNode2 container, ArrayList entries, int index)
    {
        // Walks the sibling tree in order with an explicit stack, where Index is the left link and
        // SiblingIndex the right link. Children are therefore added left to right, and deep trees
        // cannot exhaust the call stack.
        bool[] visited = new bool[entries.Count];
        Stack<DirectoryEntry> pending = new Stack<DirectoryEntry>();
        int current = index;
        while (current != -1 || pending.Count > 0)
        {
            while (current != -1)
            {
                DirectoryEntry entry = GetTreeEntry(entries, current, visited);
                pending.Push(entry);
                current = entry.Index;
            }
            DirectoryEntry next = pending.Pop();
            container.AddChild(next.Payload);
            current = next.SiblingIndex;
        }
    }

    private static DirectoryEntry GetTreeEntry(ArrayList entries, int index, bool[] visited)
    {
        // Rejects out-of-range links, links to empty slots, and any entry reached twice within one
        // walk.
        if (index < 0 || index >= entries.Count || visited[index] || entries[index] == null)
        {
            throw new InvalidDataException();
        }
        visited[index] = true;
        return (DirectoryEntry)entries[index];
    }

    private DirectoryEntry ReadDirectoryEntry(BinaryReader reader)
    {
        DirectoryEntry entry = null;
        char[] nameChars = new char[32];
        // The name is 32 UTF-16 code units cut at the first zero, and the stored name length that
        // follows it is skipped.
        for (int i = 0; i < 32; i++)
        {
            nameChars[i] = (char)reader.ReadUInt16();
        }
        int nameLength = 0;
        while (nameLength < 32 && nameChars[nameLength] != 0)
        {
            nameLength++;
        }
        string name = new string(nameChars, 0, nameLength);
        reader.ReadUInt16();
        EntryType type = (EntryType)reader.ReadByte();
        // The byte after the type is skipped.
        reader.ReadByte();
        int left = reader.ReadInt32();
        int right = reader.ReadInt32();
        int child = reader.ReadInt32();
        byte[] classId = reader.ReadBytes(16);
        byte[] stateBits = reader.ReadBytes(4);
        byte[] created = reader.ReadBytes(8);
        byte[] modified = reader.ReadBytes(8);
        int start = reader.ReadInt32();
        int size = reader.ReadInt32();
        byte[] sizeHigh = reader.ReadBytes(4);
        // Empty entries return null but still occupy a slot in the directory list.
        if (type != EntryType.Empty)
        {
            entry = new DirectoryEntry();
            entry.Index = left;
            entry.SiblingIndex = right;
            entry.Depth = child;
            StorageEntry item;
            switch (type)
            {
                case EntryType.Root:
                    // The root entry's size and start describe the mini stream, which
                    // ReadMiniStream loads later.
                    FatSectorCount = size;
                    DirectorySectorCount = start;
                    storage.Root = new ContainerNode2(name);
                    item = storage.Root;
                    break;
                case EntryType.Storage:
                    item = new ContainerNode2(name);
                    break;
                case EntryType.Stream:
                    item = new ContentStream(name, size, start, this);
                    break;
                default:
                    item = null;
                    break;
            }
            item.SetClassId(classId);
            item.SetStateBits(stateBits);
            item.SetCreationTime(created);
            item.SetModifiedTime(modified);
            item.SetSizeHigh(sizeHigh);
            entry.Payload = item;
        }
        return entry;
    }

    internal byte[] ReadStreamBytes(ContentStream content)
    {
        // Streams shorter than MiniStreamCutoff live in the mini stream and are addressed through
        // the mini FAT. Longer streams come straight from the file through the FAT.
        if (content.Length() < MiniStreamCutoff)
        {
            return ReadChain(content.Length(), content.ObjectNumber, true, MiniSectorSize, Buffer, MiniFatSectors);
        }
        return ReadChain(content.Length(), content.ObjectNumber, false, SectorSize, stream, Sectors);
    }

    private byte[] ReadChain(int length, int start, bool mini, int sectorSize, Stream source, ArrayList table)
    {
        int[] chain = GetChain(table, start);
        // The declared length must fit in the chain's sectors, and the long cast keeps the product
        // from overflowing int.
        if (length < 0 || length > (long)chain.Length * sectorSize)
        {
            throw new InvalidDataException();
        }
        byte[] result = new byte[length];
        int offset = 0;
        foreach (int sector in chain)
        {
            Seek(source, sector, mini);
            // Only the last sector is read partially, so 1000 bytes over 512-byte sectors reads
            // 512 bytes, then 488.
            int count = offset + sectorSize > length ? length - offset : sectorSize;
            source.Read(result, offset, count);
            offset += count;
        }
        return result;
    }
}
