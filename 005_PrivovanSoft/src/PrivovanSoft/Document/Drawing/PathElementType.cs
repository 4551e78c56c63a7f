/*
 * Segment kinds a path holds: close, move, line, arc, quadratic or cubic Bezier.
 */
namespace PrivovanSoft.Document.Drawing
{
    internal enum PathElementType
    {
        Close, 
        MoveTo, 
        LineTo, 
        ArcTo, 
        QuadBezierTo,  
        CubicBezierTo
    }
}
