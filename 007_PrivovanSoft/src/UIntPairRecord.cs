using System.IO;

/// <summary>
/// Contains two unsigned 32-bit values.
/// </summary>
[Option(Priority = 8)]
internal sealed class UIntPairRecord : RecordBase2
{
    /// <summary>
    /// The first component.
    /// </summary>
    private uint firstValue;

    /// <summary>
    /// The second component.
    /// </summary>
    private uint secondValue;

    /// <summary>
    /// Initializes a new instance of this type.
    /// </summary>
    public UIntPairRecord() { }

    /// <summary>
    /// Gets or sets the value of the first component.
    /// </summary>
    public uint FirstValue() { return firstValue; }
    /// <summary>
    /// Any uint is accepted; no range is checked.
    /// </summary>
    public void SetFirstValue(uint value) { firstValue = value; }

    /// <summary>
    /// Gets or sets the value of the second component.
    /// </summary>
    public uint SecondValue2() { return secondValue; }
    public void SetSecondValue(uint value) { secondValue = value; }

    /// <summary>
    /// Assigns this instance the values read from the specified reader.
    /// </summary>
    /// <param name="reader">A reader positioned at the binary representation of this record.</param>
    public override void ReadFrom(BinaryReader reader)
    {
        // Reads eight bytes: the first 32-bit value and then the second, both in BinaryReader's
        // little-endian order. Fewer bytes cause an end-of-stream exception.
        this.SetFirstValue(reader.ReadUInt32());
        this.SetSecondValue(reader.ReadUInt32());
    }
}
