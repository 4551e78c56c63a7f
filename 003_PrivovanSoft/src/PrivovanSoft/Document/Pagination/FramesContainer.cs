/*
 * Keeps a frame's children as a contiguous run, from a first to a last child, inside a chain of
 * frames linked by Next that can continue into other containers' children. ChildFrames walks that
 * run until it meets a frame with another parent, and the clipping, bounds, width, rendering and
 * descendant queries all build on that walk. AddChild links a new frame after the current last
 * child or, for an empty container, after the last child of an earlier container found by
 * FindLastLower.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PrivovanSoft.Document.Drawing;

namespace PrivovanSoft.Document.Pagination
{
    abstract class FramesContainer : FrameBase
    {
        private FrameBase _firstChild;
        private FrameBase _lastChild;

        public FrameBase FirstChild
        {
            get { return _firstChild; }
            set
            {
                // Only a frame already parented to this container, or null, may be set; anything
                // else throws InvalidOperationException.
                if (value != null && value.Parent != this)
                    throw new InvalidOperationException();

                _firstChild = value;
            }
        }

        public FrameBase LastChild
        {
            get { return _lastChild; }
            set
            {
                if (value != null && value.Parent != this)
                    throw new InvalidOperationException();

                _lastChild = value;
            }
        }

        public IEnumerable<FrameBase> ChildFrames
        {
            get
            {
                FrameBase child = _firstChild;
                // The Parent check stops the walk where this container's run ends, since Next can
                // lead on into frames of other parents.
                while (child != null && child.Parent == this)
                {
                    yield return child;
                    child = child.Next;
                }
            }
        }

        public bool HasChildren
        {
            get { return _firstChild != null; }
        }

        public override Padding GetClipPadding()
        {
            if (!HasChildren)
                return new Padding();

            double left = 0.0, top = 0.0, right = 0.0, bottom = 0.0;
            Padding? padding = null;

            // Each side takes the largest value any child asks for, never below zero; children
            // (1,0,2,0) and (0,3,1,0) give (1,3,2,0).
            foreach (var child in ChildFrames)
            {
                padding = child.GetClipPadding();

                if (padding != null)
                {
                    left = Math.Max(left, padding.Value.Left);
                    top = Math.Max(top, padding.Value.Top);
                    right = Math.Max(right, padding.Value.Right);
                    bottom = Math.Max(bottom, padding.Value.Bottom);
                }
            }

            if (left != 0.0 || top != 0.0 || right != 0.0 || bottom != 0.0)
                return new Padding(left, top, right, bottom);

            return new Padding();
        }

        public Rectangle GetChildBounds()
        {
            if (!HasChildren)
                return new Rectangle();

            // Starting from the extreme values lets the first child set the box; children spanning
            // 10 to 50 and 5 to 30 horizontally give left 5 and width 45.
            double left = double.MaxValue, top = double.MaxValue, right = double.MinValue, bottom = double.MinValue;

            foreach (var child in ChildFrames)
            {
                left = Math.Min(left, child.Bounds.Left);
                top = Math.Min(top, child.Bounds.Top);
                right = Math.Max(right, child.Bounds.Right);
                bottom = Math.Max(bottom, child.Bounds.Bottom);
            }

            return new Rectangle(left, top, right - left, bottom - top);
        }

        public override void TruncateBeforeSelf()
        {
            if (_firstChild != null)
                _firstChild.TruncateBeforeSelf();

            base.TruncateBeforeSelf();
        }

        /// <summary>
        /// Yields depth-first pre-order: each child comes before its own descendants, and the
        /// container itself comes first when includeSelf is true.
        /// </summary>
        public virtual IEnumerable<FrameBase> Descendants(bool includeSelf)
        {
            if (includeSelf)
                yield return this;

            foreach (var child in ChildFrames)
            {
                yield return child;

                if (child is FramesContainer)
                    foreach (var frame in (child as FramesContainer).Descendants(false))
                        yield return frame;
            }
        }

        /// <summary>
        /// Finds the frame before the first child.
        /// It is last lower frame, if any.
        /// </summary>
        public FrameBase FindLastLower()
        {
            if (HasChildren)
                return LastChild;

            // With no children of its own, the anchor is the first frame from FramesBefore that is
            // a container with children, and it counts only when it has the same parent element.
            FrameBase left = FramesBefore(false).FirstOrDefault(c => (c as FramesContainer).HasChildren);

            if (left != null && left.ParentElement == this.ParentElement)
                return (left as FramesContainer).LastChild;

            return null;
        }

        public void AddChild(FrameBase frame)
        {
            if (_lastChild == null)
            {
                // An empty container has no place in the chain yet, so the new frame is linked
                // after the preceding container's last child; with none found it is linked to
                // nothing and just becomes both ends.
                FrameBase prev = FindLastLower();

                if (prev != null)
                    prev.InsertAfterSelf(frame);

                _firstChild = frame;
                _lastChild = frame;
            }
            else
            {
                _lastChild.InsertAfterSelf(frame);
                _lastChild = frame;
            }
        }

        public void Clear()
        {
            // Truncates the chain from the first child; the first and last child fields are left
            // as they are.
            if (_firstChild != null)
                _firstChild.TruncateBeforeSelf();
        }

        #region FrameBase members

        public override double CalcPreferredParentWidth()
        {
            double width = 0.0;

            foreach (var child in ChildFrames)
                width = Math.Max(width, child.CalcPreferredParentWidth());

            return width;
        }

        public override void Render(IRenderer renderer, RenderState state, Matrix tm)
        {
            foreach (var child in ChildFrames)
                child.Render(renderer, state, tm);
        }

        #endregion

        protected FramesContainer(FramesContainer parent)
            : base(parent)
        {
            _firstChild = _lastChild = null;
        }
    }
}
