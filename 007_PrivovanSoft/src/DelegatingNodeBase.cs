/// <summary>
/// Abstract decorator for ICodec2 that forwards every member to the wrapped inner instance, so a
/// subclass overrides only the members it changes. The two mutating calls, Assign and Refresh, also
/// store the result of GetLength in cachedValue after the inner call returns.
/// </summary>
internal abstract class DelegatingNodeBase : ICodec2
{
    /// <summary>
    /// Nothing in this class writes it except Assign and Refresh, so until one of them runs it
    /// holds the default zero.
    /// </summary>
    protected internal int cachedValue;
    /// <summary>
    /// The wrapped instance is protected internal and not readonly, so a subclass may replace it
    /// after construction.
    /// </summary>
    protected internal ICodec2 inner;

    protected internal DelegatingNodeBase(ICodec2 inner)
    {
        this.inner = inner;
    }

    public virtual int GetWidth()
    {
        return inner.GetWidth();
    }

    public virtual int GetHeight()
    {
        return inner.GetHeight();
    }

    public virtual int GetLeft()
    {
        return inner.GetLeft();
    }

    public virtual int GetTop()
    {
        return inner.GetTop();
    }

    public virtual int GetRight()
    {
        return inner.GetRight();
    }

    public virtual int GetBottom()
    {
        return inner.GetBottom();
    }

    public virtual int GetDepth()
    {
        return inner.GetDepth();
    }

    public virtual int GetLength()
    {
        return inner.GetLength();
    }

    public virtual int GetCapacity()
    {
        return inner.GetCapacity();
    }

    public virtual int GetOffset()
    {
        return inner.GetOffset();
    }

    public virtual int GetStride()
    {
        return inner.GetStride();
    }

    public virtual int GetAlign()
    {
        return inner.GetAlign();
    }

    public virtual int Measure(int value)
    {
        return inner.Measure(value);
    }

    public virtual int Scale(int value)
    {
        return inner.Scale(value);
    }

    public virtual int Combine(int first, int second)
    {
        return inner.Combine(first, second);
    }

    public virtual int Blend(int first, int second)
    {
        return inner.Blend(first, second);
    }

    public virtual int Shift(int value)
    {
        return inner.Shift(value);
    }

    public virtual int Rotate(int value)
    {
        return inner.Rotate(value);
    }

    public virtual int Clamp(int value)
    {
        return inner.Clamp(value);
    }

    public virtual void Assign(int first, int second)
    {
        inner.Assign(first, second);
        // GetLength is called through the virtual method, so a subclass override decides what gets
        // cached. It is read only after the inner state has changed.
        cachedValue = GetLength();
    }

    public virtual void Refresh()
    {
        inner.Refresh();
        // Same caching as Assign, so both mutating paths refresh cachedValue from the current
        // length.
        cachedValue = GetLength();
    }

    public virtual GridPosition Apply(GridPosition position)
    {
        return inner.Apply(position);
    }

    public virtual int Fit(int value)
    {
        return inner.Fit(value);
    }

    public virtual int Wrap(int value)
    {
        return inner.Wrap(value);
    }

    public virtual GridPosition Transform(GridPosition position)
    {
        return inner.Transform(position);
    }

    public virtual int GetPending()
    {
        return inner.GetPending();
    }
}
