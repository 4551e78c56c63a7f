/*
 * Abstract base for types that produce their own string output through the internal RenderRtf
 * method.
 */
using System.Runtime.CompilerServices;

namespace cyvera.RtfWriter
{
    public abstract class RtfRenderable
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected RtfRenderable()
        {
        }

        abstract internal string RenderRtf();
    }
}
