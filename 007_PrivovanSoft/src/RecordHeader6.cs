/*
 * Holds a record of four unsigned 32-bit values followed by a BoundsRecord2 payload, filled in
 * that order from a binary stream.
 */
using System.IO;

[Option(Priority = 32)]
internal sealed class RecordHeader6 : RecordBase2 {
    private uint firstValue;

    private uint secondValue;

    private uint thirdValue;

    private uint fourthValue;

    private BoundsRecord2 payload;

    public uint GetFirstValue() {
		return firstValue;
	}

	public void SetFirstValue(uint value) {
		firstValue = value;
	}

	public uint GetSecondValue() {
		return secondValue;
	}

	public void SetSecondValue(uint value) {
		secondValue = value;
	}

	public uint GetThirdValue() {
		return thirdValue;
	}

	public void SetThirdValue(uint value) {
		thirdValue = value;
	}

	public uint GetFourthValue() {
		return fourthValue;
	}

	public void SetFourthValue(uint value) {
		fourthValue = value;
	}

	public BoundsRecord2 GetPayload() {
		return this.payload;
	}

	public void SetPayload(BoundsRecord2 value) {
		this.payload = value;
	}

    /// <summary>
    /// The payload exists from construction, so ReadFrom can delegate to it unless SetPayload(null)
    /// was called.
    /// </summary>
    public RecordHeader6() {
        SetPayload(new BoundsRecord2());
    }

    /// <summary>
    /// Reads 16 bytes as four little-endian uint32 values in field order, then lets the payload
    /// consume its own bytes; the reader must be at the start of the record.
    /// </summary>
    public override void ReadFrom(BinaryReader reader) {
        SetFirstValue(reader.ReadUInt32());
        SetSecondValue(reader.ReadUInt32());
        SetThirdValue(reader.ReadUInt32());
        SetFourthValue(reader.ReadUInt32());
        GetPayload().ReadFrom(reader);
    }
}
