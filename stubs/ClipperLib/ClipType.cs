// Replacement for the outside polygon-clipping library ClipperLib that the paginator calls (not in any part);
// see Clipper.cs, which hands the work on to the Clipper2 package.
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
