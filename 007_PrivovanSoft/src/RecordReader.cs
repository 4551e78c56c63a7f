/*
 * Reads a binary record stream: the first ReadRecord call parses a 4-byte signature and an
 * ImageHeader2, and each later call parses one typed record.
 */
using System;
using System.IO;

internal sealed class RecordReader : IDisposable
{
	public RecordReader( Stream input )
	{
		source = input;
		Reader = new BinaryReader( source );
	}
	
	private Stream source;
	private bool hasHeader = false;
	
	public bool HasHeader()
	{
		return hasHeader;
	}
	
	protected void HasHeader(bool value)
	{
		hasHeader = value;
	}
	
	public bool HeaderRead()
	{
		return FirstRecordReaded;
	}
	
	protected void HeaderRead(bool value)
	{
		FirstRecordReaded = value;
	}
	
	public bool AtEnd()
	{
		return source.Length == source.Position;
	}

    public RecordData ReadRecord()
    {
        byte[] sgnValue;
        if (!FirstRecordReaded )
        {
            FirstRecordReaded = true;
            sgnValue = Reader.ReadBytes( 4 );
            if( sgnValue[0] != 1 && sgnValue[1]!=0 && sgnValue[2] !=0 && sgnValue[3] !=0 )
            {
                throw new ParseException2(EmbeddedStrings.GetString(-1351971829));
            }
            ImageHeader2 rec = new ImageHeader2();
            rec.ReadFrom( Reader );
            return rec;
        }
        RecordType sgn;
        uint version;
        RecordBase5 ccfRec;
        long pos;
        long delta;
        pos = Reader.BaseStream.Position;
        uint sgnRaw = Reader.ReadUInt32();
        version = Reader.ReadUInt32();
        sgn = (RecordType)sgnRaw;
        ccfRec = RecordFactory.Z( sgn ) as RecordBase5;
        // When the RecordFactory.Z result is not a RecordBase5, a RawPayloadChunk tagged with sgn
        // takes its place.
        if( ccfRec == null )
        {
            ccfRec = new RawPayloadChunk();
            ccfRec.Z( sgn );
        }
        ccfRec.Z( version );
        ccfRec.ReadContent( Reader );
        delta = Reader.BaseStream.Position - pos;
        // The second uint32 acts as the record's total length, counted from pos before both header
        // words; if header and content consume 28 of 40 bytes, 12 are skipped, and overlong reads
        // skip nothing.
        long alignCount = version - delta;
        if( alignCount > 0 ) {
            StreamSkipper.Z( Reader, (int)alignCount );
        }

        return ccfRec;
    }


    /// <summary>
    /// Closing the BinaryReader also closes the source stream, since it was created without
    /// leaveOpen.
    /// </summary>
    public void Dispose()
    {
        if (Reader != null)
        {
            Reader.Close();
            Reader = null;
        }
    }

    private bool FirstRecordReaded = false;
    private BinaryReader Reader;
}
