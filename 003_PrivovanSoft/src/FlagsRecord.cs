using System.IO;

/// <summary>
/// The EMR_DELETECOLORSPACE record deletes a color space object from the current color space table in the enhanced metafile.
/// </summary>
[EmfRecordAttribute(Type = EmfRecordType.EMR_DELETECOLORSPACE, Size = 12U)]
internal sealed class FlagsRecord : EmfRecordBase
{
    private uint colorSpaceHandle;
    /// <summary>
    /// An unsigned integer that specifies an integer handle (_IhCS) that identifies the color space in the color space table to be deleted.
    /// </summary>
    public uint WordCount()
    {
        return this.colorSpaceHandle;
    }

    /// <summary>
    /// An unsigned integer that specifies an integer handle (_IhCS) that identifies the color space in the color space table to be deleted.
    /// </summary>
    public void WordCount(uint value)
    {
        this.colorSpaceHandle = value;
    }

    #region ReadFields

    public override void ReadFields(BinaryReader reader)
    {
        // The handle is the only field read after the record header.
        this.WordCount(reader.ReadUInt32());
    }
    #endregion
}
