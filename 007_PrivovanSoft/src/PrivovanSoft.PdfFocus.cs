/*
 * Gathers unrelated helpers for a document and PDF conversion pipeline. Angle stores a number with
 * its unit and converts to radians for every comparison, equality and hash. DistanceTransform
 * keeps a pyramid of grids and fills it from a bit source one cell at a time. CompressionStream
 * forwards Stream calls to a DeflateStream engine and has one-call compress and decompress
 * helpers. HostExtensions resolves services, cultures, scopes and handlers from a Host so that
 * requests and messages can be dispatched to them. TextRun holds the font, token, scales, flags
 * and box of one laid-out run of text.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

internal partial struct Angle : System.IEquatable<Angle>, IComparable<Angle>, IColorKey, INode
{
    /// <summary>
    /// Raw magnitude as given, in the units of the unit field; nothing normalises it when the Angle
    /// is built.
    /// </summary>
    private readonly double value;
    private readonly AngleUnit unit;

    public Angle(double value, AngleUnit unit)
    {
        this.value = value;
        this.unit = unit;
    }

    /// <summary>
    /// Zero is stored in radians, but it still equals zero in any other unit because equality
    /// compares radians.
    /// </summary>
    public static readonly Angle Zero = new Angle(0.0, AngleUnit.Radians);
    public static readonly Angle Angle45 = new Angle(45.0, AngleUnit.Degrees);
    public static readonly Angle Angle90 = new Angle(90.0, AngleUnit.Degrees);
    public static readonly Angle Angle135 = new Angle(135.0, AngleUnit.Degrees);
    public static readonly Angle Angle180 = new Angle(180.0, AngleUnit.Degrees);

    /// <summary>
    /// Formats the number with the invariant culture, so the decimal separator is fixed, and then
    /// appends the suffix for the unit; an unknown unit adds no suffix.
    /// </summary>
    public string K9FgZ()
    {
        return this.value.ToString((IFormatProvider)CultureInfo.InvariantCulture) + this.GetUnitString();
    }

    public double GetValue()
    {
        return this.value;
    }

    public AngleUnit GetUnit()
    {
        return this.unit;
    }

    public string GetUnitString()
    {
        switch (this.unit)
        {
            case AngleUnit.Degrees:
                return StringConstants2.Text08;
            case AngleUnit.Gradians:
                return StringConstants2.Text07;
            case AngleUnit.Turns:
                return StringConstants2.Text05;
            case AngleUnit.Radians:
                return StringConstants2.Text06;
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// CompareTo passes on double.CompareTo of the two radian values, so these operators compare
    /// results against 0, 1 and -1.
    /// </summary>
    public static bool operator >=(Angle left, Angle right)
    {
        var result = left.CompareTo(right);
        return result == 0 || result == 1;
    }

    public static bool operator >(Angle left, Angle right)
    {
        return left.CompareTo(right) == 1;
    }

    public static bool operator <=(Angle left, Angle right)
    {
        var result = left.CompareTo(right);
        return result == 0 || result == -1;
    }

    public static bool operator <(Angle left, Angle right)
    {
        return left.CompareTo(right) == -1;
    }

    /// <summary>
    /// Orders by radians, so units can be mixed: 180 degrees and 200 gradians both convert to about
    /// 3.14159 and compare by those doubles.
    /// </summary>
    public int CompareTo(Angle other)
    {
        return this.ToRadians().CompareTo(other.ToRadians());
    }

    /// <summary>
    /// SplitTrailingNumber writes the number through the out parameter and returns the rest of the
    /// text, which ParseUnit maps to a unit.
    /// </summary>
    public static bool TryParse(string text, out Angle angle)
    {
        double number;
        var parsedUnit = ParseUnit(StringExtensions.SplitTrailingNumber(text, out number));
        // The default AngleUnit value is the "no match" marker from ParseUnit; the out Angle is
        // then left as default and false is returned.
        if (parsedUnit != default(AngleUnit))
        {
            angle = new Angle(number, parsedUnit);
            return true;
        }
        angle = default(Angle);
        return false;
    }

    /// <summary>
    /// Compares the text for exact equality with four fixed unit strings, one per unit, and returns
    /// the default value when none matches.
    /// </summary>
    public static AngleUnit ParseUnit(string text)
    {
        if (text == EmbeddedStrings.GetString(-1352021206))
            return AngleUnit.Degrees;
        if (text == EmbeddedStrings.GetString(-1352021193))
            return AngleUnit.Gradians;
        if (text == EmbeddedStrings.GetString(-1352021238))
            return AngleUnit.Turns;
        if (text == EmbeddedStrings.GetString(-1352021247))
            return AngleUnit.Radians;
        return default(AngleUnit);
    }

    /// <summary>
    /// Scales by pi/180 for degrees, pi/200 for gradians and 2*pi for turns; radians and any other
    /// unit value return the number unchanged.
    /// </summary>
    public double ToRadians()
    {
        switch (this.unit)
        {
            case AngleUnit.Degrees:
                return 0.017453292519943295 * this.value;
            case AngleUnit.Gradians:
                return 0.015707963267948967 * this.value;
            case AngleUnit.Turns:
                return 6.283185307179586 * this.value;
            default:
                return this.value;
        }
    }

    /// <summary>
    /// Divides by one full circle in the stored unit (360, 400 or 2*pi); turns and any other unit
    /// value are returned as is.
    /// </summary>
    public double ToTurns()
    {
        switch (this.unit)
        {
            case AngleUnit.Degrees:
                return this.value / 360.0;
            case AngleUnit.Gradians:
                return this.value / 400.0;
            case AngleUnit.Radians:
                return this.value / 6.283185307179586;
            default:
                return this.value;
        }
    }

    /// <summary>
    /// Compares the two radian values exactly as doubles, so two angles are equal only if their
    /// conversions give the same double.
    /// </summary>
    public bool Equals(Angle other)
    {
        return this.ToRadians() == other.ToRadians();
    }

    public static bool operator ==(Angle left, Angle right)
    {
        return left.Equals(right);
    }

    public static bool operator !=(Angle left, Angle right)
    {
        return !left.Equals(right);
    }

    public override bool Equals(object obj)
    {
        // The as-cast to Angle? yields no value for null or for any other type, and Equals(object)
        // then returns false.
        Angle? other = obj as Angle?;
        return other.HasValue && this.Equals(other.Value);
    }

    /// <summary>
    /// Hashes the radian value, the same quantity Equals compares, so angles that are equal get the
    /// same hash.
    /// </summary>
    public override int GetHashCode()
    {
        return this.ToRadians().GetHashCode();
    }
}

/// <summary>
/// Pyramid of grids, each level half the size of the one below rounded up, down to a single cell;
/// every cell holds a value and a progress counter.
/// </summary>
internal sealed class DistanceTransform
{
    protected internal int Width, Height;

    /// <summary>
    /// Number of levels; zero when either dimension is zero.
    /// </summary>
    protected internal int LevelCount;

    /// <summary>
    /// Per-level cell values, laid out row by row; a cell still at int.MaxValue has no value
    /// decided yet.
    /// </summary>
    protected internal int[][] Distances;

    /// <summary>
    /// Per-level counters that record how far each cell has been examined; they start at 0 and only
    /// grow.
    /// </summary>
    protected internal int[][] Flags;

    /// <summary>
    /// Arguments are height first and then width, the reverse of the field order.
    /// </summary>
    public DistanceTransform(int height, int width)
    {
        if (width < 0 || height < 0)
            throw new ArgumentException();

        this.Width = width;
        this.Height = height;

        if (width == 0 || height == 0)
            this.LevelCount = 0;
        else
        {
            this.LevelCount = 1;
            // Halves both sizes, rounding up, until the grid is 1x1. For width 5 and height 3 the
            // levels are 5x3, 3x2, 2x1 and 1x1, so LevelCount is 4.
            while (height != 1 || width != 1)
            {
                width = (width + 1) >> 1;
                height = (height + 1) >> 1;
                this.LevelCount++;
            }
        }

        this.Distances = new int[this.LevelCount][];
        this.Flags = new int[this.LevelCount][];

        // Restores the full size, since the counting loop above consumed the parameters.
        width = this.Width;
        height = this.Height;
        for (var level = 0; level < this.LevelCount; level++)
        {
            // Each level has ceil(Width/2^level) * ceil(Height/2^level) cells; values start at
            // int.MaxValue, meaning none found yet.
            this.Distances[level] = new int[height * width];
            WM.Z(this.Distances[level], int.MaxValue);
            this.Flags[level] = new int[height * width];
            width = (width + 1) >> 1;
            height = (height + 1) >> 1;
        }
    }

    public int GetWidth() { return this.Width; }

    public int GetHeight() { return this.Height; }

    /// <summary>
    /// Walks from the root down to the cell at (row, column), reading bits until each node on the
    /// path has been tested up to threshold. The value at level 0 is returned, or int.MaxValue if
    /// it is still at least threshold.
    /// </summary>
    public int ComputeDistance(int row, int column, int threshold, BitReader reader)
    {
        if (row >= this.Height || column >= this.Width || threshold < 0)
        {
            throw new ArgumentException();
        }

        // The top level has a single cell, so the walk begins at index 0 there, and that root
        // counter is the first lower bound.
        var level = this.LevelCount - 1;
        int minimum = this.Flags[level][0];
        // (Width + 2^level - 1) >> level is the row width at this level, that is ceil(Width /
        // 2^level); row and column are shifted down to that level's coordinates.
        var index = (row >> level) * (this.Width + (1 << level) - 1 >> level) + (column >> level);
        int current;
        int value;
        while (true)
        {
            current = this.Flags[level][index];
            value = this.Distances[level][index];
            // A child can never have a lower counter than its parent's result, so it is raised to
            // the bound carried down from the level above.
            if (current < minimum)
            {
                current = minimum;
            }

            // Each bit read raises the counter by one. A 1 bit fixes the value at the counter's
            // current level. Example with one level, threshold 2 and bits 0 then 1: the counter
            // goes 0, 1, 2 and the value becomes 1.
            while (threshold > current)
            {
                // Once the value is known and lies below the counter, no more bits are needed, so
                // the counter jumps straight to threshold.
                if (value < current)
                {
                    current = threshold;
                    break;
                }

                if (reader.ReadBit() == 0)
                {
                    current++;
                }
                else
                {
                    value = current;
                    current++;
                }
            }

            // Stores progress so that a later call for the same cell, or for a neighbour that
            // shares this node, continues instead of reading the same bits again.
            this.Flags[level][index] = current;
            this.Distances[level][index] = value;
            if (level <= 0)
            {
                break;
            }

            // The bound for the finer level is the lesser of this node's counter and its value, so
            // children start where the parent stopped.
            minimum = current < value ? current : value;
            level--;
            index = (row >> level) * (this.Width + (1 << level) - 1 >> level) + (column >> level);
        }
        return value;
    }

    /// <summary>
    /// Returns the stored level-0 value without reading any bits; int.MaxValue means nothing has
    /// been decided for the cell.
    /// </summary>
    public int GetDistance(int row, int column)
    {
        if (row >= this.Height || column >= this.Width)
        {
            throw new ArgumentException();
        }
        return this.Distances[0][row * this.Width + column];
    }
}

internal static class TextHelpers
{
    /// <summary>
    /// Appends the tail of text from startIndex to the end; when startIndex equals text.Length
    /// nothing is appended.
    /// </summary>
    internal static StringBuilder AppendFrom(StringBuilder builder, string text, int startIndex)
    {
        return builder.Append(text, startIndex, text.Length - startIndex);
    }

    /// <summary>
    /// Throws for a null array instead of treating it as empty; true only when there is at least
    /// one element.
    /// </summary>
    internal static bool HasItems<T>(T[] items)
    {
        if (items == null)
            throw new ArgumentNullException();
        return 0 != items.Length;
    }
}

/// <summary>
/// Stream wrapper that sends reads, writes and flushes to a DeflateStream engine built over the
/// given base stream. Configuration setters refuse to work after disposal.
/// </summary>
internal sealed class CompressionStream : Stream
{
    internal DeflateStream Engine;

    internal Stream BaseStream;

    bool disposed;

    public CompressionStream(Stream stream, CompressionMode2 mode)
        : this(stream, mode, CompressionLevel.Normal, false)
    {
    }

    public CompressionStream(Stream stream, CompressionMode2 mode, CompressionLevel level)
        : this(stream, mode, level, false)
    {
    }

    public CompressionStream(Stream stream, CompressionMode2 mode, bool leaveOpen)
        : this(stream, mode, CompressionLevel.Normal, leaveOpen)
    {
    }

    /// <summary>
    /// The engine is created with the chosen mode, level and leaveOpen flag; the three shorter
    /// constructors fill in Normal level and leaveOpen false.
    /// </summary>
    public CompressionStream(Stream stream, CompressionMode2 mode, CompressionLevel level, bool leaveOpen)
    {
        BaseStream = stream;
        Engine = new DeflateStream(stream, mode, level, BufferSize.HeaderDefault, leaveOpen);
    }

    public Dictionary2 GetDictionary()
    {
        return Engine.C;
    }

    public void SetDictionary(Dictionary2 dictionary)
    {
        if (this.disposed)
        {
            throw new ObjectDisposedException(EmbeddedStrings.GetString(-1351902882));
        }
        Engine.C = dictionary;
    }

    public int GetWindowSize()
    {
        return Engine.M;
    }

    /// <summary>
    /// The window size can change only while Engine.t is null and must be at least 1024; for
    /// example 512 raises a ProcessingException whose message carries 512 and 1024.
    /// </summary>
    public void SetWindowSize(int size)
    {
        if (this.disposed)
        {
            throw new ObjectDisposedException(EmbeddedStrings.GetString(-1351902882));
        }
        if (Engine.t != null)
        {
            throw new ProcessingException(EmbeddedStrings.GetString(-1351902902));
        }
        if (size < 1024)
        {
            throw new ProcessingException(string.Format(EmbeddedStrings.GetString(-1351902877), size, 1024));
        }
        Engine.M = size;
    }

    public Strategy GetStrategy()
    {
        return Engine.k;
    }

    public void SetStrategy(Strategy strategy)
    {
        if (this.disposed)
        {
            throw new ObjectDisposedException(EmbeddedStrings.GetString(-1351902882));
        }
        Engine.k = strategy;
    }

    /// <summary>
    /// Total output and total input are read from the engine's counters cgz.hrb and cgz.t.
    /// </summary>
    public long GetTotalOutput()
    {
        return Engine.cgz.hrb;
    }

    public long GetTotalInput()
    {
        return Engine.cgz.t;
    }

    /// <summary>
    /// Closes the engine only on an explicit dispose and only once; base.Dispose runs in finally,
    /// so it still runs if closing the engine throws.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        try
        {
            if (!this.disposed)
            {
                if (disposing)
                {
                    if (Engine != null)
                    {
                        Engine.Close();
                    }
                }

                this.disposed = true;
            }
        }
        finally
        {
            base.Dispose(disposing);
        }
    }

    public override bool CanRead
    {
        get
        {
            if (this.disposed)
            {
                throw new ObjectDisposedException(EmbeddedStrings.GetString(-1351902882));
            }
            return Engine.m.CanRead;
        }
    }

    public override bool CanSeek
    {
        get
        {
            return false;
        }
    }

    public override bool CanWrite
    {
        get
        {
            if (this.disposed)
            {
                throw new ObjectDisposedException(EmbeddedStrings.GetString(-1351902882));
            }
            return Engine.m.CanWrite;
        }
    }

    public override void Flush()
    {
        if (this.disposed)
        {
            throw new ObjectDisposedException(EmbeddedStrings.GetString(-1351902882));
        }
        Engine.Flush();
    }

    public override long Length
    {
        get
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// When writing, the position is the total input written so far (cgz.t); when reading, it is
    /// the total output produced (cgz.hrb); in any other mode it is 0.
    /// </summary>
    public override long Position
    {
        get
        {
            if (Engine.cha == DeflateStream.DeflateMode.Writer)
            {
                return Engine.cgz.t;
            }
            if (Engine.cha == DeflateStream.DeflateMode.Reader)
            {
                return Engine.cgz.hrb;
            }
            return 0L;
        }
        set
        {
            throw new NotSupportedException();
        }
    }

    public override int Read(byte[] buffer, int offset, int count)
    {
        if (this.disposed)
        {
            throw new ObjectDisposedException(EmbeddedStrings.GetString(-1351902882));
        }
        return Engine.Read(buffer, offset, count);
    }

    public override long Seek(long offset, SeekOrigin origin)
    {
        throw new NotSupportedException();
    }

    public override void SetLength(long value)
    {
        throw new NotSupportedException();
    }

    public override void Write(byte[] buffer, int offset, int count)
    {
        if (this.disposed)
        {
            throw new ObjectDisposedException(EmbeddedStrings.GetString(-1351902882));
        }
        Engine.Write(buffer, offset, count);
    }

    /// <summary>
    /// Compresses into a memory buffer at BestCompression through DeflateStream.Z and returns the
    /// buffer's bytes; CompressBytes does the same for a byte array.
    /// </summary>
    public static byte[] CompressString(string text)
    {
        using (var output = new MemoryStream())
        {
            Stream compressor = new CompressionStream(output, CompressionMode2.Compress, CompressionLevel.BestCompression);
            DeflateStream.Z(text, compressor);
            return output.ToArray();
        }
    }

    public static byte[] CompressBytes(byte[] data)
    {
        using (var output = new MemoryStream())
        {
            Stream compressor = new CompressionStream(output, CompressionMode2.Compress, CompressionLevel.BestCompression);
            DeflateStream.Z(data, compressor);
            return output.ToArray();
        }
    }

    /// <summary>
    /// Reads the whole array back through a decompressing wrapper; DeflateStream.jxb receives both
    /// the raw data and the stream, and DecompressBytes uses jxc instead.
    /// </summary>
    public static string DecompressToString(byte[] data)
    {
        using (var input = new MemoryStream(data))
        {
            Stream decompressor = new CompressionStream(input, CompressionMode2.Decompress);
            return DeflateStream.jxb(data, decompressor);
        }
    }

    public static byte[] DecompressBytes(byte[] data)
    {
        using (var input = new MemoryStream(data))
        {
            Stream decompressor = new CompressionStream(input, CompressionMode2.Decompress);
            return DeflateStream.jxc(data, decompressor);
        }
    }
}

/// <summary>
/// Node whose constructor passes the KeyNames.IA key and the TextOperations flag to the base; the
/// name may be null.
/// </summary>
internal sealed class NamedResource : NodeBase3, IStyled, StyledNode, IMeasurable, CompletionOption, EventTarget, ITextSerializer, IParentNode, IVersioned, IAnchor, IDescribed
{
    public NamedResource(DocumentContext context, string name = null)
        : base(context, KeyNames.IA, name, ElementFlags2.TextOperations)
    {
    }
}

internal sealed class StreamFactory : ConverterBase
{
    internal StreamFactory() { }

    /// <summary>
    /// Expects layout to be an EncodedImage. It wraps the image bytes in a memory stream, lets
    /// PageFactory2.Z give bounds and the pixel width and height, then places a container element
    /// in a cell whose position and size are the bounds multiplied by scale.
    /// </summary>
    public SceneNode2 CreateDocument(SegmentLayout layout, DocumentModel document, Options options, double scale, PageSetup2 setup, out int width, out int height)
    {
        EncodedImage image = (object)layout as EncodedImage;
        MemoryStream data = new MemoryStream(image.GetImageData());
        Bounds bounds = PageFactory2.Z((SegmentLayout)image, options, out width, out height);
        ContainerElement4 element = new ContainerElement4(document, data);
        // Position and size come from bounds.Z, bounds.C, bounds.U and bounds.b, all multiplied by
        // the same scale factor.
        element.SetOwner((ElementFactory3)ElementFactory3.CreateCell(
            new Matrix(bounds.Z() * scale, UnitKind.Default, AlignmentKind.Default),
            new AxisSpec(bounds.C() * scale, UnitKind.Default, Fill.Default),
            new SizeD(bounds.U() * scale, bounds.b() * scale)));
        ((RenderSettings)element.GetOwner()).Handler(ClipMode.RatioResize);
        // The owner is switched to RatioResize clipping before the element is returned.
        return element;
    }
}

internal abstract partial class ConvolutionBase : IDimensions
{
    [System.Runtime.CompilerServices.SpecialName]
    public abstract int Depth();

    [System.Runtime.CompilerServices.SpecialName]
    public abstract int Rows();

    [System.Runtime.CompilerServices.SpecialName]
    public abstract int Capacity();

    [System.Runtime.CompilerServices.SpecialName]
    public abstract int Padding();

    [System.Runtime.CompilerServices.SpecialName]
    public abstract int Length();

    [System.Runtime.CompilerServices.SpecialName]
    public abstract int Columns();

    [System.Runtime.CompilerServices.SpecialName]
    public abstract int Limit();

    [System.Runtime.CompilerServices.SpecialName]
    public abstract int Stride();

    [System.Runtime.CompilerServices.SpecialName]
    public abstract int Offset();

    /// <summary>
    /// Abstract region copy that takes source and target offsets and strides, a work object and a
    /// count; CopyRegionAlternate has the same signature.
    /// </summary>
    public abstract void CopyRegion(object source, int sourceOffset, int sourceStride, int sourceStep, object target, int targetOffset, int targetStride, object work, int count, int step);

    public abstract void CopyRegionAlternate(object source, int sourceOffset, int sourceStride, int sourceStep, object target, int targetOffset, int targetStride, object work, int count, int step);

    public abstract float[] GetAlternateKernel();

    public abstract bool IsValid(int first, int second, int third);

    protected ConvolutionBase()
    {
    }

    /// <summary>
    /// A single row of three strings followed by a null entry.
    /// </summary>
    private static readonly string[][] aliases = new string[][] { new string[] { EmbeddedStrings.GetString(-1351898904), EmbeddedStrings.GetString(-1351894737), EmbeddedStrings.GetString(-1351898341), null } };

    public static string[][] GetAliases()
    {
        return aliases;
    }

    /// <summary>
    /// Convolves with the kernel from D6FgZ; ConvolveWithAlternate uses GetAlternateKernel instead.
    /// </summary>
    public virtual float[] ConvolveCoefficients(float[] coefficients, float[] result)
    {
        return Convolve(coefficients, this.D6FgZ(), result);
    }

    public virtual float[] ConvolveWithAlternate(float[] coefficients, float[] result)
    {
        return Convolve(coefficients, this.GetAlternateKernel(), result);
    }

    /** This method does The Convolution Operation */
    private static float[] Convolve(float[] signal, float[] kernel, float[] result)
    {
        // A null signal becomes the one-sample signal {1}, so the result is the kernel reversed.
        // For kernel {a, b, c} the output has length 3 and is {c, b, a}.
        if (signal == null)
        {
            signal = new float[1];
            signal[0] = 1.0F;
        }

        // The output length is 2*signal.Length + kernel.Length - 2, and a caller-supplied result
        // array must be at least that long. For 2 samples and a 3-tap kernel it is 5.
        if (result == null)
            result = new float[signal.Length * 2 + kernel.Length - 2];

        // Signal samples count as if they sat at every second position, so output[index] sums
        // signal[j] * kernel[2*j - index + kernel.Length - 1] over every j that keeps the kernel
        // index in range.
        for (int index = 0; index < signal.Length * 2 + kernel.Length - 2; index++)
        {
            float sum = 0;

            /* Determines lower limit */
            var low = (index - kernel.Length + 2) / 2;
            // For small index the lower bound is negative, and the division truncates toward zero,
            // so it is clamped to 0. Example with kernel length 4 and index 0: (0 - 2) / 2 = -1
            // becomes 0.
            if (low < 0)
                low = 0;

            /* Determines upper limit */
            var high = index / 2 + 1;
            // Signal positions past the end are cut off. Example with signal length 2, kernel
            // length 3 and index 4: high = 3, clamped to 2, low = 1 and offset = 0, so the result
            // is signal[1] * kernel[0].
            if (high > signal.Length)
                high = signal.Length;

            /* Calculates offset */
            var offset = 2 * low - index + kernel.Length - 1;

            /* Convolution loop */
            while (low < high)
            {
                // The kernel index steps by 2 for each step of the signal index, because only
                // every second tap meets a real sample.
                sum += signal[low] * kernel[offset];
                low++;
                offset += 2;
            }

            /* Stores result */
            result[index] = sum;
        }

        return result;
    }
}

