namespace PrivovanSoft.Document.Drawing
{
    /// <summary>
    /// One step of a <see cref="CustomPath"/>; ElementType tells which subclass it is.
    /// </summary>
    internal abstract class PathElement
    {
        public abstract PathElementType ElementType { get; }
    }
}
