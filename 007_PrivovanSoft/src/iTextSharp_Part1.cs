/// <summary>
/// Keeps fixed-length arrays of 16-bit samples together with a stride (PixelBuffer, whose Create
/// picks a subclass by shape.T), and walks a binary stream of length/type boxes (ChunkReader).
/// Parse checks a three-value signature or falls back to a single marker check. It then loops over
/// box headers, requires exactly one header box before any data box, and records the position and
/// length of each data box. GetOffsets, FirstOffset and FirstLength read those records afterwards.
/// DefaultMarker is a parentless singleton node.
/// </summary>
internal abstract class PixelBuffer : LayoutBase {
    protected internal int stride;
    protected internal short[] samples;

    /// <summary>
    /// Both constructors allocate samples with the given length, so GetSample accepts indices 0 to
    /// length - 1.
    /// </summary>
    protected internal PixelBuffer(int length, int stride) : base(default(ArrayShape), length) {
        this.samples = new short[length];
        this.stride = stride;
    }

    protected internal PixelBuffer(ArrayShape shape, int length, int stride) : base(shape, length) {
        this.stride = stride;
        this.samples = new short[length];
    }

    public override string ToString() {
        System.Text.StringBuilder builder = new System.Text.StringBuilder(EmbeddedStrings.GetString(-1352119403));
        builder.Append(EmbeddedStrings.GetString(-1352119361) + this.stride.ToString());
        builder.Append(EmbeddedStrings.GetString(-1352119373) + this.stride.ToString());
        return builder.Append(']').ToString();
    }

    /// <summary>
    /// Prints samples ten per line up to Position: Position / 10 full rows, then a labelled partial
    /// row of Position % 10 items. With Position 23, rows start at 0 and 10, and a row labelled 20
    /// holds samples 20 to 22. Position 20 still prints an empty row labelled 20. A Position beyond
    /// the length of samples throws IndexOutOfRangeException.
    /// </summary>
    public virtual string Describe() {
        System.Text.StringBuilder builder = new System.Text.StringBuilder(EmbeddedStrings.GetString(-1352119330) + LayoutBase.NewLine);
        builder.Append(EmbeddedStrings.GetString(-1352119349) + this.stride.ToString() + LayoutBase.NewLine);
        int row = 0;
        int column;
        for (; row < this.Position / 10; row++) {
            builder.Append(EmbeddedStrings.GetString(-1352119305) + (10 * row).ToString() + EmbeddedStrings.GetString(-1352119318));
            column = 0;
            for (; column < 10; column++) {
                builder.Append(this.samples[10 * row + column]).Append(' ');
            }

            builder.Append(LayoutBase.NewLine);
        }

        builder.Append(EmbeddedStrings.GetString(-1352119305) + (10 * row).ToString() + EmbeddedStrings.GetString(-1352119318));
        column = 0;
        for (; column < this.Position % 10; column++) {
            builder.Append(this.samples[10 * row + column].ToString() + EmbeddedStrings.GetString(-1352011435));
        }

        builder.Append(LayoutBase.NewLine + LayoutBase.NewLine);
        return builder.ToString();
    }

    /// <summary>
    /// A shape.T of 1 selects CurveTable; every other value, including 0, selects
    /// InterpolatedCurve.
    /// </summary>
    public static PixelBuffer Create(ArrayShape shape, int length, int stride) {
        if (shape.T == 1) {
            return new CurveTable(shape, length, stride);
        }

        return new InterpolatedCurve(shape, length, stride);
    }

    public short GetSample(int index) {
        return this.samples[index];
    }
}

/// <summary>
/// The private constructor makes Instance the only object. Parent() returns null and Label()
/// returns EasingNames.T.
/// </summary>
internal sealed class DefaultMarker : IWrapper, INode {
    private DefaultMarker() {
    }

    public static readonly DefaultMarker Instance = new DefaultMarker();

    public INode Parent() {
        return null;
    }

    public string Label() {
        return EasingNames.T;
    }
}

/// <summary>
/// Single-use parser state. The offsets and lengths lists stay null until the first data box is
/// recorded, and Complete is true on the signature path and false on the fallback path.
/// </summary>
internal sealed class ChunkReader {
    private BinaryStreamBase stream;
    private System.Collections.ArrayList offsets;
    private System.Collections.ArrayList lengths;
    public bool Complete;

    public ChunkReader(BinaryStreamBase stream) {
        this.stream = stream;
    }

    /// <summary>
    /// Requires a Parse that recorded boxes. On the fallback path offsets stays null and this
    /// throws NullReferenceException. Each boxed int is widened to long.
    /// </summary>
    public long[] GetOffsets() {
        int count = this.offsets.Count;
        long[] result = new long[count];
        for (int index = 0; index < count; index++) {
            result[index] = (int) this.offsets[index];
        }

        return result;
    }

    public int FirstOffset() {
        return (int) this.offsets[0];
    }

    public int FirstLength() {
        return (int) this.lengths[0];
    }

