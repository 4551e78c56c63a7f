/*
 * Reads one brush-creation record: a 32-bit unsigned brush index, then the fields that LogBrush
 * reads for itself.
 */
using System;
using System.IO;

[RecordAttribute(Type = RecordType.EMR_CREATEBRUSHINDIRECT, Size = 24)]
internal sealed class CreateBrushIndirectRecord : RecordBase5
{
    private uint brushIndex;
    
    private LogBrush logBrush;
    
    public CreateBrushIndirectRecord()
    {
        this.SetLogBrush(new LogBrush());
    }
    
    public uint GetBrushIndex()
    {
        return this.brushIndex;
    }
    
    public void SetBrushIndex(uint value)
    {
        this.brushIndex = value;
    }
    
    public LogBrush GetLogBrush()
    {
        return this.logBrush;
    }
    
    public void SetLogBrush(LogBrush value)
    {
        this.logBrush = value;
    }
    
    public override void ReadFromStream(BinaryReader reader)
    {
        // The index is read first, then LogBrush's fields; the constructor's LogBrush gives this
        // call an object to fill.
        this.SetBrushIndex(reader.ReadUInt32());
        this.GetLogBrush().ReadFrom(reader);
    }
}
