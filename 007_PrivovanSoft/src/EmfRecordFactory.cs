/*
 * Builds record objects for a binary metafile format, either one record picked by its type key
 * through reflection or a fixed sample sequence of records collected in a PathBuilder.
 * CreateDefaultRecords appends every record to the single builder.Commands list, so the order of
 * its steps is the order of the output records, ending with a terminator. DescribeBytes and
 * GetWindows1252 are standalone helpers.
 */
using System;
using System.Collections.Generic;
using System.Text;
using SkiaSharp;

internal sealed class EmfRecordFactory
{
    public EmfRecordFactory()
    {
    }

    /// <summary>
    /// Scans every type in this assembly on each call, and returns a new instance of the first
    /// BinaryRecord4 subtype whose RecordAttribute2 carries the given key. When several types share
    /// a key, the one GetTypes lists first wins. Returns null when no type matches.
    /// </summary>
    public static BinaryRecord4 CreateByKey(MetaRecordType key)
    {
        foreach (Type type in typeof(EmfRecordFactory).Assembly.GetTypes())
        {
            if (typeof(BinaryRecord4).IsAssignableFrom(type))
            {
                RecordAttribute2 attribute = Attribute.GetCustomAttribute(type, typeof(RecordAttribute2)) as RecordAttribute2;
                if (attribute != null && attribute.RecordType == key)
                {
                    // Activator.CreateInstance(Type) needs a parameterless constructor on the
                    // matched type.
                    return Activator.CreateInstance(type) as BinaryRecord4;
                }
            }
        }
        return null;
    }

    public static Encoding GetWindows1252()
    {
        return Encoding.GetEncoding(1252);
    }

    public static PathBuilder CreateDefaultRecords()
    {
        PathBuilder builder = new PathBuilder();
        // Clears any records the new builder may already hold, so the sequence below starts with
        // the header.
        builder.Commands.Clear();
        // headerList and the later list variables all refer to builder.Commands, so each Add
        // appends to the same list.
        List<BinaryRecord4> headerList = builder.Commands;
        MetafileHeader header = new MetafileHeader();
        header.Type = MetafileStorage.MEMORYMETAFILE;
        header.HeaderSize = 9;
        header.Version = 768;
        header.Size = 54u;
        header.NumberOfObjects = 2;
        header.MaxRecord = 12u;
        header.NumberOfParameters = 0;
        headerList.Add(header);
        List<BinaryRecord4> penList = builder.Commands;
        PenRecord2 pen = new PenRecord2();
        pen.SetStyle(PenStyle.PS_DASHDOTDOT);
        pen.SetWidth(new SKPoint(0f, 0f));
        pen.SetColor(SKColors.Black);
        penList.Add(pen);
        List<BinaryRecord4> selectPenList = builder.Commands;
        WordRecord selectPen = new WordRecord();
        // The two select records carry 0 and 1, the same order in which the pen and then the brush
        // are appended.
        selectPen.SetWord(0);
        selectPenList.Add(selectPen);
        List<BinaryRecord4> brushList = builder.Commands;
        BrushRecord brush = new BrushRecord();
        brush.SetBrushStyle(BrushStyle.BS_HATCHED);
        brush.SetColor(new SKColor(255, 0, 255));
        brush.SetHatchStyle(HatchStyle.HS_CROSS);
        brushList.Add(brush);
        List<BinaryRecord4> selectBrushList = builder.Commands;
        WordRecord selectBrush = new WordRecord();
        selectBrush.SetWord(1);
        selectBrushList.Add(selectBrush);
        List<BinaryRecord4> rectList = builder.Commands;
        RectRecord rect = new RectRecord();
        rect.Bottom = 70;
        rect.Right = 150;
        rect.Top = 0;
        rect.Left = 0;
        rectList.Add(rect);
        List<BinaryRecord4> textList = builder.Commands;
        TextOutRecord textOut = new TextOutRecord();
        textOut.ByteCount = 12;
        textOut.Text = EmbeddedStrings.GetString(-1351791398);
        textOut.Y = 10;
        textOut.X = 10;
        textList.Add(textOut);
        // The terminator must stay last because every earlier record is appended before it.
        builder.Commands.Add(new TerminatorRecord());
        return builder;
    }

    /// <summary>
    /// For null input returns one fixed text. Otherwise returns the byte count placed between two
    /// fixed texts.
    /// </summary>
    public static string DescribeBytes(byte[] bytes)
    {
        if (bytes != null)
        {
            return EmbeddedStrings.GetString(-1351971817) + bytes.Length.ToString() + EmbeddedStrings.GetString(-1352013745);
        }
        return EmbeddedStrings.GetString(-1352035380);
    }
}
