/// <summary>
/// The EMR_RESTOREDC record restores the device context to a state that was saved previously.
/// </summary>
[Record(y = RecordType.EMR_RESTOREDC, U = 0xc)]
internal sealed class RestoreDcRecord : RecordBase5
{
    /// <summary>
    /// Signed and relative: the sign of this value is part of the path to the saved state.
    /// </summary>
    private int savedStateIndex;

    /// <summary>
    /// Initializes a new instance of the <see cref="RestoreDcRecord"/> class.
    /// </summary>
    public RestoreDcRecord()
    {
    }

    /// <summary>
    /// Gets a signed integer that represents a relative path to a specific state that was saved previously.
    /// </summary>
    public int SavedStateIndex()
    {
        return savedStateIndex;
    }

    /// <summary>
    /// Sets a signed integer that represents a relative path to a specific state that was saved previously.
    /// </summary>
    public void SetSavedStateIndex(int value)
    {
        savedStateIndex = value;
    }

    /// <inheritdoc/>
    public override void ReadPayload(System.IO.BinaryReader reader)
    {
        // The whole payload is one signed 32-bit value; the record's fixed size covers it.
        SetSavedStateIndex(reader.ReadInt32());
    }
}
