/*
 * Acts as an empty node: Name and Summary both return EasingNames.n, and Children returns the
 * shared empty array rather than null.
 */
using System;

internal sealed class NullDataSource : BaseSource, IAxisLike, INode
{
    public NullDataSource()
    {
    }
    public string Name
    {
        get
        {
            return EasingNames.n;
        }
    }
    public INode[] Children
    {
        get
        {
            return Array.Empty<INode>();
        }
    }
    public string Summary
    {
        get
        {
            return EasingNames.n;
        }
    }
}
