/*
 * Walks renderable inlines forward or backward from this inline through NextRenderableInline and
 * PreviousRenderableInline, passing includeFields on at every step.
 */
using PrivovanSoft.Document.CustomMarkups;
using System.Collections.Generic;

namespace PrivovanSoft.Document
{
    /// <summary>
    /// Represents the basic class of elements which are unable to split to live
    /// outside their parent paragraph
    /// </summary>
    internal abstract partial class Inline : Element, IFormatResolving
    {
        private IEnumerable<Inline> GetSuccessors(bool includeCurrent, bool includeFields)
        {
            // A Field or InlineContentControl never yields itself, even with includeCurrent true;
            // the walk starts at whatever NextRenderableInline returns for it.
            Inline childInline = !includeCurrent || this is Field || this is InlineContentControl ? this.NextRenderableInline(includeFields) : this;
            while (childInline != null)
            {
                yield return childInline;
                childInline = childInline.NextRenderableInline(includeFields);
            }
        }

        private IEnumerable<Inline> GetPredecessors(bool includeCurrent, bool includeFields)
        {
            // The same start rule mirrored: such inlines begin at the previous renderable inline.
            Inline childInline = !includeCurrent || this is Field || this is InlineContentControl ? this.PreviousRenderableInline(includeFields) : this;
            while (childInline != null)
            {
                yield return childInline;
                childInline = childInline.PreviousRenderableInline(includeFields);
            }
        }
    }
}