/// <summary>
/// Public static defaults for a name, a resolver, a formatter and a display mode; they are mutable
/// fields, so any code can reassign them.
/// </summary>
internal static class DefaultSettings3
{
    public static string DefaultName = StringTable.EA;
    public static IResolver DefaultProvider = RuleSets.NodeRuleBK;
    public static INode DefaultFormatter = PropertyDefaults.PropertyDefault078;
    public static DisplayMode2 DefaultMode = DisplayMode2.Pdf;
}

internal static class HostExtensions
{
    public static Task<IDocument> SendTextAsync(this Host host, string text, CancellationToken token)
    {
        // A null text is replaced by a fixed fallback string before it is used as the request URL.
        return host.SendWithBuilderAsync((HttpRequestBuilder builder) => { builder.WithUrl(text ?? EmbeddedStrings.GetString(-1352010510)); }, token);
    }

    public static Task<IDocument> SendRequestAsync(this Host host, ClientResponse request, CancellationToken token)
    {
        // A null host is replaced by a fresh root from ServiceProvider.CreateRoot(null), and the
        // request is wrapped in a session with the host's encoding. GetRequiredProvider throws
        // unless exactly one Serializer is registered.
        request = request ?? throw new ArgumentNullException(EmbeddedStrings.GetString(-1352009972));
        host = host ?? ServiceProvider.CreateRoot(null);
        var encoding = host.GetEncoding();
        var serializer = host.GetRequiredProvider<Serializer>();
        var session = new StoreSession(request, encoding, null);
        return serializer.ZSFgZ(host, session, token);
    }

