/// <summary>
/// Wraps another range mapper and forwards size and lookups to it. After each mapping pass it
/// rewrites the integer samples produced, shifting them by an amount read from an optional mask
/// record. MapForward and MapBackward do the same work. Create decides from the arguments and the
/// buffer set whether a mask is used; without one, samples pass through unchanged.
/// </summary>
internal sealed class MaskedLayer : ForwardingNodeBase, IRangeMapper, Grid, Layout
{
    private ByteFlaggedRecord mask;
    private IRangeMapper source;
    private static readonly string[][] keyTable;

    public MaskedLayer(IRangeMapper source, ByteFlaggedRecord mask) : base(source)
    {
        this.source = source;
        this.mask = mask;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int Width() => source.Width();
    [System.Runtime.CompilerServices.SpecialName]
    public int Height() => source.Height();
    public static string[][] GetKeyTable() => keyTable;
    public override QuadNode Lookup(int x, int y) => ((Grid)source).Lookup(x, y);
    public SampleFormat MapForward(int x, int y, int count, QuadNode node, SampleFormat samples) => MapBackward(x, y, count, node, samples);

    public SampleFormat MapBackward(int x, int y, int count, QuadNode node, SampleFormat samples)
    {
        samples = this.source.MapBackward(x, y, count, node, samples);
        if (mask is null || ((CellGrid)mask).CellType(GetScale(), x) is null || samples is null)
            return samples;
        var array = (int[])samples.VzFgZ();
        _ = samples.Channels;
        _ = samples.Stride;
        int width = samples.Length;
        int height = samples.Offset;
        // num covers node.level bits directly below the sign bit, and num2 covers every bit under
        // them. At level 2, num is 0x60000000, num2 is 0x1FFFFFFF, and the bit set in the second
        // branch is 0x10000000.
        int num = (1 << node.level) - 1 << 31 - node.level;
        int num2 = ~num & int.MaxValue;
        int num3 = samples.Depth - width;
        int num4 = (int)((CellGrid)mask).CellType(GetScale(), x);
        // Index of the last sample of the last row. The loops walk backward, and num3 skips the
        // gap between rows whose stride is Depth.
        int num5 = samples.Padding + samples.Depth * (height - 1) + width - 1;
        for (int i = height; i > 0; i--) {
            int num6 = width;
            while (num6 > 0) {
                int num7 = array[num5];
                if ((num7 & num) == 0) {
                    // When the top bits are clear, the sign bit is kept and the value is shifted;
                    // 5 shifted by 3 becomes 40.
                    array[num5] = (num7 & int.MinValue) | (num7 << num4);
                }
                else if ((num7 & num2) != 0) {
                    // When the top bits are set along with lower bits, it keeps the sign and top
                    // bits, clears the rest and sets the next lower bit. At level 2, 0x20000003
                    // becomes 0x30000000.
                    array[num5] = ((num7 & ~num2) | (1 << 30 - node.level));
                }
                num6--;
                num5--;
            }
            num5 -= num3;
        }
        return samples;
    }

    public static MaskedLayer Create(IRangeMapper source, ArgumentCollection args, BufferSet buffers)
    {
        args.ValidateKeysWithPrefix('R', ArgumentCollection.FlattenFirstValues(keyTable));
        // Any value for this option, even false, turns the mask off, and so does a missing Marker.
        if (args.GetBoolean(EmbeddedStrings.GetString(-1351894293)) is not null || buffers.Marker is null)
            return new MaskedLayer(source, null);
        return new MaskedLayer(source, buffers.Marker);
    }

    static MaskedLayer()
    {
        keyTable = new string[][]
        {
            new string[]
            {
                EmbeddedStrings.GetString(-1351894293),
                null,
                EmbeddedStrings.GetString(-1351899875),
                null
            }
        };
    }
}
