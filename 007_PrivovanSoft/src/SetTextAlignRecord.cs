using System.IO;

/// <summary>
/// Represents the EMR_SETTEXTALIGN record that specifies text-alignment.
/// </summary>
[Record(EmfRecordType = RecordType.EMR_SETTEXTALIGN, MinimumRecordSize = 12)]
internal sealed class SetTextAlignRecord : RecordBase5
{
	TextAlignFlags textAlignment;

	/// <summary>
	/// Gets the text-alignment.
	/// </summary>
	public TextAlignFlags GetTextAlignment() => textAlignment;

    /// <summary>
    /// Sets the text-alignment.
    /// </summary>
    public void SetTextAlignment(TextAlignFlags value) => textAlignment = value;

    /// <inheritdoc />
    public override void ReadPayload(BinaryReader br)
    {
        // Payload is one 32-bit alignment value; the 12-byte minimum covers it plus the record
        // header.
        SetTextAlignment((TextAlignFlags)br.ReadUInt32());
    }
}
