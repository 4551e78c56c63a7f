/// <summary>
/// Abstract wrapper around an ImageLayer. It forwards LoFgZ, LoFgu and Lookup to the layer; Lookup
/// goes through a cast to Grid, which throws InvalidCastException if the layer is not a Grid.
/// Subclasses supply the forward and backward mapping of a sample at a grid position and component.
/// GetNames returns the shared two-row string table, not a copy.
/// </summary>
internal abstract class ForwardingSource : ForwardingNodeBase, IRangeMapper, Grid, Layout
{
    protected internal ImageLayer source;

    private static readonly string[][] names = new string[2][]
    {
        new string[4] { EmbeddedStrings.GetString(-1351878157), EmbeddedStrings.GetString(-1352125675), EmbeddedStrings.GetString(-1351881096), EmbeddedStrings.GetString(-1352009832) },
        new string[4] { EmbeddedStrings.GetString(-1351878147), EmbeddedStrings.GetString(-1352125675), EmbeddedStrings.GetString(-1351880980), EmbeddedStrings.GetString(-1352009832) }
    };

    public ForwardingSource(ImageLayer source)
        : base(source)
    {
        this.source = source;
    }

    public virtual int LoFgZ()
    {
        return source.LoFgZ();
    }

    public virtual int LoFgu()
    {
        return source.LoFgu();
    }

    public static string[][] GetNames()
    {
        return names;
    }

    public override QuadNode Lookup(int x, int y)
    {
        return ((Grid)source).Lookup(x, y);
    }

    public abstract SampleFormat MapForward(int x, int y, int component, QuadNode node, SampleFormat format);

    public abstract SampleFormat MapBackward(int x, int y, int component, QuadNode node, SampleFormat format);
}
