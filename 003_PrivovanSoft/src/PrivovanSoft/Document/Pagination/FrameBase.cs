/*
 * Frame that sits in two structures at once: a doubly linked chain across the whole layout, and a
 * parent link to a FramesContainer. Siblings are chain neighbours that share the same parent, and
 * fragments are chain neighbours that share the same ParentElement, so one element split over
 * several containers forms a run of fragments. Bounds are local to the parent, and the
 * relative-bounds and matrix methods add up offsets while walking up the parents. The truncate and
 * unbind methods cut the chain and detach frames from their container. Format and Render do
 * nothing by default.
 */
using System;
using System.Collections.Generic;
using PrivovanSoft.Document.Drawing;

namespace PrivovanSoft.Document.Pagination
{
    internal abstract class FrameBase
    {
        #region public properties

        /// <summary>
        /// Local to the parent container, since GetRelativeBounds adds the parent's offset to Left
        /// and Top.
        /// </summary>
        public Rectangle Bounds { get { return bounds; } set { bounds = value; } }

        public virtual Padding GetClipPadding()
        {
            return new Padding();
        }

        /// <summary>
        /// By default every side is zero and assigned values are discarded, so a subclass that
        /// keeps margins must override both accessors.
        /// </summary>
        public virtual Padding Margins
        {
            get
            {
                return new Padding(new double?(0d));
            }
            set
            {
            }
        }
        #endregion

        #region element/page/section linkage

        public FramesContainer Parent { get { return parent; } }
        public FrameBase Previous { get { return previous; } }
        /// <summary>
        /// Previous may lie in another container, so this yields null at the first child even when
        /// the chain goes on.
        /// </summary>
        public FrameBase PreviousSibling { get { return previous != null && previous.parent==parent ? previous : null; } }
        public FrameBase PreviousFragment { get { return previous != null && previous.ParentElement==ParentElement ? previous : null; } }
        public FrameBase Next { get { return next; } }
        public FrameBase NextSibling { get { return next != null && next.parent == parent ? next : null; } }
        public FrameBase NextFragment { get { return next != null && next.ParentElement == ParentElement ? next : null; } }
        public abstract Element ParentElement { get; }
        /// <summary>
        /// True for the first piece of an element's run, including a frame that starts the whole
        /// chain.
        /// </summary>
        public bool IsMasterFragment { get { return Previous == null || Previous.ParentElement != ParentElement; } }

        public virtual bool HasFollowFragment { get { return NextFragment != null; } }

        /// <summary>
        /// Recurses up until the predicate accepts a parent or the root is reached, adding offsets
        /// on the way. For example, Bounds at (10,5) inside a parent at (100,200) in the target
        /// gives (110,205) with the same size.
        /// </summary>
        public Rectangle GetRelativeBounds(Predicate<FramesContainer> relativeTo)
        {
            if (Parent == null || relativeTo(Parent))
                return Bounds;

            Rectangle parentBounds = Parent.GetRelativeBounds(relativeTo);
            return new PrivovanSoft.Document.Drawing.Rectangle(parentBounds.Left + Bounds.Left, parentBounds.Top + Bounds.Top, Bounds.Width, Bounds.Height);
        }

        /// <summary>
        /// Same walk as GetRelativeBounds, but the parent's matrix is translated by this frame's
        /// Left and Top.
        /// </summary>
        public virtual Matrix GetRelativeMatrix(Predicate<FramesContainer> relativeTo)
        {
            if (Parent == null || relativeTo(Parent))
                return new PrivovanSoft.Document.Drawing.Matrix(Bounds.Left, Bounds.Top);

            Matrix ptm = Parent.GetRelativeMatrix(relativeTo);
            ptm.Translate(Bounds.Left, Bounds.Top);
            return ptm;
        }

        /// <summary>
        /// Sets only the two links between this frame and the given one. The old next frame is not
        /// relinked, so callers must join the rest of the chain themselves.
        /// </summary>
        public void InsertAfterSelf(FrameBase frame)
        {
            next = frame;
            frame.previous = this;
        }

        public void InsertBeforeSelf(FrameBase frame)
        {
            frame.next = this;
            previous = frame;
        }