    public static Task<IDocument> SendMessageAsync(this Host host, MessageBuilder message, CancellationToken token)
    {
        message = message ?? throw new ArgumentNullException(EmbeddedStrings.GetString(-1352009981));
        // A null host is replaced by a fresh root, as in SendRequestAsync, before dispatch.
        host = host ?? ServiceProvider.CreateRoot(null);
        return host.DispatchAsync(message, token);
    }

    public static Task<IDocument> SendByTypeAsync(this Host host, ParsedUri uri, CancellationToken token)
    {
        uri = uri ?? throw new ArgumentNullException(EmbeddedStrings.GetString(-1352009930));
        // The message carries the host's current scope member b; with a null host the
        // null-conditional chain passes null and SendMessageAsync supplies a root.
        return host.SendMessageAsync(MessageBuilder.CreateOwned(uri, null, host?.GetScope()?.b), token);
    }

    public static async Task<IDocument> SendWithBuilderAsync(this Host host, Action<HttpRequestBuilder> configure, CancellationToken token)
    {
        if (configure == null)
            throw new ArgumentNullException(EmbeddedStrings.GetString(-1352009958));

        // The built request is disposed only after the awaited send completes;
        // ConfigureAwait(false) lets the rest of the method run without the caller's context.
        using (var request = HttpRequestBuilder.Build(configure))
        {
            return await host.SendRequestAsync(request, token).ConfigureAwait(false);
        }
    }

