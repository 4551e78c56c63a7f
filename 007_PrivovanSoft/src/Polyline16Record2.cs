/*
 * Record made of a bounds header, a point count and that many PointEntry values, read in that
 * order.
 */
using System.IO;

[RecordAttribute(y = RecordType.EMR_POLYLINETO16, b = true)]
internal sealed class Polyline16Record2 : RecordBase5 {
	private BoundsRecord2 header;

	private uint count;

	private PointEntry[] points;

	public Polyline16Record2() {
		Header(new BoundsRecord2());
	}

	public BoundsRecord2 Header() {
		return header;
	}

	public void Header(BoundsRecord2 value) {
		header = value;
	}

	public uint Count() {
		return count;
	}

	public void Count(uint value) {
		count = value;
	}

	public PointEntry[] Points() {
		return points;
	}

	public void Points(PointEntry[] value) {
		points = value;
	}

	public override void ReadFields(BinaryReader reader) {
		Header().ReadFrom(reader);
		Count(reader.ReadUInt32());
		Stream stream = reader.BaseStream;
		// On seekable streams the count is checked against the remaining bytes, at four per point,
		// before anything is allocated, so a corrupt count fails fast. With 100 bytes left, 25
		// points are allowed and 26 throws EndOfStreamException. Non-seekable streams skip the
		// check.
		if (stream.CanSeek && Count() > (stream.Length - stream.Position) / 4) {
			throw new EndOfStreamException();
		}
		Points(new PointEntry[(int)Count()]);
		for (int i = 0; i < Count(); i++) {
			Points()[i] = new PointEntry();
			Points()[i].ReadFrom(reader);
		}
	}
}