    public void Parse() {
        int boxType, boxLength;
        long extendedLength = 0L;
        int boxStart;
        bool headerSeen = false;
        bool lastBox = false;
        try {
            // All three leading values must match. If any differs, kMFgZ(0) is called and eMFgZ
            // must return -177, or an exception is thrown. On success Complete becomes false,
            // kMFgZ(0) is called again, and no boxes are parsed.
            if (this.stream.eMFgC() != 12 || this.stream.eMFgC() != 1783636000 || this.stream.eMFgC() != 218793738) {
                this.stream.kMFgZ(0);
                if (((BinaryStream)this.stream).eMFgZ() != -177) {
                    throw new System.Exception(EmbeddedStrings.GetString(-1351889444));
                }

                this.Complete = false;
                this.stream.kMFgZ(0);
                return;
            }

            this.Complete = true;
            if (!ReadSignature()) {
                throw new System.Exception(EmbeddedStrings.GetString(-1351889896));
            }

            // Each iteration reads a length and a type at the position kMFgZ() reports, and the
            // box whose start plus length equals kMFgu() is marked last. A length of 0 makes the
            // box run to kMFgu(). A length of 1 is refused with an IOException after eMFgu is
            // read.
            while (!lastBox) {
                boxStart = this.stream.kMFgZ();
                boxLength = this.stream.eMFgC();
                if (boxStart + boxLength == this.stream.kMFgu()) {
                    lastBox = true;
                }

                boxType = this.stream.eMFgC();
                if (boxLength == 0) {
                    lastBox = true;
                    boxLength = this.stream.kMFgu() - this.stream.kMFgZ();
                }
                else {
                    if (boxLength == 1) {
                        extendedLength = ((BinaryStream)this.stream).eMFgu();
                        throw new System.IO.IOException(EmbeddedStrings.GetString(-1351889878));
                    }

                    extendedLength = 0L;
                }

                // A 1785737827 box before any 1785737832 box fails, and a second 1785737832 box
                // also fails. Other listed types go to their readers, and unknown types are
                // reported through FMFgZ(2, ...) with the type in hex without stopping the loop.
                switch (boxType) {
                    case 1785737827:
                        if (!headerSeen) {
                            throw new System.Exception(EmbeddedStrings.GetString(-1351889833));
                        }

                        RecordOffset((long) boxStart, boxLength, extendedLength);
                        break;
                    case 1785737832:
                        if (headerSeen) {
                            throw new System.Exception(EmbeddedStrings.GetString(-1351889787));
                        }

                        this.OpenSection((long) boxStart, boxLength, extendedLength);
                        headerSeen = true;
                        break;
                    case 1685074537:
                        this.ReadCount(boxLength);
                        break;
                    case 2020437024:
                        this.ReadFlags(boxLength);
                        break;
                    case 1970628964:
                        this.ReadLabel(boxLength);
                        break;
                    case 1969843814:
                        this.ReadSpacing(boxLength);
                        break;
                    case 1920099697:
                        this.ReadExtent(boxLength);
                        break;
                    default:
                        HandlerRegistry4.CurrentFormat().FMFgZ(2, EmbeddedStrings.GetString(-1351889716) + System.Convert.ToString(boxType, 16));
                        break;
                }

                // The next header is read after kMFgZ(boxStart + boxLength), so box boundaries
                // follow the declared lengths rather than what each reader consumed.
                if (!lastBox) {
                    this.stream.kMFgZ(boxStart + boxLength);
                }
            }
        }
        catch (System.IO.EndOfStreamException) {
            throw new System.Exception(EmbeddedStrings.GetString(-1351889677));
        }

        // A stream with no recorded data box fails here even if every header was valid.
        if (this.offsets == null || this.offsets.Count == 0) {
            throw new System.Exception(EmbeddedStrings.GetString(-1351889098));
        }

        return;
    }

    /// <summary>
    /// Throws on a length of 0 before the type is checked, returns false on a wrong type, and
    /// throws IOException on a length of 1. It then skips two values and scans (boxLength - 16) / 4
    /// more for 1785737760; a length of 28 scans three values.
    /// </summary>
    public bool ReadSignature() {
        int boxLength;
        bool found = false;
        this.stream.kMFgZ();
        boxLength = this.stream.eMFgC();
        if (boxLength == 0) {
            throw new System.Exception(EmbeddedStrings.GetString(-1351889028));
        }

        if (this.stream.eMFgC() != 1718909296) {
            return false;
        }

        if (boxLength == 1) {
            ((BinaryStream)this.stream).eMFgu();
            throw new System.IO.IOException(EmbeddedStrings.GetString(-1351889878));
        }

        this.stream.eMFgC();
        this.stream.eMFgC();
        for (int remaining = (boxLength - 16) / 4; remaining > 0; remaining--) {
            if (this.stream.eMFgC() == 1785737760) {
                found = true;
            }
        }

        if (!found) {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Only rejects a zero length. Parse replaces a zero header length with kMFgu() - kMFgZ(), so
    /// this throws only when that remainder is also zero.
    /// </summary>
    public bool OpenSection(long start, int length, long extendedLength) {
        if (length == 0) {
            throw new System.Exception(EmbeddedStrings.GetString(-1351888995));
        }

        return true;
    }

    /// <summary>
    /// Stores the current kMFgZ() value, not the start argument, together with the box length. Both
    /// lists are created lazily as synchronized ArrayLists of capacity 10 and stay index-aligned.
    /// </summary>
    public bool RecordOffset(long start, int length, long extendedLength) {
        int position = this.stream.kMFgZ();
        if (this.offsets == default(System.Collections.ArrayList)) {
            this.offsets = System.Collections.ArrayList.Synchronized(new System.Collections.ArrayList(10));
        }

        this.offsets.Add((object) position);
        if (this.lengths == default(System.Collections.ArrayList)) {
            this.lengths = System.Collections.ArrayList.Synchronized(new System.Collections.ArrayList(10));
        }

        this.lengths.Add((object) length);
        return true;
    }

    public void ReadCount(int length) {
    }

    public void ReadFlags(int length) {
    }

    public void ReadLabel(int length) {
    }

    public void ReadSpacing(int length) {
    }

    public void ReadExtent(int length) {
    }
}