    public static Task<IDocument> SendUrlAsync(this Host host, string url, CancellationToken token)
    {
        url = url ?? throw new ArgumentNullException(EmbeddedStrings.GetString(-1352009939));
        // Parses the URL and then sends it through SendByTypeAsync; only null is rejected here.
        return host.SendByTypeAsync(ParsedUri.Parse(url), token);
    }

    internal static Task<IDocument> DispatchAsync(this Host host, MessageBuilder message, CancellationToken token)
    {
        // The first handler whose TFgZ accepts the target scheme gets the message; with no handler
        // the call completes at once with a null document.
        return host.FindFirstMatching(message.GetTarget())?.TFgZ(message, token) ?? Task.FromResult<IDocument>(null);
    }

    public static void PublishState(this Host host, IDocument state)
    {
        // The old scope, if any, is given the new state together with its q and M values before
        // the new state replaces it.
        host.GetScope()?.iFgZ(state, state.q, state.M);
        host.SetScope(state);
    }

    public static T FindFirstMatching(this Host host, ParsedUri uri)
    {
        // FirstOrDefault returns the first service whose TFgZ accepts the URI's scheme, or the
        // default value when none does.
        return host.GetServices<T>().FirstOrDefault(handler => handler.TFgZ(uri.GetScheme()));
    }

