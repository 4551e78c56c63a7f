/*
 * Abstract base for path steps, each reporting its kind and cloning itself.
 */
using PrivovanSoft.Document.Drawing;
namespace PrivovanSoft.Excel.Drawing
{
    public abstract class PathElement
    {
        internal abstract PathElementType ElementType { get; }

        internal abstract PathElement CloneElement();

    }
}
