/*
 * Reads a section made of a RecordHeader6 followed by as many BoundsRecord2 entries as the
 * header's third value gives.
 */
using System.IO;
[Option(Enabled = true)]
internal sealed class SectionRecord : RecordBase2 {
	private RecordHeader6 header;
	private BoundsRecord2[] entries;
	public SectionRecord() {
		this.Header(new RecordHeader6());
	}
	public RecordHeader6 Header() {
		return this.header;
	}
	public void Header(RecordHeader6 value) {
		this.header = value;
	}
	public BoundsRecord2[] Entries() {
		return this.entries;
	}
	public void Entries(BoundsRecord2[] value) {
		this.entries = value;
	}
	public override void ReadFrom(BinaryReader reader) {
		this.Header().ReadFrom(reader);
		// A count of zero leaves Entries null instead of empty. Otherwise each entry is read in
		// order straight after the header.
		if (this.Header().GetThirdValue() != 0u) {
			this.Entries(new BoundsRecord2[(int)this.Header().GetThirdValue()]);
			for (int index = 0; index < this.Header().GetThirdValue(); index++) {
				this.Entries()[index] = new BoundsRecord2();
				this.Entries()[index].ReadFrom(reader);
			}
		}
	}
}
