/*
 * Walks lazily backward or forward from an inline through its renderable neighbours, producing one
 * item per step.
 */
using System.Collections.Generic;
using PrivovanSoft.Document.CustomMarkups;

namespace PrivovanSoft.Document
{
    internal abstract partial class Inline : Element, IFormatResolving
    {
        #region RenderableInlines 

        internal IEnumerable<Inline> PreviousRenderableInlines(Inline root = null, bool treatInlineContentControlAsContainer = false)
        {
            Inline current;
            // With treatInlineContentControlAsContainer set, an inline that is neither a Field nor
            // an InlineContentControl is itself the first item; otherwise the walk starts at its
            // neighbour.
            if (treatInlineContentControlAsContainer && !(this is Field) && !(this is InlineContentControl))
                current = this;
            else
                current = PreviousRenderableInline(root);

            // Each step calls PreviousRenderableInline with the same root, and the walk ends at
            // the first null.
            while (current != null)
            {
                yield return current;
                current = current.PreviousRenderableInline(root);
            }
        }

        internal IEnumerable<Inline> NextRenderableInlines(Inline root = null, bool treatInlineContentControlAsContainer = false)
        {
            Inline current;
            if (treatInlineContentControlAsContainer && !(this is Field) && !(this is InlineContentControl))
                current = this;
            else
                current = NextRenderableInline(root);
            while (current != null)
            {
                yield return current;
                current = current.NextRenderableInline(root);
            }
        }

        #endregion
    }

    
}
