/*
 * Tries an array of Binding matchers in order against one cursor. It returns the first non-null
 * INode, or null when every matcher fails or the array is empty.
 */
using System.Collections.Concurrent;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;
using System.Security;
using ShimSkiaSharp;
using SkiaSharp;

internal sealed class ChainedMatcher : Binding
{
    private readonly Binding[] matchers;
    public ChainedMatcher(Binding[] matchers)
    {
        this.matchers = matchers;
    }
    public INode NAFgZ(CharCursor cursor)
    {
        int position = cursor.GetPosition();
        for (int i = 0; i < this.matchers.Length; i++)
        {
            INode result = this.matchers[i].NAFgZ(cursor);
            if (result != null)
            {
                return result;
            }
            // Each failed attempt passes the position saved before the loop to CharReader.kcw
            // before the next matcher runs. A successful match returns without this call.
            CharReader.kcw(cursor, position);
        }
        return null;
    }
}