    public static Encoding GetEncoding(this Host host)
    {
        // Falls back to UTF-8 when no EncodingProvider is registered or when it returns null for
        // the current culture name.
        return host.GetOptionalProvider<EncodingProvider>()?.aFgZ(host.GetCultureName()) ?? Encoding.UTF8;
    }

    /// <summary>
    /// Gets a <see cref="CultureInfo" /> that represents a preferred system culture.
    /// </summary>
    public static CultureInfo GetCurrentCulture(this Host host)
    {
        return host.GetService<CultureInfo>() ?? CultureInfo.CurrentUICulture;
    }

    public static CultureInfo GetCultureOrDefault(this Host host, string name)
    {
        try
        {
            // An unknown culture name is reported through ReportError and the host's current
            // culture is used in its place.
            return new CultureInfo(name);
        }
        catch (CultureNotFoundException error)
        {
            host.ReportError(error);
            return host.GetCurrentCulture();
        }
    }

    public static string GetCultureName(this Host host)
    {
        return host.GetCurrentCulture().Name;
    }

    /// <summary>
    /// Gets a factory instance.
    /// </summary>
    /// <typeparam name="TFactory">An abstract factory type.</typeparam>
    /// <param name="host">A service pool.</param>
    /// <returns>A factory instance.</returns>
    public static TFactory GetRequiredProvider<TFactory>(this Host host) where TFactory : class
    {
        // Single throws when zero providers or more than one are registered.
        return host.GetServices<TFactory>().Single();
    }

