namespace ClipperLib
{
    /// <summary>
    /// Role of a polygon handed to <see cref="Clipper"/>: the shape being clipped, or the clip.
    /// </summary>
    internal enum PolyType
    {
        ptSubject,
        ptClip
    }
}
