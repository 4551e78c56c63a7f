/// <summary>
/// Models an axis-aligned segment between two PageSize points, or a bare position line, as a band
/// of thickness path.u() centered on an anchor coordinate. The path constructor classifies the
/// segment as Vertical when both points share GetWidth(), Horizontal when they share GetHeight(),
/// and None otherwise, and puts the other coordinate into Low and High in ascending order. The
/// Source accessors fall back to fixed defaults when no path is attached.
/// </summary>
internal sealed class AlignedSpan
{
    private readonly StrokedPath source;
    private readonly Orientation2 kind;
    private readonly double anchor;
    private readonly double start;
    private readonly double end;
    private readonly double low;
    private readonly double high;
    public AlignedSpan(StrokedPath path, PageSize from, PageSize to)
    {
        source = path;
        // Equal first coordinates are tested first, so two identical points count as Vertical with
        // a Span of 0.
        if (from.GetWidth() == to.GetWidth())
        {
            kind = Orientation2.Vertical;
            anchor = from.GetWidth();
            if (from.GetHeight() < to.GetHeight())
            {
                low = from.GetHeight();
                high = to.GetHeight();
            }
            else
            {
                low = to.GetHeight();
                high = from.GetHeight();
            }
        }
        else if (from.GetHeight() == to.GetHeight())
        {
            kind = Orientation2.Horizontal;
            anchor = from.GetHeight();
            if (from.GetWidth() < to.GetWidth())
            {
                low = from.GetWidth();
                high = to.GetWidth();
            }
            else
            {
                low = to.GetWidth();
                high = from.GetWidth();
            }
        }
        else
        {
            // For None the anchor, low and high stay 0, so Start and End come out as -u/2 and
            // +u/2.
            kind = Orientation2.None;
        }
        // The band is centered on the anchor: an anchor of 10 with a u() of 2 gives start 9 and
        // end 11.
        start = Anchor() - path.u() / 2.0;
        end = Start() + path.u();
    }
    public AlignedSpan(double position, Orientation2 orientation)
    {
        source = null;
        // A position-only span has zero width: anchor, start and end all equal the position, while
        // Low and High stay 0.
        anchor = (start = (end = position));
        kind = orientation;
    }
    public StrokedPath Source()
    {
        return source;
    }
    public Orientation2 Kind()
    {
        return kind;
    }
    public double Anchor()
    {
        return anchor;
    }
    public double Start()
    {
        return start;
    }
    public double End()
    {
        return end;
    }
    public double Low()
    {
        return low;
    }
    public double High()
    {
        return high;
    }
    public double SourceOffset()
    {
        if (Source() != null)
        {
            return Source().u();
        }
        return 0.0;
    }
    public ColorValue SourceUnit()
    {
        if (Source() != null)
        {
            return Source().kba();
        }
        return ColorValue.dih;
    }
    public double SourceScale()
    {
        if (Source() != null)
        {
            return Source().kbb();
        }
        return 1.0;
    }
    public double Span()
    {
        return High() - Low();
    }
    /// <summary>
    /// Unlike the other Source accessors this has no fallback, so it needs a span built from a
    /// path.
    /// </summary>
    public uint SourceId()
    {
        return Source().jjg();
    }
}
