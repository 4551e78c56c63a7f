/*
 * Lays out and draws the paragraphs of one table cell frame, rotating them for vertical text
 * directions. For vertical text, Format first swaps the block's bounds into rotated space. It then
 * formats the cell's blocks, or the blocks of the vertical-merge root cell, through the base
 * TextBlock. It sets its height from the union of the child frames' bounds (GetChildBounds,
 * CalcHeight). GetRelativeMatrix and Render apply the same rotate-then-translate steps, so
 * positions computed for the block agree with where it is painted.
 */
using System;
using PrivovanSoft.Document.Tables;
using PrivovanSoft.Document.Drawing;

namespace PrivovanSoft.Document.Pagination
{
    /// <summary>
    /// Paragraphs in cell with specific alignment.
    /// </summary>
    internal sealed class CellText : TextBlock
    {
        /// <summary>
        /// Gets element's parent container.
        /// </summary>
        public override Element ParentElement
        {
            // For a vertically merged cell, the element comes from the merge root frame, so every
            // merged fragment reports the same owner; otherwise it comes from the parent frame.
            // Parent must be a TableCellFrame for this to work.
            get
            {
                var cellFrame = Parent as TableCellFrame;
                var rootCell = cellFrame.VerticalMergeRootCell;
                if (rootCell != null)
                    return rootCell.ParentElement;
                return Parent.ParentElement;
            }
        }

        /// <summary>
        /// Check if there is follow fragment.
        /// </summary>
        public override bool HasFollowFragment
        {
            get
            {
                // A cell with no blocks never continues; otherwise the content continues when no
                // last lower frame is found, when that frame continues itself, or when its element
                // (or its enclosing TableOfEntries) has a next sibling.
                var parent = ParentElement as TableCell;
                if (parent.Blocks.Count == 0)
                    return false;
                var lastFrame = FindLastLower();
                if (lastFrame == null)
                    return true;
                if (lastFrame.HasFollowFragment || lastFrame.ParentElement.NextSibling != null ||
                     (lastFrame.ParentElement.Parent is TableOfEntries && lastFrame.ParentElement.Parent.NextSibling != null))
                    return true;
                return false;
            }
        }

        /// <summary>
        /// Get general content bounds.
        /// </summary>
        /// <returns>Bottom value for child content rect</returns>
        public Rectangle GetChildBounds()
        {
            // With no children a default rectangle is returned. The MaxValue/MinValue seeds mean
            // the first child sets all four edges.
            if (!HasChildren) return new Rectangle();
            double l = double.MaxValue;
            double t = double.MaxValue;
            double r = double.MinValue;
            double b = double.MinValue;
            foreach (FrameBase b2 in ChildFrames)
            {
                // Floating tables are measured by FloatingBounds rather than by their flow Bounds.
                if (b2 is TableFrame && ((Table)((TableFrame)b2).ParentElement).Positioning.IsFloating)
                {
                    var floatingF = (TableFrame)b2;
                    l = Math.Min(l, floatingF.FloatingBounds.Left);
                    t = Math.Min(t, floatingF.FloatingBounds.Top);
                    r = Math.Max(r, floatingF.FloatingBounds.Right);
                    b = Math.Max(b, floatingF.FloatingBounds.Bottom);
                }
                else
                {
                    l = Math.Min(l, b2.Bounds.Left);
                    t = Math.Min(t, b2.Bounds.Top);
                    r = Math.Max(r, b2.Bounds.Right);
                    b = Math.Max(b, b2.Bounds.Bottom);
                }
            }
            // Example: children (0,0,100,20) and (0,20,100,30) give (0,0,100,50).
            return new Rectangle(l, t, r - l, b - t);
        }

        private void CalcHeight()
        {
            var rect = GetChildBounds();
            // The height is the union's Bottom, not its Height, so any gap above the first child
            // is counted: children from top 5 to bottom 45 give a height of 45.
            Bounds = new Rectangle(Bounds.Left, Bounds.Top, Bounds.Width, rect.Bottom);
        }

        /// <summary>
        /// Gets element's matrix relative to a specified parent.
        /// </summary>
        /// <param name="relativeTo">Parent element to calulate relation to.</param>
        public override Matrix GetRelativeMatrix(Predicate<FramesContainer> relativeTo)
        {
            // Starts from identity when there is no parent or the parent is the target; otherwise
            // it composes onto the parent's matrix.
            var tm = Parent == null || relativeTo(Parent)
                 ? new Matrix()
                 : Parent.GetRelativeMatrix(relativeTo);
            if (Parent != null)
            {
                // Must match Render: TopToBottom rotates 90° and shifts by the cell width,
                // BottomToTop rotates -90° and shifts by the cell height, so the rotated content
                // lands inside the cell.
                switch ((ParentElement as TableCell).CellFormat.TextDirection)
                {
                    case TextDirection.TopToBottom:
                        tm.Rotate(90);
                        tm.Translate(0, -Parent.Bounds.Width);
                        break;
                    case TextDirection.BottomToTop:
                        tm.Rotate(-90);
                        tm.Translate(-Parent.Bounds.Height, 0);
                        break;
                }
            }
            tm.Translate(Bounds.Left, Bounds.Top);
            return tm;
        }

