/*
 * Holds an int pixel buffer together with layout values inherited from SampleFormat, and exposes
 * the buffer through the SampleFormat data accessors. The positional constructor allocates a
 * packed width-by-height buffer. The copy constructor repacks another instance row by row, so the
 * copy's Depth, which serves as its row stride, always equals its Length.
 */
using SkiaSharp;

internal sealed class ChannelState : SampleFormat
{
    public int[] Pixels;

    public ChannelState()
    {
    }

    /// <summary>
    /// Arguments are stored as they stand: x into Channels, y into Stride, width into both Length
    /// and Depth, and height into Offset. The buffer holds exactly width * height ints.
    /// </summary>
    public ChannelState(int x, int y, int width, int height)
    {
        Channels = x;
        this.Stride = y;
        this.Length = width;
        this.Offset = height;
        this.Padding = 0;
        this.Depth = width;
        this.Pixels = new int[width * height];
    }

    public ChannelState(ChannelState source)
    {
        Channels = source.Channels;
        this.Stride = source.Stride;
        this.Length = source.Length;
        this.Offset = source.Offset;
        this.Padding = 0;
        this.Depth = this.Length;
        this.Pixels = new int[this.Length * this.Offset];
        // Rows are read at source.Depth spacing and written at this.Length spacing. For example,
        // with source Depth 10, Length 8 and Offset 3, source ints 0–7, 10–17 and 20–27 land at 0,
        // 8 and 16.
        for (int row = 0; row < this.Offset; row++)
        {
            System.Array.Copy((System.Array)source.Pixels, row * source.Depth, (System.Array)this.Pixels, row * this.Depth, this.Length);
        }
    }

    public override int GetDataType()
    {
        return 3;
    }

    public override object GetData()
    {
        return this.Pixels;
    }

    public override void WriteValue(object value)
    {
        // The cast throws InvalidCastException for anything other than an int array, while null is
        // accepted and stored.
        this.Pixels = (int[])value;
    }

    public int[] GetPixels()
    {
        return this.Pixels;
    }

    public void SetPixels(int[] pixels)
    {
        this.Pixels = pixels;
    }

    public override string ToString()
    {
        string text = base.ToString();
        if (this.Pixels != null)
        {
            text = text + EmbeddedStrings.GetString(-1351889272) + this.Pixels.Length.ToString() + EmbeddedStrings.GetString(-1351889219);
        }
        return text;
    }
}