    /// <summary>
    /// Gets a service provider.
    /// </summary>
    /// <typeparam name="TProvider">A service provider type.</typeparam>
    /// <param name="host">A service pool.</param>
    public static TProvider GetOptionalProvider<TProvider>(this Host host) where TProvider : class
    {
        // SingleOrDefault returns null when none is registered but still throws when more than one
        // is.
        return host.GetServices<TProvider>().SingleOrDefault();
    }

    /// <summary>
    /// Returns the first provider, in service order, whose eEFgZ accepts the tag, or null.
    /// </summary>
    public static ResourceProvider<TResource> FindResource<TResource>(this Host host, string tag) where TResource : Resource
    {
        foreach (ResourceProvider<TResource> provider in host.GetServices<ResourceProvider<TResource>>())
        {
            if (provider.eEFgZ(tag))
                return provider;
        }
        return null;
    }

    public static string GetStringProperty(this Host host, ParsedUri uri)
    {
        // Returns an empty string, never null, when no attribute store is registered or the store
        // has no value.
        return host.GetOptionalProvider<IAttributeStore>()?.GetValue(uri) ?? string.Empty;
    }

    public static void SetStringProperty(this Host host, ParsedUri uri, string value)
    {
        // Does nothing when no attribute store is registered.
        host.GetOptionalProvider<IAttributeStore>()?.SetValue(uri, value);
    }

    /// <summary>
    /// An exact culture match wins at once; otherwise the result is the first provider whose
    /// two-letter language StringUtil.Z matches. Example with request de-AT and providers de-DE
    /// then de-AT: de-DE is held as fallback and de-AT is returned.
    /// </summary>
    public static LocaleProvider FindMatchingLocale(this Host host, string name)
    {
        LocaleProvider fallback = null;
        var providers = host.GetServices<LocaleProvider>();
        CultureInfo culture;
        var requested = host.GetCultureOrDefault(name);
        var language = requested.TwoLetterISOLanguageName;
        foreach (var provider in providers)
        {
            culture = provider.lFgZ();
            // Providers that report no culture are skipped.
            if (culture != null)
            {
                var cultureLanguage = culture.TwoLetterISOLanguageName;
                if (culture.Equals(requested))
                {
                    return provider;
                }
                // Only the first language match is kept as fallback; later matches cannot replace
                // it.
                if (fallback == null && StringUtil.Z(cultureLanguage, language))
                {
                    fallback = provider;
                }
            }
        }
        return fallback;
    }

