/*
 * Reads a stream of records into a list, replacing any records held before. Records are read until
 * the reader reports the end, and null records are skipped.
 */
using System.Collections.Generic;
using System.IO;

internal sealed class RecordListReader
{
    private List<RecordData> records;

    public RecordListReader()
    {
        SetRecords(new List<RecordData>());
    }

    public List<RecordData> GetRecords()
    {
        return records;
    }

    public void SetRecords(List<RecordData> value)
    {
        records = value;
    }

    public void LoadFile(string path)
    {
        using (FileStream file = File.OpenRead(path))
        {
            LoadStream(file);
        }
    }

    public void LoadStream(Stream stream)
    {
        // A new list is assigned, so a list obtained earlier from GetRecords keeps its old
        // contents.
        SetRecords(new List<RecordData>());
        using (RecordReader reader = new RecordReader(stream))
        {
            while (!reader.AtEnd())
            {
                try
                {
                    RecordData record = reader.ReadRecord();
                    if (record != null)
                    {
                        GetRecords().Add(record);
                    }
                }
                catch (EndOfStreamException)
                {
                    // A truncated last record ends loading quietly and keeps the records read so
                    // far.
                    return;
                }
            }
        }
    }
}
