/*
 * Abstract base for per-component decoders that wrap another ICellTransform. Create checks the
 * option keys and then picks a concrete decoder from the aon value that decoderInfo.XvFgZ()
 * reports. The constructor sizes a family of per-component arrays from the source's depth.
 * Transform, InverseTransform and ComputeIndex pass straight through to the wrapped source, so a
 * subclass overrides only what it changes. EnsureBuffer and CopyTileState prepare a SampleFormat's
 * int or float buffer, and DecoderState records six layout fields of a SampleFormat so two layouts
 * can be compared.
 */
using System;

internal abstract class ComponentDecoder : DelegatingNodeBase, ICellTransform, ICodec2
{
    protected internal ChannelState[] lowPassBands;

    protected internal FloatMatrix[] highPassBands;

    protected internal ChannelState[] lowBands;

    protected internal FloatMatrix[] highBands;

    protected internal int[][] lowIndices;

    protected internal float[][] lowCoefficients;

    protected internal float[][] highCoefficients;

    protected internal int[][] highIndices;

    protected internal int[] halfRanges;

    protected internal int[] maxValues;

    protected internal int[] precisions;

    protected internal ArgumentCollection exhibitor;

    protected internal ExtraChunkReader decoderInfo;

    protected internal int componentCount;

    protected internal ICellTransform source;

    protected internal SampleFormat[] tiles;

    protected internal DecoderState state;

    /// <summary>
    /// One row of four option entries, whose second entry is null. GetComponentNames returns this
    /// same array rather than a copy, so a change a caller makes is seen by every later caller and
    /// by the key check in Create.
    /// </summary>
    private static readonly string[][] options = new string[1][]
    {
        new string[4] { EmbeddedStrings.GetString(-1352122121), null, EmbeddedStrings.GetString(-1352121570), EmbeddedStrings.GetString(-1352009839) }
    };

    protected internal static readonly string NewLine = Environment.NewLine;

    protected internal ComponentDecoder(ICellTransform source, ExtraChunkReader decoderInfo)
        : base(source)
    {
        InitializeState();
        this.source = source;
        this.decoderInfo = decoderInfo;
        // This call must come after both assignments, because InitializeComponents reads source
        // and decoderInfo and would otherwise dereference null. The state created above holds only
        // the owner reference, so it can be built first.
        InitializeComponents();
    }

    private void InitializeState()
    {
        state = new DecoderState(this);
    }

    public static string[][] GetComponentNames()
    {
        return options;
    }

    /// <summary>
    /// Makes sure the format holds a buffer of at least Length * Offset elements: int[] for data
    /// type 3 and float[] for type 4, while any other type throws ArgumentException. A large enough
    /// buffer is kept, even a longer one. For example, Length 64 and Offset 32 need 2048 elements,
    /// so a 4096-element array stays and a 1024-element one is replaced.
    /// </summary>
    protected internal static void EnsureBuffer(SampleFormat format)
    {
        switch (format.GetDataType())
        {
            default:
                {
                    throw new ArgumentException(EmbeddedStrings.GetString(-1352121564));
                }
            case 3:
                if (format.VzFgZ() == null || ((int[])format.VzFgZ()).Length < format.Length * format.Offset)
                {
                    format.WriteValue(new int[format.Length * format.Offset]);
                }
                break;
            case 4:
                if (format.VzFgZ() == null || ((float[])format.VzFgZ()).Length < format.Length * format.Offset)
                {
                    format.WriteValue(new float[format.Length * format.Offset]);
                }
                break;
        }
    }

    /// <summary>
    /// Gives target the source's Offset, Length, Channels and Stride with zero Padding, then makes
    /// sure target owns a buffer big enough for them. An unsupported data type on target throws
    /// from EnsureBuffer.
    /// </summary>
    protected internal static void CopyTileState(SampleFormat target, SampleFormat source)
    {
        target.Padding = 0;
        target.Offset = source.Offset;
        target.Length = source.Length;
        target.Channels = source.Channels;
        target.Stride = source.Stride;
        target.Depth = source.Length;
        EnsureBuffer(target);
    }

