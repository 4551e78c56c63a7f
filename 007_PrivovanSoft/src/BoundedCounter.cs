/*
 * Exposes three inherited integers as value, step and limit, and TryAdvance moves the value by a
 * delta within bounds.
 */
using System;

internal sealed class BoundedCounter : IntTriple
{

    internal BoundedCounter(int first, int second, int third) : base(first, second, third)
    {
    }
    public int GetValue()
    {
        return base.first;
    }
    public void SetValue(int value)
    {
        base.first = value;
    }
    public int GetStep()
    {
        return base.second;
    }
    public void SetStep(int value)
    {
        base.second = value;
    }
    public int GetLimit()
    {
        return base.third;
    }
    public void SetLimit(int value)
    {
        base.third = value;
    }
    /// <summary>
    /// A value already below minimum is left unchanged and returns true.
    /// </summary>
    internal bool TryAdvance(int minimum, int delta)
    {
        if (base.first >= minimum)
        {
            // Clamps into minimum..1048575, so value 10, delta -20, minimum 0 gives 0.
            base.first = System.Math.Min(System.Math.Max(base.first + delta, minimum), 1048575);
            // Only true when minimum exceeds 1048575, because Min then pulls the value under it.
            if (base.first < minimum)
            {
                return false;
            }
        }
        return true;
    }
}
