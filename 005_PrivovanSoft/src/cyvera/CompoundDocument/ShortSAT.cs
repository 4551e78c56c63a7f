/*
 * Keeps the short-sector allocation table as a list of ints, one per short sector, each holding
 * the next short sector's ID in its chain, with -2 ending a chain. Read loads the table from an
 * internal stream that starts at the header's FirstSID_SSAT, while Create starts with an empty
 * table on a new internal stream. AddDataSector asks the document for a short sector and links it
 * into a chain. Flush writes the whole list back from position 0.
 */
using System;
using System.IO;
using System.Collections;

namespace cyvera.CompoundDocument
{
    public class ShortSAT : ISAT
	{
		private ArrayList mvSSAT;
        private CompoundDoc mDoc;
        private InternalStream mStreamSSAT;

        public ShortSAT(CompoundDoc Doc)
		{
			mDoc = Doc;
			mvSSAT = new ArrayList();
		}

		private void Read()
		{
            mStreamSSAT = new InternalStream(mDoc, mDoc.DocHeader.FirstSID_SSAT, -1);
            BinaryReader reader = new BinaryReader(mStreamSSAT);
			// Each entry is a 4-byte Int32, so capacity is divided by 4: a 512-byte capacity gives
			// 128 entries, and trailing bytes short of 4 are ignored.
			int count = (int)(mStreamSSAT.Capacity >> 2);
			mvSSAT = new ArrayList(count);
			for (int cpt = 0; cpt < count; cpt++)
				mvSSAT.Add(reader.ReadInt32());
		}

        public static ShortSAT Read(CompoundDoc Doc)
        {
            ShortSAT SSAT = new ShortSAT(Doc);
            SSAT.Read();
            return SSAT;
        }

        public static ShortSAT Create(CompoundDoc Doc)
        {
            return new ShortSAT(Doc) { mStreamSSAT = new InternalStream(Doc, -1) };
        }

		public int this[int Index]
		{
			get { return (int)mvSSAT[Index]; }
			set { mvSSAT[Index] = value; }
		}

        public int Count { get { return mvSSAT.Count; } }

		public void Flush()
		{
			// An empty table writes nothing, but a stream that can't be written always throws.
			if (mStreamSSAT.CanWrite)
            {
                if (Count > 0)
                {
                    BinaryWriter writer = new BinaryWriter(mStreamSSAT);
                    mStreamSSAT.Position = 0;
                    for (int cpt = 0; cpt < Count; cpt++)
                        writer.Write(this[cpt]);
                }
            }
            else
                throw new Exception("Can't write to read-only stream");
		}

        public SIDChain GetSIDChain(int StartSID)
        {
            return SIDChain.GetSIDChain(this, StartSID);
        }

		public int AddDataSector(int LastSID)
		{
			int newSSID = mDoc.AddShortSector(0);
            mvSSAT.Add(-2); // end of chain
			// A negative LastSID starts a new chain; otherwise the old tail's entry is overwritten
			// with the new ID, so the chain stays linked.
			if (LastSID >= 0)
				this[LastSID] = newSSID;
			return newSSID;
		}

        public int FirstSID_SSAT { get { return mStreamSSAT.FirstSID; } }

        public int NumberSectorsSSAT { get { return mStreamSSAT.NumberOfSectors; } }
    }
}