    /// <summary>
    /// Option keys that start with 'I' are checked against the first entries of options before any
    /// decoder is built. sRGB is handled ahead of the switch. Unknown yields null instead of a
    /// decoder, so callers must handle a null result, and any other value throws ContentException.
    /// </summary>
    public static ICellTransform Create(ICellTransform source, ExtraChunkReader decoderInfo)
    {
        decoderInfo.exh.ValidateKeysWithPrefix('I', ArgumentCollection.FlattenFirstValues(options));
        if (decoderInfo.XvFgZ() == ExtraChunkReader.aon.sRGB)
        {
            return Wv.Z(source, decoderInfo);
        }
        switch (decoderInfo.XvFgZ())
        {
            case ExtraChunkReader.aon.GreyScale:
                return TupleWrapper.Create(source, decoderInfo);
            case ExtraChunkReader.aon.sYCC:
                return gv.Z(source, decoderInfo);
            case ExtraChunkReader.aon.esRGB:
                return QuantizedTransform.Create(source, decoderInfo);
            case ExtraChunkReader.aon.Unknown:
                return null;
            default:
                throw new ContentException(EmbeddedStrings.GetString(-1352121536));
        }
    }

    /// <summary>
    /// Allocates one slot per component in every per-component array, with the count taken from the
    /// source's GetDepth(). The inner index and coefficient arrays are left null here.
    /// </summary>
    private void InitializeComponents()
    {
        exhibitor = decoderInfo.exh;
        componentCount = ((ICodec2)source).GetDepth();
        halfRanges = new int[componentCount];
        maxValues = new int[componentCount];
        precisions = new int[componentCount];
        tiles = new SampleFormat[componentCount];
        lowPassBands = new ChannelState[componentCount];
        highPassBands = new FloatMatrix[componentCount];
        lowBands = new ChannelState[componentCount];
        highBands = new FloatMatrix[componentCount];
        lowIndices = new int[componentCount][];
        lowCoefficients = new float[componentCount][];
        highIndices = new int[componentCount][];
        highCoefficients = new float[componentCount][];
        for (int i = 0; i < componentCount; i++)
        {
            // Subtraction binds tighter than <<, so the shift is Clamp(i) - 1. For a Clamp of 8,
            // halfRanges gets 1 << 7 = 128 and maxValues gets 255.
            halfRanges[i] = 1 << ((ICodec2)source).Clamp(i) - 1;
            maxValues[i] = (1 << ((ICodec2)source).Clamp(i)) - 1;
            precisions[i] = source.ComputeIndex(i);
            lowPassBands[i] = new ChannelState();
            highPassBands[i] = new FloatMatrix();
            // lowBands[i] and highBands[i] are new objects whose D is assigned from the matching
            // pass-band object created just above.
            lowBands[i] = new ChannelState
            {
                D = lowPassBands[i].D
            };
            highBands[i] = new FloatMatrix
            {
                D = highPassBands[i].D
            };
        }
    }

    /// <summary>
    /// These three members forward directly to the wrapped source, so a subclass that doesn't
    /// override them behaves like the source.
    /// </summary>
    public virtual int ComputeIndex(int component)
    {
        return source.ComputeIndex(component);
    }

    public virtual SampleFormat InverseTransform(SampleFormat format, int component)
    {
        return source.InverseTransform(format, component);
    }

    public virtual SampleFormat Transform(SampleFormat format, int component)
    {
        return source.Transform(format, component);
    }

    /// <summary>
    /// Snapshot of a SampleFormat's Offset, Length, Channels, Stride, Padding and Depth. Every
    /// field is -1 after Reset or the owner-only constructor, so two unset states match each other.
    /// </summary>
    protected internal sealed class DecoderState
    {
        private ComponentDecoder owner;

        private int offset = -1;

        private int length = -1;

        private int channels = -1;

        private int stride = -1;

        private int padding = -1;

        private int depth = -1;

        public DecoderState(ComponentDecoder owner)
        {
            SetOwner(owner);
            Reset();
        }

        public DecoderState(ComponentDecoder owner, SampleFormat format)
        {
            SetOwner(owner);
            Capture(format);
        }

        private void SetOwner(ComponentDecoder value)
        {
            owner = value;
        }

        public ComponentDecoder GetOwner()
        {
            return owner;
        }

        public void Capture(SampleFormat format)
        {
            offset = format.Offset;
            length = format.Length;
            channels = format.Channels;
            stride = format.Stride;
            padding = format.Padding;
            depth = format.Depth;
        }

        public void Reset()
        {
            offset = length = channels = stride = padding = depth = -1;
        }

        /// <summary>
        /// Compares all six values field by field; the owner is not compared.
        /// </summary>
        public bool Matches(DecoderState other)
        {
            return offset == other.offset && length == other.length && channels == other.channels && stride == other.stride && padding == other.padding && depth == other.depth;
        }
    }
}
