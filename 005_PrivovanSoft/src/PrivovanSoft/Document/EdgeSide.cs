namespace PrivovanSoft.Document
{
    /// <summary>
    /// Side of a polygon edge in the active edge list of the clipper (TEdge.side).
    /// </summary>
    internal enum EdgeSide
    {
        esLeft,
        esRight
    }
}
