/*
 * Record made of three positions. The constructor fills each position with a fresh default, so the
 * getters return a value before ReadFrom runs. ReadFrom then replaces all three, reading first,
 * second and third in that order.
 */
using System.IO;

[OptionAttribute(Priority = 36)]
internal sealed class RecordHeader7 : RecordBase2 {
	Position3 first;
	Position3 second;
	Position3 third;

	public RecordHeader7 () {
		First(new Position3());
		Second(new Position3());
		Third(new Position3());
	}

	public Position3 First () {
		return first;
	}

	public void First (Position3 value) {
		first = value;
	}

	public Position3 Second () {
		return second;
	}

	public void Second (Position3 value) {
		second = value;
	}

	public Position3 Third () {
		return third;
	}

	public void Third (Position3 value) {
		third = value;
	}

	public override void ReadFrom (BinaryReader reader) {
		First(StreamSkipper.Read<Position3>(reader));
		Second(StreamSkipper.Read<Position3>(reader));
		Third(StreamSkipper.Read<Position3>(reader));
	}
}
