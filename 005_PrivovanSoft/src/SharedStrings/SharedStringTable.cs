/*
 * Interns strings into a list whose positions serve as their indices, and counts every reference
 * as well as how many entries are in use. It also keeps per-font reference counts for the
 * formatting runs of entries in use. Intern, Retain, Release and Swap move these counters, with
 * the checks of DLysXXfnu() against 0 and 1 marking when an entry enters or leaves use.
 * AssignIndices then numbers the entries in use. WriteTable serializes the entries into a chain of
 * length-prefixed records, splitting strings across records, and builds a separate chain of offset
 * records with one entry per bucket of strings, appended after the main records.
 */
namespace SharedStrings
{
    using System;
    using System.Collections;
    using System.Runtime.CompilerServices;
    using pwfhIxFD0FiLClQTDw;
    using cyvera.Core;
    using zXGWn2KBL1ii8FvolK;

    internal class SharedStringTable
    {
        /// <summary>
        /// Maps an entry to the first index it was stored at. IndexOf depends on this map, so it
        /// and entries must change together.
        /// </summary>
        private Hashtable indexByString;
        /// <summary>
        /// Entries are only ever appended here, so an index once returned keeps pointing at the
        /// same entry.
        /// </summary>
        private ArrayList entries;
        /// <summary>
        /// totalCount rises on every Intern or Retain and falls on every Release, while uniqueCount
        /// tracks the entries in use. Both go into the first record's header.
        /// </summary>
        private int totalCount;
        private int uniqueCount;
        /// <summary>
        /// Payload limit for one record, set by each WriteTable call. Every new record buffer is
        /// sized to this value plus 4.
        /// </summary>
        private int maxRecordLength;
        private bool isFirstRecord;
        private bool isFirstExtRecord;
        /// <summary>
        /// One offset entry is written for every bucketSize strings written, and this value is also
        /// stored in the first offset record.
        /// </summary>
        private ushort bucketSize;
        /// <summary>
        /// These two fields are used only during WriteTable and are cleared at its end.
        /// </summary>
        private BlobList extRecords;
        private Blob extRecord;
        /// <summary>
        /// Maps a font index to a boxed reference count, where a missing key means zero.
        /// </summary>
        private Hashtable fontReferences;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SharedStringTable()
        {
            this.indexByString = new Hashtable();
            this.fontReferences = new Hashtable();
            this.entries = new ArrayList();
            this.bucketSize = 8;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        [SpecialName]
        public int EntryCount() => 
            this.entries.Count;

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AddFontReference(int fontIndex)
        {
            object count = this.fontReferences[fontIndex];
            if (count == null)
            {
                this.fontReferences[fontIndex] = 1;
            }
            else
            {
                this.fontReferences[fontIndex] = ((int) count) + 1;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RemoveFontReference(int fontIndex)
        {
            object count = this.fontReferences[fontIndex];
            if (count == null)
            {
                // Removing an unseen font stores -1, so counts can go negative. IsReferenced
                // treats any value not above 0 as unreferenced.
                this.fontReferences[fontIndex] = -1;
            }
            else
            {
                this.fontReferences[fontIndex] = ((int) count) - 1;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsReferenced(int fontIndex)
        {
            object count = this.fontReferences[fontIndex];
            return ((count != null) && (((int) count) > 0));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private int IndexOf(SharedString value)
        {
            object index = this.indexByString[value];
            if (index == null)
            {
                return -1;
            }
            return (int) index;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int InternString(string text)
        {
            SharedString entry = new SharedString(text);
            return this.Intern(entry);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal int AddEntry(SharedString value)
        {
            // Always appends, even for a duplicate. A second equal value gets a new index, but the
            // map keeps the first one, so IndexOf never returns the new index. Example: adding
            // equal values twice yields 0 and 1, and IndexOf gives 0.
            int index = this.entries.Add(value);
            if (!this.indexByString.ContainsKey(value))
            {
                this.indexByString.Add(value, index);
            }
            return index;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AddRunFonts(SharedString value)
        {
            if (value != null)
            {
                int runCount = value.h7sFsI65o();
                if (runCount > 0)
                {
                    for (int i = 0; i < runCount; i++)
                    {
                        this.AddFontReference(value.mYSUx89tp().mgIbhZKtx(i).NAo9RpBII());
                    }
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RemoveRunFonts(SharedString value)
        {
            if (value != null)
            {
                int runCount = value.h7sFsI65o();
                if (runCount > 0)
                {
                    int count = value.h7sFsI65o();
                    if (count > 0)
                    {
                        for (int i = 0; i < count; i++)
                        {
                            this.RemoveFontReference(value.mYSUx89tp().mgIbhZKtx(i).NAo9RpBII());
                        }
                    }
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int Intern(SharedString value)
        {
            // On a hit the stored instance replaces the argument, so the counter updates that
            // follow apply to the entry already in the table, not to value.
            int index = this.IndexOf(value);
            if (index < 0)
            {
                this.totalCount++;
                value.XM5ZqxP8o();
                index = this.entries.Add(value);
                this.indexByString.Add(value, index);
            }
            else
            {
                this.totalCount++;
                value = (SharedString) this.entries[index];
            }
            // The entry enters use when DLysXXfnu() is still 0 before Y6ovxwNHk() runs. Only then
            // are its runs' fonts referenced and uniqueCount raised, which mirrors the check for 1
            // in Release.
            if (value.DLysXXfnu() == 0)
            {
                this.AddRunFonts(value);
                this.uniqueCount++;
            }
            value.Y6ovxwNHk();
            return index;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Release(int index)
        {
            // The ArrayList indexer throws for an index outside the list. A null slot is skipped
            // without touching any counter.
            SharedString entry = (SharedString) this.entries[index];
            if (entry != null)
            {
                this.totalCount--;
                if (entry.DLysXXfnu() == 1)
                {
                    this.uniqueCount--;
                    this.RemoveRunFonts(entry);
                }
                entry.mpJPpVctP();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Retain(int index)
        {
            SharedString entry = (SharedString) this.entries[index];
            if (entry != null)
            {
                if (entry.DLysXXfnu() == 0)
                {
                    this.uniqueCount++;
                    this.AddRunFonts(entry);
                }
                this.totalCount++;
                entry.Y6ovxwNHk();
            }
            // Reports whether the slot held an entry; a null slot changes no counter.
            return (entry != null);
        }

        public SharedString this[int index]
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Unlike Release and Retain, an out-of-range index yields null here instead of an
                // exception.
                if ((index >= 0) && (index < this.EntryCount()))
                {
                    return (SharedString) this.entries[index];
                }
                return null;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Swap(int oldIndex, int newIndex)
        {
            // Identical indices are a no-op, so the entry is not released and then retained, which
            // would remove and re-add its font references.
            if (oldIndex != newIndex)
            {
                this.Release(oldIndex);
                this.Retain(newIndex);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int WriteTable(BlobList records, uint streamPosition, int maxRecordLength, FontList fonts)
        {
            Blob record = null;
            // result stays 1 unless WriteEntry returns -1, and the offset records are appended
            // after the main ones only while it is 1.
            int result = 1;
            this.isFirstRecord = true;
            this.isFirstExtRecord = true;
            this.extRecords = new BlobList();
            this.extRecord = null;
            this.maxRecordLength = maxRecordLength;
            if (this.EntryCount() > 0)
            {
                // written counts only the strings actually emitted and decides where buckets start
                // in WriteEntry, so skipped entries do not shift the buckets.
                int written = 0;
                for (int i = 0; i < this.EntryCount(); i++)
                {
                    SharedString entry = (SharedString) this.entries[i];
                    if (entry == null)
                    {
                        continue;
                    }
                    // Entries whose ArDXNic6b() is negative are left out of the output.
                    if (entry.ArDXNic6b() >= 0)
                    {
                        result = this.WriteEntry((uint) written, entry, ref record, records, ref streamPosition, fonts);
                        written++;
                    }
                    if (result == -1)
                    {
                        break;
                    }
                }
                // A record is closed by patching the word at offset 2 with its length minus the
                // 4-byte header. A record holding nothing beyond that header is dropped.
                if ((record != null) && (record.DataLength > 4))
                {
                    record.SetWord((ushort) (record.DataLength - 4), 2);
                    records.Append(record);
                }
            }
            if (((result == 1) && (this.extRecord != null)) && (this.extRecord.DataLength > 4))
            {
                this.extRecord.SetWord((ushort) (this.extRecord.DataLength - 4), 2);
                this.extRecords.Append(this.extRecord);
            }
            if (result == 1)
            {
                records.AppendList(this.extRecords);
            }
            this.extRecords = null;
            this.extRecord = null;
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AssignIndices()
        {
            // Example: entries whose DLysXXfnu() values are 2, 0 and 1 receive 0, -1 and 1.
            int nextIndex = 0;
            if (this.EntryCount() > 0)
            {
                for (int i = 0; i < this.EntryCount(); i++)
                {
                    SharedString entry = (SharedString) this.entries[i];
                    if (entry != null)
                    {
                        if (entry.DLysXXfnu() > 0)
                        {
                            entry.VBVnmrEsN(nextIndex);
                            nextIndex++;
                        }
                        else
                        {
                            entry.VBVnmrEsN(-1);
                        }
                    }
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetEntryLength(int index)
        {
            SharedString entry = this[index];
            if (entry == null)
            {
                // A null from the indexer means the index is out of range or the slot is empty.
                throw new Exception("Invalid SST Index");
            }
            return entry.ArDXNic6b();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [SpecialName]
        private int MaxRecordLength() => 
            this.maxRecordLength;

        [MethodImpl(MethodImplOptions.NoInlining)]
        private int AddExtEntry(ref Blob record, BlobList records, uint position, ushort offset)
        {
            if (record == null)
            {
                // The first offset record gets a 6-byte header of type, length placeholder and
                // bucketSize. Every later one gets a 4-byte header.
                record = records.GetBuff((uint) (this.MaxRecordLength() + 4));
                if (this.isFirstExtRecord)
                {
                    record.AddWord(0xff);
                    record.AddWord(0);
                    record.AddWord(this.bucketSize);
                    this.isFirstExtRecord = false;
                }
                else
                {
                    record.AddWord(60);
                    record.AddWord(0);
                }
            }
            // Each entry takes 8 bytes: the stream position, the offset inside the record and a
            // zero word. When these would not fit, the record is closed and the call repeats with
            // a fresh one.
            if ((record.DataLength + 8L) > (this.MaxRecordLength() + 4))
            {
                record.SetWord((ushort) (record.DataLength - 4), 2);
                records.Append(record);
                record = null;
                return this.AddExtEntry(ref record, records, position, offset);
            }
            record.AddLong(position);
            record.AddWord(offset);
            record.AddWord(0);
            return 1;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private int StartRecord(ref Blob record, BlobList records, ref uint position)
        {
            if (record != null)
            {
                // Closes the previous record by writing its payload length at offset 2 before
                // appending it.
                record.SetWord((ushort) (record.DataLength - 4), 2);
                records.Append(record);
            }
            record = records.GetBuff((uint) (this.MaxRecordLength() + 4));
            this.WriteRecordHeader(record, ref this.isFirstRecord);
            // position is the stream offset of the next byte, so the new header's bytes are added
            // to it.
            position += record.DataLength;
            // Returns the free space as MaxRecordLength minus the whole data length, header
            // included. Example: with a limit of 100, a first record holds 12 header bytes and
            // leaves 88, while a later one holds 4 and leaves 96.
            return (int) (this.MaxRecordLength() - record.DataLength);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private int WriteEntry(uint ordinal, SharedString entry, ref Blob record, BlobList records, ref uint position, FontList fonts)
        {
            int space = 0;
            if (record == null)
            {
                space = this.StartRecord(ref record, records, ref position);
            }
            else
            {
                space = (int) (this.MaxRecordLength() - record.DataLength);
            }
            // grbit always has bit 0 set, so every character takes two bytes. Bit 3 is added when
            // the string has runs.
            byte grbit = 1;
            // The 3 header bytes are the 16-bit character count and the flag byte, and a run count
            // adds 2 more.
            int headerLength = 3;
            if (entry.h7sFsI65o() > 0)
            {
                headerLength += 2;
                grbit = (byte) (grbit | 8);
            }
            // The header and at least one two-byte character must share a record, so a new record
            // is started first when they would not fit.
            if (space < (headerLength + 2))
            {
                space = this.StartRecord(ref record, records, ref position);
            }
            // For the first string of each bucket, the offset entry records where that string's
            // header begins, both in the stream and inside the current record.
            if ((ordinal % this.bucketSize) == 0)
            {
                this.AddExtEntry(ref this.extRecord, this.extRecords, position, (ushort) record.DataLength);
            }
            int remaining = entry.cpiuPvPXp().Length;
            // The character count is cast to ushort, so only its low 16 bits are stored.
            record.AddWord((ushort) remaining);
            record.AddByte(grbit);
            if ((grbit & 8) > 0)
            {
                record.AddWord((ushort) entry.h7sFsI65o());
            }
            position += (uint) headerLength;
            space -= headerLength;
            string text = entry.cpiuPvPXp();
            int offset = 0;
            while (remaining > 0)
            {
                // Every continuation record starts with one flag byte before the remaining
                // characters.
                if (offset > 0)
                {
                    record.AddByte((byte) (grbit & 1));
                    position++;
                    space--;
                }
                if (space >= (remaining << (grbit & 1)))
                {
                    if ((grbit & 1) > 0)
                    {
                        record.AddWideString((offset == 0) ? text : text.Substring(offset));
                    }
                    else
                    {
                        record.AddAnsiString((offset == 0) ? text : text.Substring(offset));
                    }
                    position += (uint) (remaining << (grbit & 1));
                    space -= remaining << (grbit & 1);
                    remaining = 0;
                }
                else
                {
                    // Splits only at whole characters, so an odd leftover byte goes unused.
                    // Example: with 7 bytes free and 5 characters left, it writes 3 characters,
                    // opens a new record, writes the flag byte and then the last 2 characters.
                    int chunk = space >> (grbit & 1);
                    if (chunk > 0)
                    {
                        record.AddWideString(text.Substring(offset, chunk));
                        position += (uint) (chunk << (grbit & 1));
                        space -= chunk << (grbit & 1);
                        remaining -= chunk;
                        offset += chunk;
                    }
                    space = this.StartRecord(ref record, records, ref position);
                }
            }
            if ((grbit & 8) > 0)
            {
                int runCount = entry.h7sFsI65o();
                for (int index = 0; index < runCount; index++)
                {
                    // Each run takes 4 bytes, its JJFGBkIeN() value and the font's save index from
                    // fonts. Runs are never split, and a record continued only for runs gets no
                    // flag byte.
                    if (space < 4)
                    {
                        space = this.StartRecord(ref record, records, ref position);
                    }
                    Run run = entry.mYSUx89tp().mgIbhZKtx(index);
                    record.AddWord((ushort) run.JJFGBkIeN());
                    int key = run.NAo9RpBII();
                    int saveIndex = fonts.GetSaveIndex(key);
                    record.AddWord((ushort) saveIndex);
                    space -= 4;
                    position += 4;
                }
            }
            return 1;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private int WriteRecordHeader(Blob record, ref bool isFirst)
        {
            if (isFirst)
            {
                // The first record's header is type 0xfc, a length placeholder patched when the
                // record closes, then totalCount and uniqueCount, for 12 bytes in all. Later
                // records get only the 4-byte type and placeholder.
                record.AddWord(0xfc);
                record.AddWord(0);
                record.AddLong((uint) this.totalCount);
                record.AddLong((uint) this.uniqueCount);
                // isFirst is the field passed by ref, so only the first record of each WriteTable
                // call gets the long header.
                isFirst = false;
            }
            else
            {
                record.AddWord(60);
                record.AddWord(0);
            }
            return 1;
        }
    }
}
