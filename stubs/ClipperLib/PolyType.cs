// Replacement for the outside polygon-clipping library ClipperLib that the paginator calls (not in any part);
// see Clipper.cs, which hands the work on to the Clipper2 package.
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