        /// <summary>
        /// Detaches this frame and every later frame with the same parent, and clears their links
        /// and parent. For children A,B,C, calling this on B leaves A as the parent's LastChild and
        /// splits the chain before B.
        /// </summary>
        public virtual void TruncateBeforeSelf()
        {
            // Read before unbinding, because unbinding clears the previous link.
            FrameBase prev = PreviousSibling;
            UnbindBeforeSelf();

            var parent = this.parent;
            FrameBase current = this;
            while (current != null && current.parent == parent)
            {
                var next = current.next;
                current.previous = null;
                current.next = null;
                current.parent = null;
                current = next;
            }
            // The first frame under a different parent stays in the chain but loses its back link
            // to the detached run.
            if (current != null)
                current.previous = null;

            if (parent != null)
            {
                parent.LastChild = prev;
                if (parent.FirstChild == this)
                    parent.FirstChild = null;
            }
        }

        public virtual void TruncateAfterSelf()
        {
            // The next frame may belong to another container, and in that case that container is
            // the one truncated.
            if (next != null)
                next.TruncateBeforeSelf();
        }

        public void UnbindBeforeSelf()
        {
            if (previous != null)
            {
                previous.next = null;
                previous = null;
            }
        }

        public void UnbindAfterSelf()
        {
            if (next != null)
            {
                next.previous = null;
                next = null;
            }
        }

        public virtual void BindWithNext(FrameBase frame)
        {
            next = frame; frame.previous = this;
        }

        public virtual void BindWithPrevious(FrameBase frame)
        {
            previous = frame; frame.next = this;
        }

        public IEnumerable<FrameBase> Ancestors(bool includeSelf)
        {
            if (includeSelf)
                yield return this;
            FrameBase current = parent;
            while (current != null)
            {
                yield return current;
                current = current.parent;
            }
        }

        public IEnumerable<FrameBase> FramesBefore(bool includeSelf)
        {
            // Follows the full chain across container boundaries, unlike the sibling and fragment
            // walks below.
            var current = includeSelf ? this : Previous;
            while (current != null)
            {
                yield return current;
                current = current.Previous;
            }
        }

        public IEnumerable<FrameBase> SiblingsBefore(bool includeSelf)
        {
            var current = includeSelf ? this : PreviousSibling;
            while (current != null)
            {
                yield return current;
                current = current.PreviousSibling;
            }
        }

        public IEnumerable<FrameBase> FragmentsBefore(bool includeSelf)
        {
            var current = includeSelf ? this : PreviousFragment;
            while (current != null)
            {
                yield return current;
                current = current.PreviousFragment;
            }
        }

        public IEnumerable<FrameBase> FramesAfter(bool includeSelf)
        {
            var current = includeSelf ? this : Next;
            while (current != null)
            {
                yield return current;
                current = current.Next;
            }
        }

        public IEnumerable<FrameBase> SiblingsAfter(bool includeSelf)
        {
            var current = includeSelf ? this : NextSibling;
            while (current != null)
            {
                yield return current;
                current = current.NextSibling;
            }
        }

        public IEnumerable<FrameBase> FragmentsAfter(bool includeSelf)
        {
            var current = includeSelf ? this : NextFragment;
            while (current != null)
            {
                yield return current;
                current = current.NextFragment;
            }
        }
        #endregion

        #region IFrame members
        public virtual double CalcPreferredParentWidth()
        {
            // Only the frame's current width.
            return this.Bounds.Width;
        }

        public virtual FormatResult Format(FormatState state)
        {
            // The base frame needs no layout, so formatting finishes at once.
            return FormatResult.DoneAndContinue;
        }

        public virtual void Render(IRenderer renderer, RenderState state, Matrix tm)
        {
        }
        #endregion

        #region Constructor
        protected FrameBase(FramesContainer parent)
        {
            // Chain links stay null until the bind or insert methods are called.
            this.parent = parent;
        }
        #endregion

        #region public methods

        /// <summary>
        /// No frame matches another by default.
        /// </summary>
        public virtual bool EqualEnds(FrameBase other) { return false; }

        #endregion

        #region private/protected fields
        private Rectangle bounds;
        private FramesContainer parent;
        private FrameBase previous;
        private FrameBase next;

        #endregion
    }
}