        /// <summary>
        /// Calculates element dimensions based on information specified in the current context.
        /// </summary>
        /// <param name="state">Current context to perform formatting.</param>
        public override FormatResult Format(FormatState state)
        {
            // Works on a clone so the overflow and floating flags changed below do not leak back
            // to the caller.
            var state2 = state.Clone();
            var tableCell = (TableCell)ParentElement;
            var textDirection = ((TableCellFrame)Parent).CellFormat.TextDirection.Value;
            switch (textDirection)
            {
                case TextDirection.LeftToRight:
                    break;
                case TextDirection.TopToBottom:
                    // Swaps the bounds into rotated space, with width and height exchanged. In a
                    // cell 100 wide, (10,5,80,40) becomes (5,10,40,80), since the new left is 100
                    // - 90.
                    Bounds = new Rectangle(Bounds.Top, Parent.Bounds.Width - Bounds.Right, Bounds.Height, Bounds.Width);
                    // Rotated text may overflow vertically and takes no floating objects.
                    state2.AllowVerticalOverflow = true;
                    state2.AllowFloatings = false;
                    break;
                case TextDirection.BottomToTop:
                    // In a cell 200 high, (10,5,80,40) becomes (155,10,40,80), since the new left
                    // is 200 - 45.
                    Bounds = new Rectangle(Parent.Bounds.Height - Bounds.Bottom, Bounds.Left, Bounds.Height, Bounds.Width);
                    state2.AllowVerticalOverflow = true;
                    state2.AllowFloatings = false;
                    break;
            }
            var formatRes = FormatResult.DoneAndContinue;
            if (tableCell.Blocks.Count > 0)
            {
                // Only the first fragment, or one whose predecessor continues, formats content;
                // any other fragment only recomputes its height.
                if (PreviousFragment == null || PreviousFragment.HasFollowFragment)
                {
                    //Clear is used to recalc the margin offset during a layout change.
                    this.Clear();
                    state2.CurrentCollection = tableCell.Blocks;

                    var cellFrame = Parent as TableCellFrame;
                    var rootCell = cellFrame.VerticalMergeRootCell;

                    // it's root cell or the beginning of formating
                    if (PreviousFragment != null || rootCell == null || rootCell == cellFrame)
                    {
                        // A continuation inside a non-root merged cell flows the root cell's
                        // blocks.
                        if (rootCell != null && rootCell != cellFrame)
                        {
                            //it's not a first vertically merged cell
                            state2.CurrentCollection = (rootCell.ParentElement as TableCell).Blocks;
                        }

                        formatRes = base.Format(state2);
                        // NeedRestart is passed up at once, without recomputing the height.
                        if (formatRes == FormatResult.NeedRestart)
                            return formatRes;

                        // Nothing fitted, so the caller is told the block is out of bounds.
                        if (!HasChildren)
                            return FormatResult.OutOfBounds;

                        if (HasFollowFragment)
                        {
                            // More content follows in a later fragment, so the result is Done
                            // rather than the base result.
                            CalcHeight();
                            return FormatResult.Done;
                        }
                    }
                }
            }
            CalcHeight();
            return formatRes;
        }

        public override void Render(IRenderer renderer, RenderState state, Matrix tm)
        {
            // Cloned so the rotation does not alter the caller's matrix; the steps mirror
            // GetRelativeMatrix.
            tm = tm.Clone();
            switch (((TableCellFrame)Parent).CellFormat.TextDirection.Value)
            {
                case TextDirection.TopToBottom:
                    tm.Rotate(90);
                    tm.Translate(0, -Parent.Bounds.Width);
                    break;
                case TextDirection.BottomToTop:
                    tm.Rotate(-90);
                    tm.Translate(-Parent.Bounds.Height, 0);
                    break;
            }
            tm.Translate(Bounds.Left, Bounds.Top);
            base.Render(renderer, state, tm);
        }

        /// <summary>
        /// Initializes a new instance of the CellText class.
        /// </summary>
        public CellText(TableCellFrame cell) : base(cell){}
    }
}
