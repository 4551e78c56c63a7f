/*
 * Gives subclasses a default single-window geometry, so they only have to implement the six
 * abstract stepping and transform members. The Left, Top and Depth fields back every position
 * getter, the spacing-style getters report zero, and each index reports one segment of size one.
 * Window lookups accept only segment zero, so callers that loop over GetSegmentCount stay in range
 * by default.
 */
using System;

internal abstract class CompressionStreamBase : ICellTransform, ICodec2
{
    /// <summary>
    /// These three fields are the only state here; subclasses set them, and the default getters
    /// return them unchanged.
    /// </summary>
    protected internal int Left;
    protected internal int Top;
    protected internal int Depth;
    public abstract void Reset();
    public abstract bool TryStep(int step);
    public abstract int ComputeIndex(int index);
    public abstract SampleFormat Transform(SampleFormat format, int index);
    public abstract int ClampIndex(int index);
    public abstract SampleFormat InverseTransform(SampleFormat format, int index);
    protected CompressionStreamBase()
    {
    }
    public virtual int GetLeft()
    {
        return this.Left;
    }
    public virtual int GetTop()
    {
        return this.Top;
    }
    public virtual int GetLeftEdge()
    {
        return this.Left;
    }
    public virtual int GetTopEdge()
    {
        return this.Top;
    }
    public virtual int GetLeftBound()
    {
        return this.Left;
    }
    public virtual int GetTopBound()
    {
        return this.Top;
    }
    public virtual int GetDepth()
    {
        return this.Depth;
    }
    public virtual int GetPadding()
    {
        return 0;
    }
    public virtual int GetMargin()
    {
        return 0;
    }
    public virtual int GetOffset()
    {
        return 0;
    }
    public virtual int GetGap()
    {
        return 0;
    }
    public virtual int GetSpacing()
    {
        return 0;
    }
    /// <summary>
    /// One segment of size one per index matches the segment-zero checks in GetWindowStart,
    /// GetWindowEnd and SelectWindow; a subclass that reports more segments must override those as
    /// well.
    /// </summary>
    public virtual int GetSegmentCount(int index)
    {
        return 1;
    }
    public virtual int GetSegmentSize(int index)
    {
        return 1;
    }
    /// <summary>
    /// The index argument is ignored; any segment other than zero throws, otherwise Left is
    /// returned (Top in GetWindowEnd).
    /// </summary>
    public virtual int GetWindowStart(int segment, int index)
    {
        if (segment != 0)
        {
            throw new Exception(EmbeddedStrings.GetString(-1351895362));
        }
        return this.Left;
    }
    public virtual int GetWindowEnd(int segment, int index)
    {
        if (segment != 0)
        {
            throw new Exception(EmbeddedStrings.GetString(-1351895362));
        }
        return this.Top;
    }
    public virtual int GetLeftFor(int index)
    {
        return this.Left;
    }
    public virtual int GetTopFor(int index)
    {
        return this.Top;
    }
    /// <summary>
    /// Only the pair (0, 0) is accepted, and the call changes no state.
    /// </summary>
    public virtual void SelectWindow(int segment, int index)
    {
        if (segment != 0 || index != 0)
        {
            throw new ArgumentException();
        }
    }
    /// <summary>
    /// Unless overridden, validation always fails by throwing DataFormatException.
    /// </summary>
    public virtual void Validate()
    {
        throw new DataFormatException();
    }
    /// <summary>
    /// Reuses the caller's GridPosition when one is given and allocates only for null; FillOne
    /// follows the same pattern with 1, 1.
    /// </summary>
    public virtual GridPosition FillZero(GridPosition position)
    {
        if (position != null)
        {
            position.Row = 0;
            position.Column = 0;
            return position;
        }
        return new GridPosition(0, 0);
    }
    public virtual int GetBias(int index)
    {
        return 0;
    }
    public virtual int GetDepthFor(int index)
    {
        return 0;
    }
    public virtual GridPosition FillOne(GridPosition position)
    {
        if (position != null)
        {
            position.Row = 1;
            position.Column = 1;
            return position;
        }
        return new GridPosition(1, 1);
    }
    public virtual int GetStatus()
    {
        return 1;
    }
}
