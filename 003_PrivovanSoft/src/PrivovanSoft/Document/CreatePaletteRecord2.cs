/*
 * Reads the body of an EMF create-palette record. The constructor installs an empty EntryTable so
 * that ReadFields can first read a 32-bit word count and then let the table read its own items
 * from the same reader.
 */
using System.IO;

namespace PrivovanSoft.Document
{
	[EmfRecord(y = EmfRecordType.EMR_CREATEPALETTE, b = true)]
	internal sealed class CreatePaletteRecord2 : EmfRecordBase
	{
		public CreatePaletteRecord2()
		{
			// ReadFields calls ReadItems on this payload, so a table has to exist before reading
			// starts.
			this.SetPayload(new EntryTable());
		}

		public uint WordCount()
		{
			return this.wordCount;
		}

		public void WordCount(uint value)
		{
			this.wordCount = value;
		}

		public EntryTable GetPayload()
		{
			return this.payload;
		}

		public void SetPayload(EntryTable value)
		{
			this.payload = value;
		}

		public override void ReadFields(BinaryReader reader)
		{
			// The count is only stored; ReadItems is not given it here.
			this.WordCount(reader.ReadUInt32());
			this.GetPayload().ReadItems(reader);
		}

		private uint wordCount;

		private EntryTable payload;
	}
}
