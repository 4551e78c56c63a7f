/*
 * Holds a compound document's sector allocation table as a flat list of ints, one per sector, and
 * keeps it in step with the owning document's sectors, MSAT and header. Read loads the entries
 * from the SAT sectors listed in the MSAT, and Create starts a table with one fresh SAT sector.
 * AddDataSector and AddMSATSector allocate sectors through the document and append their entries.
 * AddEntry adds another SAT sector whenever the entries outgrow the room the existing ones give.
 * Flush writes one sector's slice of entries back to disk.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;

namespace cyvera.CompoundDocument
{
	public class SectorAllocationTable : ISAT
	{
		private ArrayList FATValues;

		private CompoundDoc FDoc;

		/// <summary>
		/// Entries the counted SAT sectors can hold; AddEntry compares Count against it to decide
		/// when to grow.
		/// </summary>
		private int FEntryCount;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public SectorAllocationTable(CompoundDoc Doc)
		{
			RuntimeInitializer.Initialize();
			FDoc = Doc;
			FATValues = new ArrayList();
			FEntryCount = 0;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ReadTable()
		{
			// When the check fails the table stays empty and FEntryCount stays zero.
			if (!RuntimeCheck.IsValid(2884))
			{
				return;
			}
			// Four bytes per entry, so 512-byte sectors hold 128 entries.
			int entriesPerSector = FDoc.SectorSize >> 2;
			FEntryCount = (int)Math.Min((long)FDoc.DocHeader.NumberSectors_SAT * entriesPerSector, int.MaxValue);
			int num = entriesPerSector - 1;
			int num2 = FDoc.MSAT.Count;
			long capacity = Math.Min((long)FDoc.DocHeader.NumberSectors_SAT, num2) * entriesPerSector;
			FATValues = new ArrayList((int)Math.Max(0L, Math.Min(capacity, int.MaxValue)));
			for (int i = 0; i < num2; i++)
			{
				int num3 = FDoc.MSAT[i];
				// The first 109 MSAT positions are always read; past them, a position whose offset
				// from 109 has all bits of num set is skipped, e.g. with 128 entries, i = 236
				// gives 127 and is skipped while i = 235 is read.
				if (i < 109 || (i - 109 & num) != num)
				{
					int[] value = FDoc.ReadSATSector(num3);
					// Sectors are appended in MSAT order, so the k-th sector read supplies entries
					// from k*entriesPerSector on.
					FATValues.AddRange(value);
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static SectorAllocationTable Read(CompoundDoc Doc)
		{
			SectorAllocationTable sectorAllocationTable = new SectorAllocationTable(Doc);
			sectorAllocationTable.ReadTable();
			return sectorAllocationTable;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static SectorAllocationTable Create(CompoundDoc Doc)
		{
			SectorAllocationTable sectorAllocationTable = new SectorAllocationTable(Doc);
			sectorAllocationTable.AddSATSector();
			return sectorAllocationTable;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void AddSATSector()
		{
			// The entry -3 is added directly rather than through AddEntry, so the growth check is
			// not re-entered; Flush writes only to sectors marked -3.
			int num = FDoc.AddSector(-1);
			FATValues.Add(-3);
			FEntryCount += FDoc.SectorSize >> 2;
			FDoc.MSAT.Add(num);
			FDoc.DocHeader.NumberSectors_SAT++;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private int AddEntry(int Value)
		{
			int result = FATValues.Add(Value);
			// With 128 entries per sector, adding the 129th entry adds a SAT sector, whose own -3
			// entry becomes the 130th.
			if (FEntryCount < Count)
			{
				AddSATSector();
			}
			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public int AddMSATSector()
		{
			int num = FDoc.AddSector(-1);
			AddEntry(-4);
			return num;
		}


		public int this[int Index]
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return (int)FATValues[Index];
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				FATValues[Index] = value;
			}
		}

		public int Count
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return FATValues.Count;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public SIDChain GetSIDChain(int StartSID)
		{
			return SIDChain.GetSIDChain(this, StartSID);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public int AddDataSector(int LastSID, int DefaultFillValue)
		{
			int num = FDoc.AddSector(DefaultFillValue);
			// The new sector starts as -2 and is overwritten with the next sector number if a
			// later call passes it as LastSID; a negative LastSID starts a new chain.
			AddEntry(-2);
			if (LastSID >= 0)
			{
				this[LastSID] = num;
			}
			return num;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Flush(int sid, int index)
		{
			if (!RuntimeCheck.IsValid(2888))
			{
				return;
			}
			// -1 is ignored, any other SID outside the table throws, and an entry not marked -3 is
			// skipped.
			if (sid == -1)
			{
				return;
			}
			if (sid >= 0 && sid < Count)
			{
				if ((int)FATValues[sid] != -3)
				{
					return;
				}
			}
			else
			{
				throw new Exception(string.Format("Invalid SID = {0} in MSAT", sid));
			}
			int num = FDoc.SectorSize >> 2;
			int num2 = num;
			int num3 = index * num;
			int[] array = new int[num];
			// The last slice may be short, e.g. 128 per sector, Count 300, index 2 gives start 256
			// and 44 entries; a slice past the end writes nothing.
			if (Count < num3 + num2)
			{
				num2 = Count - num3;
			}
			if (num2 > 0)
			{
				FATValues.CopyTo(num3, array, 0, num2);
				FDoc.WriteSATSector(sid, array, 0, num2);
			}
		}
	}
}
