/*
 * Holds one EMR_POLYTEXTOUTW metafile record: a bounds header, a graphics mode, x and y scale
 * factors, and a list of text records, with a get/set method pair for each. Read fills these from
 * a BinaryReader in that fixed order.
 */
using System;
using System.CodeDom;
using System.Collections.Generic;
using System.IO;
using System.Security.Permissions;
using Microsoft.Win32.SafeHandles;

[RecordAttribute(Type = RecordType.EMR_POLYTEXTOUTW, UseCopyHelper = true)]
internal sealed class ItemListRecord : RecordBase5
{
    #region Fields
    private BoundsRecord2 header;
    private GraphicsMode kind;
    private float scaleX;
    private float scaleY;
    /// <summary>
    /// Set from the stream by Read; setting Items does not change it.
    /// </summary>
    private uint count;
    private TextRecord[] items;
    #endregion
    #region Properties
    public ItemListRecord()
    {
        // The header is created here because Read fills the existing header in place rather than
        // creating one.
        this.Header(new BoundsRecord2());
    }
    public BoundsRecord2 Header()
    {
        return this.header;
    }
    public void Header(BoundsRecord2 value)
    {
        this.header = value;
    }

    public GraphicsMode Kind()
    {
        return this.kind;
    }
    public void Kind(GraphicsMode value)
    {
        this.kind = value;
    }

    public float ScaleX()
    {
        return this.scaleX;
    }
    public void ScaleX(float value)
    {
        this.scaleX = value;
    }

    public float ScaleY()
    {
        return this.scaleY;
    }
    public void ScaleY(float value)
    {
        this.scaleY = value;
    }

    public uint Count()
    {
        return this.count;
    }
    public void Count(uint value)
    {
        this.count = value;
    }

    public TextRecord[] Items()
    {
        return this.items;
    }
    public void Items(TextRecord[] value)
    {
        this.items = value;
    }
    #endregion
    #region Public
    /// <summary>
    /// The order is fixed: header, mode as a 32-bit value, two floats, a 32-bit count, and then the
    /// items, each read right after the one before it.
    /// </summary>
    public override void Read(BinaryReader reader)
    {
        this.Header().ReadFrom(reader);
        this.Kind((GraphicsMode)reader.ReadUInt32());
        this.ScaleX(reader.ReadSingle());
        this.ScaleY(reader.ReadSingle());
        this.Count(reader.ReadUInt32());
        List<TextRecord> records = new List<TextRecord>();
        // A count of 0 reads nothing more and leaves an empty array.
        for (long i = 0; i < this.Count(); i++)
        {
            TextRecord record = new TextRecord();
            record.ReadFrom(reader);
            records.Add(record);
        }
        this.Items(records.ToArray());
    }
    #endregion
}
