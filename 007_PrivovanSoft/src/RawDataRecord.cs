/*
 * Record whose body is kept as raw bytes.
 */
using System.IO;

internal sealed class RawDataRecord : BinaryRecord6
{
    public RawDataRecord()
    {
    }

    public byte[] RawData { get; set; }

    public override void ReadFields(BinaryReader reader)
    {
        // Reads Size() minus 6 bytes, e.g. a Size of 20 gives 14. At 6 or below, RawData is left
        // as it was.
        int count = (int)Size() - 6;
        if (count > 0)
        {
            RawData = reader.ReadBytes(count);
        }
    }
}
