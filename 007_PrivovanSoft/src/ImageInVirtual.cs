/*
 * Groups several unrelated helpers: a text exporter, margin values, a stretch-blit metafile
 * record, an image component upsampler, a row/column filter grid parsed from arguments, a font
 * subsetter cache, small templates and defaults, a composite name and a weighted threshold series.
 * In the upsampler, the constructor picks one expansion mode per color component. Process then
 * resets the row counters. Each ProcessBatch call upsamples a row group only when the previous
 * group is used up, then hands the component buffers to the context's color converter. The
 * stretch-blit record keeps its read and write field orders in step, and either order changes with
 * whether a bitmap is present.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

/// <summary>
/// Writes a document's whole range as plain text, using the line ending, preamble, separator and
/// terminator taken from the handler.
/// </summary>
internal sealed class TextReportExporter : IStreamSerializer
{
    public TextReportExporter()
    {
    }
    public void Save(DocumentModel document, Stream stream, FileHandler handler)
    {
        // The handler must be a TextFileOptions; any other FileHandler makes this cast throw
        // InvalidCastException.
        TextFileOptions options = (TextFileOptions)handler;
        document.EnumerateElementsFiltered(false);
        // The writer is flushed but never disposed, so the caller's stream stays open and remains
        // the caller's to close.
        StreamWriter streamWriter = new StreamWriter(stream, options.GetSourcePath());
        // The document is cast to TreeNode2 to reach Range(); a document of any other type throws
        // InvalidCastException here.
        streamWriter.Write(((TreeNode2)document).Range().ToText(options.LineEnding(), options.Preamble(), options.Separator(), options.Terminator(), false, false, false, false));
        // Flush is needed because StreamWriter buffers text, and nothing else here pushes that
        // text into the stream.
        streamWriter.Flush();
    }
}
/// <summary>
/// Holds four margin values that are fixed at construction; the constructor takes them in left,
/// top, right, bottom order, which differs from the field order.
/// </summary>
internal sealed class Margins2 : ModelBase
{
    private double left;
    private double bottom;
    private double top;
    private double right;
    internal Margins2(double left, double top, double right, double bottom)
    {
        this.left = left;
        this.top = top;
        this.right = right;
        this.bottom = bottom;
    }
    public double Left()
    {
        return this.left;
    }
    public double Bottom()
    {
        return this.bottom;
    }
    public double Top()
    {
        return this.top;
    }
    public double Right()
    {
        return this.right;
    }
    public override ScopeKind Kind
    {
        get
        {
            return ScopeKind.Margins;
        }
    }
    /// <summary>
    /// Passes the values back in constructor order (left, top, right, bottom) so the copy matches
    /// the original.
    /// </summary>
    internal override ModelBase Clone()
    {
        return new Margins2(this.Left(), this.Top(), this.Right(), this.Bottom());
    }
}
/// <summary>
/// Stretch-blit metafile record whose field layout depends on whether a bitmap is present, both
/// when reading and when writing.
/// </summary>
[RecordAttribute2(RecordType = MetaRecordType.META_STRETCHBLT, IsCompact = true)]
internal sealed class StretchBltRecord : BinaryRecord6
{
    private RasterOperation rasterOperation;
    private short sourceHeight;
    private short sourceWidth;
    private short sourceY;
    private short sourceX;
    private short destHeight;
    private short destWidth;
    private short destY;
    private short destX;
    private BoundsRecord3 bitmap;
    public StretchBltRecord()
    {
    }
    public RasterOperation RasterOperation()
    {
        return this.rasterOperation;
    }
    public void RasterOperation(RasterOperation value)
    {
        this.rasterOperation = value;
    }
    public short SourceHeight()
    {
        return this.sourceHeight;
    }
    public void SourceHeight(short value)
    {
        this.sourceHeight = value;
    }
    public short SourceWidth()
    {
        return this.sourceWidth;
    }
    public void SourceWidth(short value)
    {
        this.sourceWidth = value;
    }
    public short SourceY()
    {
        return this.sourceY;
    }
    public void SourceY(short value)
    {
        this.sourceY = value;
    }
    public short SourceX()
    {
        return this.sourceX;
    }
    public void SourceX(short value)
    {
        this.sourceX = value;
    }
    public short DestHeight()
    {
        return this.destHeight;
    }
    public void DestHeight(short value)
    {
        this.destHeight = value;
    }
    public short DestWidth()
    {
        return this.destWidth;
    }
    public void DestWidth(short value)
    {
        this.destWidth = value;
    }
    public short DestY()
    {
        return this.destY;
    }
    public void DestY(short value)
    {
        this.destY = value;
    }
    public short DestX()
    {
        return this.destX;
    }
    public void DestX(short value)
    {
        this.destX = value;
    }
    public BoundsRecord3 Bitmap()
    {
        return this.bitmap;
    }
    public void Bitmap(BoundsRecord3 value)
    {
        this.bitmap = value;
    }
    public override void ReadFields(BinaryReader reader)
    {
        // A record whose type is 24 carries no source size and no bitmap, and has an extra 16-bit
        // word after SourceX instead.
        bool withoutBitmap = base.Type() == 24u;
        // This order must match WriteFields: raster operation, optional source height and width,
        // source Y and X, optional padding word, destination height, width, Y and X, then the
        // optional bitmap.
        this.RasterOperation((RasterOperation)reader.ReadUInt32());
        if (!withoutBitmap)
        {
            this.SourceHeight(reader.ReadInt16());
            this.SourceWidth(reader.ReadInt16());
        }
        this.SourceY(reader.ReadInt16());
        this.SourceX(reader.ReadInt16());
        if (withoutBitmap)
        {
            // Read only to keep the reader aligned with the following fields; the value is
            // discarded.
            reader.ReadInt16();
        }
        this.DestHeight(reader.ReadInt16());
        this.DestWidth(reader.ReadInt16());
        this.DestY(reader.ReadInt16());
        this.DestX(reader.ReadInt16());
        if (!withoutBitmap)
        {
            this.Bitmap(BinaryReaderExtensions.ReadValue<BoundsRecord3>(reader));
        }
    }
    public override void WriteFields(BinaryWriter writer)
    {
        // On write, the layout follows whether Bitmap() is null, not the record type, so a record
        // read with type 24 writes back in the bitmap-less layout. Size is 24 plus the bitmap's
        // GetRecordSize(), or 24 plus 2 without one: a bitmap reporting 40 gives 64, no bitmap
        // gives 26.
        base.Size((uint)(24 + ((this.Bitmap() == null) ? 2 : ((VersionedRecord)this.Bitmap()).GetRecordSize())));
        // Size is set before this call so it is already in place when the base fields are written.
        base.WriteFields(writer);
        writer.Write((uint)this.RasterOperation());
        if (this.Bitmap() != null)
        {
            writer.Write(this.SourceHeight());
            writer.Write(this.SourceWidth());
        }
        writer.Write(this.SourceY());
        writer.Write(this.SourceX());
        // Writes the zero word that ReadFields skips for a bitmap-less record.
        if (this.Bitmap() == null)
        {
            writer.Write((short)0);
        }
        writer.Write(this.DestHeight());
        writer.Write(this.DestWidth());
        writer.Write(this.DestY());
        writer.Write(this.DestX());
        if (this.Bitmap() != null)
        {
            BinaryWriterExtensions.WriteValue<BoundsRecord3>(writer, this.Bitmap());
        }
    }
    /// <summary>
    /// Lists the fields in read order, and source size appears only when a bitmap is present. The
    /// last part is either a heading followed by the bitmap's own description, or one fixed line
    /// when there is no bitmap.
    /// </summary>
    protected override void AppendDescription(StringBuilder builder)
    {
        base.AppendDescription(builder);
        builder.AppendLine(EmbeddedStrings.GetString(-1351793477) + this.RasterOperation().ToString());
        if (this.Bitmap() != null)
        {
            builder.AppendLine(EmbeddedStrings.GetString(-1351791501) + this.SourceHeight().ToString());
            builder.AppendLine(EmbeddedStrings.GetString(-1351791519) + this.SourceWidth().ToString());
        }
        builder.AppendLine(EmbeddedStrings.GetString(-1351793501) + this.SourceY().ToString());
        builder.AppendLine(EmbeddedStrings.GetString(-1351793452) + this.SourceX().ToString());
        builder.AppendLine(EmbeddedStrings.GetString(-1351791474) + this.DestHeight().ToString());
        builder.AppendLine(EmbeddedStrings.GetString(-1351791427) + this.DestWidth().ToString());
        builder.AppendLine(EmbeddedStrings.GetString(-1351793430) + this.DestY().ToString());
        builder.AppendLine(EmbeddedStrings.GetString(-1351792868) + this.DestX().ToString());
        if (this.Bitmap() != null)
        {
            builder.AppendLine(EmbeddedStrings.GetString(-1351792882));
            this.Bitmap().AppendDescription(builder);
            // Returns early so the no-bitmap line below is not also appended.
            return;
        }
        builder.AppendLine(EmbeddedStrings.GetString(-1351792895));
    }
}
internal sealed partial class ImageScaler : ScalerBase
{
    private DeviceContext context;
    /// <summary>
    /// Index of the component Upsample is working on; ProcessBatch sets it before each call and the
    /// mode methods read it.
    /// </summary>
    private int currentComponent;
    /// <summary>
    /// First row of the current row group in this component's input, equal to inRowGroup times the
    /// component's rowGroupHeights entry.
    /// </summary>
    private int inputRow;
    /// <summary>
    /// Next row to emit within the current group of MaxVerticalFactor rows; reaching
    /// MaxVerticalFactor means the group is used up.
    /// </summary>
    private int nextRowOut;
    /// <summary>
    /// Image rows still to emit; Process starts it at OutputHeight.
    /// </summary>
    private int rowsToGo;
    /// <summary>
    /// Per-component buffers handed to the color converter; these arrays hold at most 10
    /// components.
    /// </summary>
    private RowBuffer[] colorBuffers = new RowBuffer[10];
    /// <summary>
    /// Row where the current group starts in each colorBuffers entry; only FullSize sets it above
    /// 0, because that mode points straight at the input.
    /// </summary>
    private int[] rowOffsets = new int[10];
    private ChannelMode[] modes = new ChannelMode[10];
    private int[] rowGroupHeights = new int[10];
    /// <summary>
    /// Integer expansion factors, set only for IntegerFactor components.
    /// </summary>
    private byte[] horizontalExpand = new byte[10];
    private byte[] verticalExpand = new byte[10];
    /// <summary>
    /// Chooses an upsampling mode for each component by comparing its sampled size with the maximum
    /// factors, and allocates an output buffer for each expanding component.
    /// </summary>
    public ImageScaler(DeviceContext context)
    {
        this.context = context;
        this.isDirty = false;
        if (context.Ccir601Sampling)
        {
            ((ProcessorBase2)context).Send(ErrorCode.Ccir601NotImplemented);
        }
        for (int i = 0; i < context.ComponentCount; i++)
        {
            RegionCell cell = context.Components()[i];
            // The component's sampled size is compared against outWidth and outHeight, the
            // context's maximum horizontal and vertical factors.
            int inWidth = cell.SourceTop() * cell.columns / context.MinScaledWidth;
            int inHeight = cell.SourceLeft() * cell.rows / context.MinScaledHeight;
            int outWidth = context.MaxHorizontalFactor;
            int outHeight = context.MaxVerticalFactor;
            // Rows this component contributes per row group; ProcessBatch uses it to find the
            // group's first input row.
            this.rowGroupHeights[i] = inHeight;
            // Components without hasMargin get mode None and no buffer.
            if (!cell.hasMargin)
            {
                this.modes[i] = ChannelMode.None;
            }
            else if (inWidth == outWidth && inHeight == outHeight)
            {
                this.modes[i] = ChannelMode.FullSize;
            }
            else
            {
                // Checks run in order, so the 2x cases are caught before the general one. With
                // maximum factors 2 by 2, a component of width 1 and height 2 is DoubleWidth, and
                // one of 1 by 1 is DoubleBoth. With maximum factors 4 by 2, a 1 by 1 component is
                // IntegerFactor with expansions 4 and 2.
                if (inWidth * 2 == outWidth && inHeight == outHeight)
                {
                    this.modes[i] = ChannelMode.DoubleWidth;
                }
                else if (inWidth * 2 == outWidth && inHeight * 2 == outHeight)
                {
                    this.modes[i] = ChannelMode.DoubleBoth;
                }
                else if (outWidth % inWidth == 0 && outHeight % inHeight == 0)
                {
                    this.modes[i] = ChannelMode.IntegerFactor;
                    this.horizontalExpand[i] = (byte)(outWidth / inWidth);
                    this.verticalExpand[i] = (byte)(outHeight / inHeight);
                }
                else
                {
                    ((ProcessorBase2)context).Send(ErrorCode.FractionalSamplingNotImplemented);
                }
                // Reached for every expanding mode and after the fractional-sampling error is
                // sent; FullSize and None components get no buffer here. The buffer has
                // MaxVerticalFactor rows.
                RowBuffer buffer = new RowBuffer();
                buffer.Assign(ProcessorBase2.AllocateByteBlocks(BitmapOps.RoundUp(context.OutputWidth, context.MaxHorizontalFactor), context.MaxVerticalFactor), null, 0);
                this.colorBuffers[i] = buffer;
            }
        }
    }
    /// <summary>
    /// Must run before the first ProcessBatch. Setting nextRowOut to MaxVerticalFactor makes that
    /// first call upsample a fresh group, and rowsToGo bounds the total rows emitted.
    /// </summary>
    public override void Process()
    {
        this.nextRowOut = this.context.MaxVerticalFactor;
        this.rowsToGo = this.context.OutputHeight;
    }
    /// <summary>
    /// Emits as many rows of the current group as fit in the output, so callers can pass small
    /// output windows repeatedly.
    /// </summary>
    public override void ProcessBatch(RowBuffer[] input, ref int inRowGroup, int inRowGroups, byte[][] output, ref int outRow, int outRowsAvail)
    {
        if (this.nextRowOut >= this.context.MaxVerticalFactor)
        {
            for (int i = 0; i < this.context.ComponentCount; i++)
            {
                this.rowOffsets[i] = 0;
                this.currentComponent = i;
                // Each component starts at its own input row, because components contribute
                // different row counts per group.
                this.inputRow = inRowGroup * this.rowGroupHeights[i];
                this.Upsample(input[i]);
            }
            this.nextRowOut = 0;
        }
        // The count is the rows left in the group, cut to the rows left in the image and to the
        // free output space. For example, MaxVerticalFactor 2, nextRowOut 0, rowsToGo 1 and 5 free
        // rows give count 1.
        int count = this.context.MaxVerticalFactor - this.nextRowOut;
        if (count > this.rowsToGo)
        {
            count = this.rowsToGo;
        }
        int available = outRowsAvail - outRow;
        if (count > available)
        {
            count = available;
        }
        this.context.ColorConverter.Convert(this.colorBuffers, this.rowOffsets, this.nextRowOut, output, outRow, count);
        outRow += count;
        this.rowsToGo -= count;
        this.nextRowOut += count;
        // inRowGroup advances only once the whole group is emitted, so a call cut short by output
        // space resumes the same group next time without upsampling it again.
        if (this.nextRowOut >= this.context.MaxVerticalFactor)
        {
            inRowGroup++;
        }
    }
    /// <summary>
    /// Dispatches on the mode chosen in the constructor; None does nothing and leaves that
    /// component's buffer untouched.
    /// </summary>
    private void Upsample(RowBuffer input)
    {
        switch (this.modes[this.currentComponent])
        {
            case ChannelMode.None:
                ImageScaler.Skip();
                return;
            case ChannelMode.FullSize:
                this.FullSize(input);
                return;
            case ChannelMode.DoubleWidth:
                this.DoubleWidth(input);
                return;
            case ChannelMode.DoubleBoth:
                this.DoubleBoth(input);
                return;
            case ChannelMode.IntegerFactor:
                this.IntegerScale(input);
                return;
            default:
                ((ProcessorBase2)this.context).Send(ErrorCode.NotImplemented);
                return;
        }
    }
    private static void Skip()
    {
    }
    /// <summary>
    /// No copy is made: the input buffer becomes the component's buffer, and rowOffsets points the
    /// converter at the group's first row.
    /// </summary>
    private void FullSize(RowBuffer input)
    {
        this.colorBuffers[this.currentComponent] = input;
        this.rowOffsets[this.currentComponent] = this.inputRow;
    }
    /// <summary>
    /// Copies MaxVerticalFactor input rows one-to-one, writing each input pixel twice; for example,
    /// input row [a, b] becomes [a, a, b, b]. rowOffsets stays 0 because output starts at buffer
    /// row 0.
    /// </summary>
    private void DoubleWidth(RowBuffer input)
    {
        RowBuffer output = this.colorBuffers[this.currentComponent];
        for (int row = 0; row < this.context.MaxVerticalFactor; row++)
        {
            int inRow = this.inputRow + row;
            int outIndex = 0;
            byte[] inPixels = input[inRow];
            byte[] outPixels = output[row];
            int inIndex = 0;
            // The loop stops once outIndex reaches or passes OutputWidth, so with an odd
            // OutputWidth the last pair writes one byte beyond it.
            while (outIndex < this.context.OutputWidth)
            {
                byte value = inPixels[inIndex];
                outPixels[outIndex++] = value;
                outPixels[outIndex++] = value;
                inIndex++;
            }
        }
    }
    /// <summary>
    /// Each input row fills two output rows: the first is widened by doubling its pixels, then
    /// copied into the row below. MaxVerticalFactor output rows therefore use half as many input
    /// rows.
    /// </summary>
    private void DoubleBoth(RowBuffer input)
    {
        RowBuffer output = this.colorBuffers[this.currentComponent];
        int group = 0;
        for (int row = 0; row < this.context.MaxVerticalFactor; row += 2)
        {
            int inRow = this.inputRow + group;
            int outIndex = 0;
            byte[] inPixels = input[inRow];
            byte[] outPixels = output[row];
            int inIndex = 0;
            while (outIndex < this.context.OutputWidth)
            {
                byte value = inPixels[inIndex];
                outPixels[outIndex++] = value;
                outPixels[outIndex++] = value;
                inIndex++;
            }
            BitmapOps.CopyRows(output, row, output, row + 1, 1, this.context.OutputWidth);
            group++;
        }
    }
    /// <summary>
    /// Repeats each input pixel hExpand times along the row, then copies the finished row vExpand
    /// minus 1 more times downward. For example, hExpand 3 and vExpand 2 turn input row [a, b] into
    /// two output rows [a, a, a, b, b, b].
    /// </summary>
    private void IntegerScale(RowBuffer input)
    {
        RowBuffer output = this.colorBuffers[this.currentComponent];
        int hExpand = this.horizontalExpand[this.currentComponent];
        int vExpand = this.verticalExpand[this.currentComponent];
        int inRowIndex = 0;
        int row = 0;
        while (row < this.context.MaxVerticalFactor)
        {
            int inRow = this.inputRow + inRowIndex;
            byte[] inPixels = input[inRow];
            byte[] outPixels = output[row];
            int outIndex = 0;
            for (int inIndex = 0; outIndex < this.context.OutputWidth; inIndex++)
            {
                byte value = inPixels[inIndex];
                for (int k = hExpand; k > 0; k--)
                {
                    outPixels[outIndex++] = value;
                }
            }
            if (vExpand > 1)
            {
                BitmapOps.CopyRows(output, row, output, row + 1, vExpand - 1, this.context.OutputWidth);
            }
            inRowIndex++;
            // Steps past the copied rows, so each input row yields vExpand output rows.
            row += vExpand;
        }
    }
}
/// <summary>
/// Grid of per-row, per-column and per-cell settings built from an argument string, with the parent
/// arguments supplying the fallback.
/// </summary>
internal sealed class FilterMatrix : CellGrid
{
    public FilterMatrix(int rowCount, int columnCount, byte kind) : base(rowCount, columnCount, kind)
    {
    }
    /// <summary>
    /// Without a value for key, the parent's value becomes the tag. Otherwise the value is split
    /// into tokens that select rows or columns and then assign a setting to them.
    /// </summary>
    public FilterMatrix(int rowCount, int columnCount, byte kind, string key, string[] allowed, ArgumentCollection arguments) : base(rowCount, columnCount, kind)
    {
        string text = arguments.GetBoolean(key);
        bool found = false;
        // Fallback path: the parent's value must match an entry of allowed after ToUpper on both,
        // or an ArgumentException naming the key and value is thrown.
        if (text == null)
        {
            text = arguments.Parent().GetBoolean(key);
            for (int i = allowed.Length - 1; i >= 0; i--)
            {
                if (text.ToUpper().Equals(allowed[i].ToUpper()))
                {
                    found = true;
                }
            }
            if (!found)
            {
                throw new ArgumentException(EmbeddedStrings.GetString(-1352131569) + key + EmbeddedStrings.GetString(-1352131541) + text);
            }
            this.SetTag(text);
            return;
        }
        else
        {
            ByteHelper.CharTokenizer tokenizer = new ByteHelper.CharTokenizer(text);
            // scope records what the pending masks select: 0 nothing, 1 columns, 2 rows, 3 both.
            // The scope and both masks reset after each setting token.
            byte scope = 0;
            bool[] rowMask = null;
            bool[] columnMask = null;
            while (tokenizer.HasMoreTokens())
            {
                string token = tokenizer.NextToken();
                // Only the first character classifies a token, so a setting value starting with
                // lowercase 'c' or 't' is read as a range, not as a value.
                char c = token[0];
                if (c != 'c')
                {
                    if (c != 't')
                    {
                        found = false;
                        for (int j = allowed.Length - 1; j >= 0; j--)
                        {
                            if (token.ToUpper().Equals(allowed[j].ToUpper()))
                            {
                                found = true;
                            }
                        }
                        if (!found)
                        {
                            throw new ArgumentException(EmbeddedStrings.GetString(-1352131569) + key + EmbeddedStrings.GetString(-1352131541) + token);
                        }
                        // Applies the value to whatever the preceding range tokens selected. A
                        // column token followed by a row token gives scope 3, so the value goes to
                        // every cell inside both masks. A value with no range before it becomes
                        // the tag.
                        if (scope == 0)
                        {
                            this.SetTag(token);
                        }
                        else if (scope == 2)
                        {
                            for (int r = rowMask.Length - 1; r >= 0; r--)
                            {
                                if (rowMask[r])
                                {
                                    this.SetRowData(r, token);
                                }
                            }
                        }
                        else if (scope == 1)
                        {
                            for (int col = columnMask.Length - 1; col >= 0; col--)
                            {
                                if (columnMask[col])
                                {
                                    this.SetValue(col, token);
                                }
                            }
                        }
                        else
                        {
                            for (int r = rowMask.Length - 1; r >= 0; r--)
                            {
                                for (int col = columnMask.Length - 1; col >= 0; col--)
                                {
                                    if (rowMask[r] && columnMask[col])
                                    {
                                        this.SetNamedCell(r, col, token);
                                    }
                                }
                            }
                        }
                        scope = 0;
                        rowMask = null;
                        columnMask = null;
                    }
                    else
                    {
                        // ParseRange gets the row count for row tokens and the column count for
                        // column tokens.
                        rowMask = CellGrid.ParseRange(token, this.rows);
                        if (scope == 1)
                        {
                            scope = 3;
                        }
                        else
                        {
                            scope = 2;
                        }
                    }
                }
                else
                {
                    // A second column token before a value replaces the column mask rather than
                    // merging with it.
                    columnMask = CellGrid.ParseRange(token, this.columns);
                    if (scope == 2)
                    {
                        scope = 3;
                    }
                    else
                    {
                        scope = 1;
                    }
                }
            }
            // The completion step below runs only when Clone() returns null.
            if (this.Clone() == null)
            {
                int emptyCount = 0;
                for (int r = rowCount - 1; r >= 0; r--)
                {
                    for (int col = columnCount - 1; col >= 0; col--)
                    {
                        if (this.cells[r][col] == 0)
                        {
                            emptyCount++;
                        }
                    }
                }
                // Any cell still at 0 sends the constructor back to the parent's value as the tag,
                // with the same allowed check.
                if (emptyCount != 0)
                {
                    text = arguments.Parent().GetBoolean(key);
                    for (int i = allowed.Length - 1; i >= 0; i--)
                    {
                        if (text.ToUpper().Equals(allowed[i].ToUpper()))
                        {
                            found = true;
                        }
                    }
                    if (!found)
                    {
                        throw new ArgumentException(EmbeddedStrings.GetString(-1352131569) + key + EmbeddedStrings.GetString(-1352131541) + text);
                    }
                    this.SetTag(text);
                    return;
                }
                else
                {
                    // Otherwise the setting resolved at cell 0,0 becomes the tag, and the entry
                    // that produced it is cleared according to cells[0][0]. Kind 2 clears matching
                    // marks along row 0 and rowData[0]. Kind 1 clears matching marks down column 0
                    // and values[0]. Kind 3 clears only that cell and one named entry.
                    this.SetTag(this.ResolveCell(0, 0));
                    switch (this.cells[0][0])
                    {
                        case 2:
                            for (int col = columnCount - 1; col >= 0; col--)
                            {
                                if (this.cells[0][col] == 2)
                                {
                                    this.cells[0][col] = 0;
                                }
                            }
                            this.rowData[0] = null;
                            return;
                        case 1:
                            for (int r = rowCount - 1; r >= 0; r--)
                            {
                                if (this.cells[r][0] == 1)
                                {
                                    this.cells[r][0] = 0;
                                }
                            }
                            this.values[0] = null;
                            return;
                        case 3:
                            break;
                        default:
                            return;
                    }
                    this.cells[0][0] = 0;
                    this.namedCells[EmbeddedStrings.GetString(-1352133756)] = null;
                    return;
                }
            }
            return;
        }
    }
}
/// <summary>
/// Keeps one FontSubsetter per FontFace; the first request creates it, and later requests return
/// the same instance.
/// </summary>
internal sealed class EntryCache
{
    private readonly Dictionary<FontFace, FontSubsetter> entries;
    public EntryCache()
    {
        this.entries = new Dictionary<FontFace, FontSubsetter>();
    }
    public FontSubsetter GetOrCreate(FontFace face, bool fullFont, bool keepAllowedChars)
    {
        FontSubsetter subsetter;
        if (!this.entries.TryGetValue(face, out subsetter))
        {
            this.entries[face] = subsetter = new FontSubsetter(face, fullFont, keepAllowedChars);
        }
        else if (!keepAllowedChars)
        {
            subsetter.ResetAllowedChars();
        }
        return subsetter;
    }
}
internal sealed class DefaultTemplate : PropertyBag, IDocumentPart, IMarkup, StyledNode, IMeasurable, CompletionOption, EventTarget, ITextSerializer, IParentNode, IVersioned, IAnchor, IDescribed
{
    public DefaultTemplate(DocumentContext context, string name = null) : base(context, KeyNames.Default, name)
    {
    }
}
/// <summary>
/// The constructor assigns fixed values, and the fields stay public and writable, so callers can
/// change them afterwards.
/// </summary>
internal sealed class BufferDefaults : ServiceConfig
{
    public int MinimumSize;
    public int Signature;
    public int MaxBufferSize;
    public int BlockSize;
    public BufferDefaults()
    {
        this.MinimumSize = 56;
        this.Signature = 3979;
        this.MaxBufferSize = 65536;
        this.BlockSize = 256;
    }
}
internal class ProcessingException3 : Exception
{
    public ProcessingException3(string message) : base(message)
    {
    }
    public ProcessingException3()
    {
    }
}
internal sealed class VerticalHeaderTemplate : NodeBase3
{
    /// <summary>
    /// Differs from the default template by passing ElementFlags2.Vertical to the base constructor.
    /// </summary>
    public VerticalHeaderTemplate(DocumentContext context, string name = null) : base(context, KeyNames.VerticalHeader, name, ElementFlags2.Vertical)
    {
    }
}
/// <summary>
/// A name made of a color and an optional following node; FullName walks the chain through each
/// node's FullName.
/// </summary>
internal sealed class CompositeName2 : ExpressionBase, INode
{
    private readonly Color2 first;
    private readonly INode second;
    public CompositeName2(Color2 first, INode second = null)
    {
        this.first = first;
        this.second = second;
    }
    public Color2 First()
    {
        return this.first;
    }
    public bool HasSecond()
    {
        return this.second != null;
    }
    public bool IsSingle()
    {
        return this.second == null;
    }
    public INode Second()
    {
        return this.second;
    }
    public string FullName
    {
        get
        {
            if (!this.HasSecond())
            {
                return this.first.ColorName;
            }
            // Joins first's ColorName, a fixed separator and the rest's FullName; a chain of three
            // parts yields three names joined by two separators.
            return this.first.ColorName + EmbeddedStrings.GetString(-1352011435) + this.second.FullName;
        }
    }
}
/// <summary>
/// Ordered list of strictly increasing thresholds, each paired with a non-negative weight; Scale
/// stands in as the last slot's threshold.
/// </summary>
internal sealed class WeightedSeries
{
    internal float Scale;
    internal int Used;
    /// <summary>
    /// Starts at 1 and grows by 1 plus the weight on each Add; for example, Add(0.5, 2) then
    /// Add(1.0, 3) gives 1 + 3 + 4 = 8.
    /// </summary>
    internal int Total = 1;
    internal float[] Thresholds = new float[10];
    internal int[] Weights = new int[10];
    public WeightedSeries(float scale)
    {
        if (scale <= 0f)
        {
            throw new ArgumentException(EmbeddedStrings.GetString(-1351886761));
        }
        this.Scale = scale;
    }
    public float ScaleValue()
    {
        return this.Scale;
    }
    public int TotalCount()
    {
        return this.Total;
    }
    public int SlotCount()
    {
        // One more than the number of entries added, counting the final slot whose threshold is
        // Scale and whose weight is 0.
        return this.Used + 1;
    }
    public float ThresholdAt(int index)
    {
        // Any index at or past Used reports the final slot, so this returns Scale and WeightAt
        // returns 0.
        if (index >= this.Used)
        {
            return this.Scale;
        }
        return this.Thresholds[index];
    }
    public int WeightAt(int index)
    {
        if (index >= this.Used)
        {
            return 0;
        }
        return this.Weights[index];
    }
    public void Add(float threshold, int weight)
    {
        if (threshold <= 0f)
        {
            throw new ArgumentException(EmbeddedStrings.GetString(-1351886690));
        }
        if (weight < 0)
        {
            throw new ArgumentException(EmbeddedStrings.GetString(-1351886664));
        }
        // Thresholds must strictly increase, so a threshold equal to the last one is rejected as
        // well.
        if (this.Used > 0 && this.Thresholds[this.Used - 1] >= threshold)
        {
            throw new ArgumentException(EmbeddedStrings.GetString(-1351886649));
        }
        // When full, both arrays grow by 5 together and keep their first Used entries, so index i
        // still pairs a threshold with its weight; 10 slots become 15.
        if (this.Thresholds.Length == this.Used)
        {
            float[] oldThresholds = this.Thresholds;
            int[] oldWeights = this.Weights;
            this.Thresholds = new float[this.Thresholds.Length + 5];
            this.Weights = new int[this.Weights.Length + 5];
            Array.Copy(oldThresholds, 0, this.Thresholds, 0, this.Used);
            Array.Copy(oldWeights, 0, this.Weights, 0, this.Used);
        }
        this.Thresholds[this.Used] = threshold;
        this.Weights[this.Used] = weight;
        this.Used++;
        this.Total += 1 + weight;
    }
}
