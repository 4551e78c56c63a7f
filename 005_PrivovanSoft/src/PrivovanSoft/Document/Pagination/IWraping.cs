/*
 * Exposes how text wraps around an object: the distance from text, the wrapping style and the wrap
 * side.
 */
using PrivovanSoft.Document.Drawing;

namespace PrivovanSoft.Document.Pagination
{
    internal interface IWraping
    {
        Padding DistanceFromText { get; }
        WrappingStyle WrappingStyle { get; }
        WrapSide WrapSide { get; }
    }
}
