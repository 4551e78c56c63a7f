/// <summary>
/// Abstract decorator for Layout that passes every member through to the wrapped inner instance, so
/// a subclass overrides only what it changes. Reposition and Refresh also cache the result of
/// GetScale in cachedValue once the inner call has returned.
/// </summary>
internal abstract class ForwardingNodeBase : Layout
{
    /// <summary>
    /// Only Reposition and Refresh write it in this class, so before either runs it holds the
    /// default zero.
    /// </summary>
    protected internal int cachedValue;
    /// <summary>
    /// Not readonly and visible to subclasses, so the target can be swapped after construction.
    /// </summary>
    protected internal Layout inner;

    protected internal ForwardingNodeBase(Layout inner)
    {
        this.inner = inner;
    }

    public virtual int GetMin()
    {
        return inner.GetMin();
    }

    public virtual int GetMax()
    {
        return inner.GetMax();
    }

    public virtual int GetStep()
    {
        return inner.GetStep();
    }

    public virtual int GetScale()
    {
        return inner.GetScale();
    }

    public virtual int GetOffset()
    {
        return inner.GetOffset();
    }

    public virtual int GetLimit()
    {
        return inner.GetLimit();
    }

    public virtual int Evaluate(int value)
    {
        return inner.Evaluate(value);
    }

    public virtual int Convert(int value)
    {
        return inner.Convert(value);
    }

    public virtual int Rescale(int value)
    {
        return inner.Rescale(value);
    }

    public virtual int Normalize(int value)
    {
        return inner.Normalize(value);
    }

    public virtual int Quantize(int value)
    {
        return inner.Quantize(value);
    }

    public virtual int Round(int value)
    {
        return inner.Round(value);
    }

    public virtual int Interpolate(int first, int second, int third)
    {
        return inner.Interpolate(first, second, third);
    }

    public virtual int Extrapolate(int first, int second, int third)
    {
        return inner.Extrapolate(first, second, third);
    }

    public virtual int Lookup(int first, int second)
    {
        return inner.Lookup(first, second);
    }

    public virtual int Search(int first, int second)
    {
        return inner.Search(first, second);
    }

    public virtual void Reposition(int first, int second)
    {
        inner.Reposition(first, second);
        // GetScale is virtual, so an overriding subclass controls what is cached. It is read after
        // the inner call, so it reflects the repositioned state.
        cachedValue = GetScale();
    }

    public virtual void Refresh()
    {
        inner.Refresh();
        // Same caching as Reposition, so both mutating paths refresh cachedValue from the current
        // scale.
        cachedValue = GetScale();
    }

    public virtual GridPosition Apply(GridPosition position)
    {
        return inner.Apply(position);
    }

    public virtual int Blend(int first, int second)
    {
        return inner.Blend(first, second);
    }

    public virtual int Mix(int first, int second)
    {
        return inner.Mix(first, second);
    }

    public virtual int Wrap(int value)
    {
        return inner.Wrap(value);
    }

    public virtual int Fit(int value)
    {
        return inner.Fit(value);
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
