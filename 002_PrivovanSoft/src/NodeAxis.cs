/*
 * Lazily follows the taj chain for ancestors or the tai chain for siblings until it reaches null,
 * optionally starting with the node itself.
 */
using System.Collections.Generic;

internal abstract partial class NodeAxis : Token, ro
{
    public IEnumerable<NodeAxis> GetAncestors(bool includeSelf, bool filter)
    {
        // adl and cff nodes never yield themselves even when includeSelf is true; the walk starts
        // at taj(filter) instead.
        var cursor = includeSelf && !(this is adl) && !(this is cff) ? this : taj(filter);
        while (cursor != null)
        {
            yield return cursor;
            cursor = cursor.taj(filter);
        }
    }

    public IEnumerable<NodeAxis> GetSiblings(bool includeSelf, bool filter)
    {
        var cursor = includeSelf && !(this is adl) && !(this is cff) ? this : tai(filter);
        while (cursor != null)
        {
            yield return cursor;
            cursor = cursor.tai(filter);
        }
    }
}
