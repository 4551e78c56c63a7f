namespace ClipperLib
{
    /// <summary>
    /// Boolean operation that <see cref="Clipper"/> applies to the subject and clip polygons.
    /// </summary>
    internal enum ClipType
    {
        ctIntersection,
        ctUnion
    }
}