    public static Channel GetDefaultVA(this Host host)
    {
        return host.FindVA(AttributeValues.t);
    }

    /// <summary>
    /// Returns the first channel whose VAFgZ accepts the tag, or null; GetDefaultVA searches with
    /// AttributeValues.t.
    /// </summary>
    public static Channel FindVA(this Host host, string tag)
    {
        foreach (Channel channel in host.GetServices<Channel>())
        {
            if (channel.VAFgZ(tag))
                return channel;
        }
        return null;
    }

    public static bool HasPE(this Host host)
    {
        return host.GetServices<IPersistenceService>().Any();
    }

    public static IPersistenceService GetDefaultPE(this Host host)
    {
        return host.FindPE(AttributeValues.M);
    }

    /// <summary>
    /// Returns the first persistence service for which Exists(tag) is true, or null; GetDefaultPE
    /// searches with AttributeValues.M.
    /// </summary>
    public static IPersistenceService FindPE(this Host host, string tag)
    {
        foreach (IPersistenceService service in host.GetServices<IPersistenceService>())
        {
            if (service.Exists(tag))
                return service;
        }
        return null;
    }

    public static Element2 GetSByName(this Host host, string name)
    {
        return host.GetOptionalProvider<Collection2>()?.SFgZ(name);
    }

    public static void ReportError(this Host host, Exception error)
    {
        // Wraps the exception and sends it as an event with the host as target; nothing is thrown
        // back to the caller.
        var wrapped = new WrapperException(EmbeddedStrings.GetString(-1352009952), error);
        EventBus.SendMessage((EventTarget)host, (DomEvent)wrapped);
    }

    public static Task PostEvent<TValue>(this Host host, string name, TValue value)
    {
        var message = new GenericEvent<TValue>(name, value);
        EventBus.SendMessage((EventTarget)host, (DomEvent)message);
        // Returns the task that message.Z() gives after sending; when that is null, an already
        // finished task with result false is returned.
        return message.Z() ?? Task.FromResult(false);
    }

    public static Host GetSubscopeOrThis(this Host host, string name)
    {
        bool missing = false;
        Host scope = host;
        // An empty name keeps the host itself. Otherwise ResolveScope runs first, and only a null
        // result falls back to ResolvePath, which calls CreateScope.
        if (!string.IsNullOrEmpty(name))
        {
            scope = host.ResolveScope(name);
            missing = null == scope;
        }
        if (missing)
        {
            scope = host.ResolvePath(name);
        }
        return scope;
    }

    public static Host ResolvePath(this Host host, string name)
    {
        ResolveMode2 mode = default(ResolveMode2);
        // One fixed name is turned into null before CreateScope is called with the default resolve
        // mode.
        if (StringUtil.Z(name, EmbeddedStrings.GetString(-1352009900)))
        {
            name = null;
        }
        return host.CreateScope(name, mode);
    }

    public static Host ResolveScope(this Host host, string name)
    {
        // Two fixed names, as well as an empty name, mean the host itself; another fixed name
        // means the current scope, or the host when there is none; any other name goes to
        // FindScope.
        if (string.IsNullOrEmpty(name) || StringUtil.Z(name, EmbeddedStrings.GetString(-1352009911)))
        {
            return host;
        }
        if (StringUtil.Z(name, EmbeddedStrings.GetString(-1352009859)))
        {
            return host.GetScope() ?? host;
        }
        if (StringUtil.Z(name, EmbeddedStrings.GetString(-1352009873)))
        {
            return host;
        }
        return host.FindScope(name);
    }

    public static IEnumerable<Task> GetPendingTasks<TDocument>(this Host host) where TDocument : CompletionOption
    {
        // Without a ContextProvider the result is empty. Otherwise the result is a lazy LINQ
        // sequence of the tasks of operations whose C7FgZ is a TDocument.
        var provider = host.GetService<ContextProvider>();
        if (provider == null)
            return Enumerable.Empty<Task>();

        return provider.iPFgZ()
            .Where(operation => operation.C7FgZ() is TDocument)
            .Select(operation => operation.kAFgZ());
    }
}

/// <summary>
/// Public static defaults for a caption, a handler, a source and a display kind; like
/// DefaultSettings3 they are mutable fields.
/// </summary>
internal static class DefaultCaptions
{
    public static string DefaultCaption = StringTable.r9;
    public static IResolver DefaultHandler = RuleSets.NodeRuleM;
    public static INode DefaultSource = PropertyDefaults.PropertyDefault076;
    public static DisplayMode2 DefaultKind = DisplayMode2.Unknown;
}

internal sealed partial class TextRun : LayoutItem
{
    private readonly TextToken token;
    private PathLengthTable font;
    private FontReader paint;
    private double scale;
    private double horizontalScale;
    private double verticalScale;
    private Alignment3 alignment;
    private bool enabled;
    private bool locked;
    private bool selected;
    private double x, y, width, height;
    private GlyphRun2 wrapping;
    private PageSize hyphenation;
    private double baseline;

