namespace PrivovanSoft.Document.Drawing
{
    /// <summary>
    /// Closes the current figure back to its last move-to point.
    /// </summary>
    internal sealed class PathClose : PathElement
    {
        public override PathElementType ElementType
        {
            get { return PathElementType.Close; }
        }
    }
}
