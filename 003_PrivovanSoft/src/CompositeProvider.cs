using System;

internal sealed class CompositeProvider : Binding
{
    private readonly Binding inner;

    public CompositeProvider(Binding inner)
    {
        this.inner = inner;
    }

    /// <summary>
    /// Resolves up to four values, advancing the cursor after each, and returns the non-null ones
    /// wrapped together, or null if none.
    /// </summary>
    public INode Resolve(CharCursor cursor)
    {
        INode[] values = new INode[4];
        Int32 count = 0;
        for (int index = 0; index < values.Length; index++)
        {
            values[count] = this.inner.Resolve(cursor);
            CharReader.u(cursor);
            // Each value is stored at count, not index, so a null at one position is overwritten by
            // the next value and the non-null values stay packed at the front.
            if (values[count] != null)
            {
                count++;
            }
        }
        if (count > 0)
        {
            INode[] result = new INode[count];
            Array.Copy(values, result, count);
            return new IStyleSurrogate(result);
        }
        return null;
    }
}
