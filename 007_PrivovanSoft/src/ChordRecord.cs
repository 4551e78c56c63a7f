/*
 * Chord record holding a bounds header and two Int32 pairs. The constructor allocates all three so
 * that ReadFields can fill them in place.
 */
using System.IO;

[RecordAttribute(y = RecordType.EMR_CHORD, b = true)]
internal sealed class ChordRecord : RecordBase5 {
	private BoundsRecord2 header;

	private Int32PairRecord start;

	private Int32PairRecord end;

	public ChordRecord() {
		Header(new BoundsRecord2());
		Start(new Int32PairRecord());
		End(new Int32PairRecord());
	}

	public BoundsRecord2 Header() {
		return header;
	}

	public void Header(BoundsRecord2 value) {
		header = value;
	}

	public Int32PairRecord Start() {
		return start;
	}

	public void Start(Int32PairRecord value) {
		start = value;
	}

	public Int32PairRecord End() {
		return end;
	}

	public void End(Int32PairRecord value) {
		end = value;
	}

	/// <summary>
	/// Order matters: the bounds header comes first, then start, then end, each consuming its bytes
	/// from the same reader.
	/// </summary>
	public override void ReadFields(BinaryReader reader) {
		Header().ReadFrom(reader);
		Start().ReadFrom(reader);
		End().ReadFrom(reader);
	}
}
