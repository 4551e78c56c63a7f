/*
 * Lazily walks the links between layout frames: parents, siblings, owners, containers and
 * fragments. Each walk follows one reference until it reaches null, nearest frame first, and with
 * includeSelf the frame itself comes first.
 */
using System.Collections.Generic;

namespace PrivovanSoft.Document.Pagination
{
    internal abstract partial class FrameBase
    {
        protected internal IEnumerable<FrameBase> Ancestors(bool includeSelf)
        {
            var current = includeSelf ? this : parent;
            // Each walk ends only at null, so a cycle in these links makes it endless; callers
            // that stop early with First or Take end it.
            while (current != null)
            {
                yield return current;
                current = current.parent;
            }
        }

        /// <summary>
        /// includeSelf defaults to false only for the two sibling walks; Ancestors, Owners,
        /// Containers and the fragment walks require it.
        /// </summary>
        protected internal IEnumerable<FrameBase> FollowingSiblings(bool includeSelf = false)
        {
            var current = includeSelf ? this : NextSibling;
            while (current != null)
            {
                yield return current;
                current = current.NextSibling;
            }
        }

        protected internal IEnumerable<FrameBase> PrevSiblings(bool includeSelf = false)
        {
            var current = includeSelf ? this : PreviousSibling;
            while (current != null)
            {
                yield return current;
                current = current.PreviousSibling;
            }
        }

        /// <summary>
        /// Follows the owner link, which is a chain separate from parent, so the two walks can
        /// yield different frames.
        /// </summary>
        protected internal IEnumerable<FrameBase> Owners(bool includeSelf)
        {
            var current = includeSelf ? this : owner;
            while (current != null)
            {
                yield return current;
                current = current.owner;
            }
        }

        /// <summary>
        /// Gives the same shape of result as the other walks; self is yielded separately, and the
        /// loop always starts from container.
        /// </summary>
        protected internal IEnumerable<FrameBase> Containers(bool includeSelf)
        {
            if (includeSelf)
                yield return this;
            var current = container;
            while (current != null)
            {
                yield return current;
                current = current.container;
            }
        }

        protected internal IEnumerable<FrameBase> PreviousFragments(bool includeSelf)
        {
            var current = includeSelf ? this : PreviousFragment;
            while (current != null)
            {
                yield return current;
                current = current.PreviousFragment;
            }
        }

        protected internal IEnumerable<FrameBase> NextFragments(bool includeSelf)
        {
            var current = includeSelf ? this : NextFragment;
            while (current != null)
            {
                yield return current;
                current = current.NextFragment;
            }
        }
    }
}
