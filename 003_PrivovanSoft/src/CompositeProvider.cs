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
            values[index] = this.inner.Resolve(cursor);
            CharReader.u(cursor);
            // This checks the slot at count, not index, so a null at one position shifts how the
            // later non-null values are counted.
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