    /// <summary>
    /// The scales start at 1.0, the alignment at None and all three flags at false; paint,
    /// wrapping, hyphenation, baseline and the box stay at their defaults.
    /// </summary>
    public TextRun(PathLengthTable font, TextToken token)
    {
        this.SetFont(font);
        this.token = token;
        this.SetScale(1.0);
        this.SetHorizontalScale(1.0);
        this.SetAlignment(Alignment3.None);
        this.SetVerticalScale(1.0);
        this.SetEnabled(false);
        this.SetLocked(false);
        this.SetSelected(false);
    }

    private static readonly char[] spaceChars = new char[] { ' ' };

    public TextToken GetToken()
    {
        return this.token;
    }

    public PathLengthTable GetFont()
    {
        return this.font;
    }

    public void SetFont(PathLengthTable value)
    {
        this.font = value;
    }

    public FontReader GetPaint()
    {
        return this.paint;
    }

    public void SetPaint(FontReader value)
    {
        this.paint = value;
    }

    public double GetScale()
    {
        return this.scale;
    }

    public void SetScale(double value)
    {
        this.scale = value;
    }

    public double GetHorizontalScale()
    {
        return this.horizontalScale;
    }

    public void SetHorizontalScale(double value)
    {
        this.horizontalScale = value;
    }

    /// <summary>
    /// Returns 0 without a font; otherwise the absolute value of the size read from the font's
    /// style accessor, so a negative stored size gives a positive result.
    /// </summary>
    public double GetFontSize()
    {
        if (GetFont() == null)
        {
            return 0.0;
        }
        return Math.Abs(GetFont().GetStyleAccessor().kkq().lvm());
    }

    public ColorValue GetDecoration()
    {
        // Backed by the bum field of the partial class rather than by a field declared here.
        return bum;
    }

    public void SetDecoration(ColorValue value)
    {
        bum = value;
    }

    public double GetVerticalScale()
    {
        return this.verticalScale;
    }

    public void SetVerticalScale(double value)
    {
        this.verticalScale = value;
    }

    public Alignment3 GetAlignment()
    {
        return this.alignment;
    }

    public void SetAlignment(Alignment3 value)
    {
        this.alignment = value;
    }

    public bool GetEnabled()
    {
        return this.enabled;
    }

    public void SetEnabled(bool value)
    {
        this.enabled = value;
    }

    public bool GetLocked()
    {
        return this.locked;
    }

    public void SetLocked(bool value)
    {
        this.locked = value;
    }

    public bool GetSelected()
    {
        return this.selected;
    }

    public void SetSelected(bool value)
    {
        this.selected = value;
    }

    /// <summary>
    /// True only with a font whose style reports u() as true and lvi() as false.
    /// </summary>
    public bool HasUsableFont()
    {
        return this.GetFont() != null && this.GetFont().GetStyleAccessor().kkq().u() && !this.GetFont().GetStyleAccessor().kkq().lvi();
    }

    public double GetX()
    {
        return this.x;
    }

    public void SetX(double value)
    {
        this.x = value;
    }

    public double GetY()
    {
        return this.y;
    }

    public void SetY(double value)
    {
        this.y = value;
    }

    public double GetWidth()
    {
        return this.width;
    }

    public void SetWidth(double value)
    {
        this.width = value;
    }

    public double GetHeight()
    {
        return this.height;
    }

    public void SetHeight(double value)
    {
        this.height = value;
    }

    public GlyphRun2 GetWrapping()
    {
        return this.wrapping;
    }

    public void SetWrapping(GlyphRun2 value)
    {
        this.wrapping = value;
    }

    public PageSize GetHyphenation()
    {
        return this.hyphenation;
    }

    public void SetHyphenation(PageSize value)
    {
        this.hyphenation = value;
    }

    public double GetBaseline()
    {
        return this.baseline;
    }

    public void SetBaseline(double value)
    {
        this.baseline = value;
    }

    /// <summary>
    /// The layout overrides CFFgb and CFFgD return this run's X and Width.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public override double CFFgb()
    {
        return this.GetX();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override double CFFgD()
    {
        return this.GetWidth();
    }

    public bool HasNoFont()
    {
        return this.GetFont() == null;
    }

    public bool HasWhitespaceOnly()
    {
        // Any() makes this true as soon as one character is a separator space, not only when every
        // character is one.
        return this.GetToken().Chars().Any((char ch) => TextIterators.IsSeparatorSpace(ch));
    }

    public override string ToString()
    {
        return new string(this.GetToken().Chars());
    }

    public static TextRun CloneRun(TextRun source)
    {
        // The clone gets no font and a one-space token, so its text and font are not taken from
        // the source.
        TextRun clone = new TextRun(null, new TextToken(0, 0, 0, null, spaceChars, 0.0, 1.0));
        clone.SetPaint(source.GetPaint());
        clone.SetScale(source.GetScale());
        clone.SetHorizontalScale(source.GetHorizontalScale());
        clone.SetAlignment(source.GetAlignment());
        clone.SetDecoration(source.GetDecoration());
        clone.SetVerticalScale(source.GetVerticalScale());
        // Font, token, Selected, hyphenation and baseline are not copied; Selected stays false
        // from the constructor.
        clone.SetLocked(source.GetLocked());
        clone.SetEnabled(source.GetEnabled());
        clone.SetY(source.GetY());
        clone.SetX(source.GetX());
        clone.SetWidth(source.GetWidth());
        clone.SetHeight(source.GetHeight());
        ((LayoutItem)clone).u(((LayoutItem)source).u());
        ((LayoutItem)clone).y(((LayoutItem)source).y());
        clone.SetWrapping(source.GetWrapping());
        return clone;
    }
}
