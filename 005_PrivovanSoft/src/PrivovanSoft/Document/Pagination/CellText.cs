/*
 * Lays out and draws the text content of one table cell fragment, including cells whose text runs
 * vertically. For vertical text, Format turns the frame on its side by swapping its bounds' width
 * and height before it lays out the cell's blocks. Render and GetRelativeMatrix apply the same
 * rotation and translation, so drawing and coordinate mapping agree. In a vertically merged cell
 * the content comes from the merge root cell's blocks, and FixBounds then fits the frame's height
 * to its children.
 */
using System;
using System.Linq;
using PrivovanSoft.Document;
using PrivovanSoft.Document.Tables;
using PrivovanSoft.Document.Drawing;

namespace PrivovanSoft.Document.Pagination
{
	internal sealed class CellText : TextBlock
	{
		/// <summary>
		/// Inside a vertical merge the element is the root cell's, so every merged fragment reports
		/// the same TableCell.
		/// </summary>
		public override Element ParentElement
		{
			get
			{
				if ((Parent as TableCellFrame).VerticalMergeRootCell != null)
				{
					return (Parent as TableCellFrame).VerticalMergeRootCell.ParentElement;
				}
				return this.Parent.ParentElement;
			}
		}

		public bool IsVisible
		{
			get
			{
                if (!HasChildren)
                    return true;
                return ChildFrames.Any((q)=> HasChildren);
			}
		}

		public CellText(TableCellFrame parentRow) : base(parentRow)
		{
		}

		/// <summary>
		/// Returns the union of all child frame rectangles: position collects the smallest left,
		/// left the smallest top, width the largest right and width1 the largest bottom. Floating
		/// tables use their floating bounds instead of their flow bounds. With no children the
		/// result is an empty rectangle.
		/// </summary>
		public Rectangle GetChildBounds()
		{
			if (!this.HasChildren)
			{
				return new Rectangle();
			}
			double position = double.MaxValue;
			double left = double.MaxValue;
			double width = double.MinValue;
			double width1 = double.MinValue;
			foreach (FrameBase childFrame in this.ChildFrames)
			{
				if (childFrame is TableFrame && ((PrivovanSoft.Document.Tables.Table)((childFrame as TableFrame).ParentElement)).Positioning.IsFloating)
				{
					position = Math.Min(position, ((TableFrame)childFrame).FloatingBounds.Left);
					left = Math.Min(left, ((TableFrame)childFrame).FloatingBounds.Top);
					width = Math.Max(width, ((TableFrame)childFrame).FloatingBounds.Right);
					width1 = Math.Max(width1, ((TableFrame)childFrame).FloatingBounds.Bottom);
				}
				else
				{
					position = Math.Min(position, childFrame.Bounds.Left);
					left = Math.Min(left, childFrame.Bounds.Top);
					width = Math.Max(width, childFrame.Bounds.Right);
					width1 = Math.Max(width1, childFrame.Bounds.Bottom);
				}
			}
			return new Rectangle(position, left, width - position, width1 - left);
		}

		private void FixBounds()
		{
			Rectangle childBounds = this.GetChildBounds();
			// Keeps left, top and width, and sets the height to the bottom of the children's
			// union, measured in this frame's own coordinates.
			base.Bounds = new Rectangle(base.Bounds.Left, base.Bounds.Top, base.Bounds.Width, childBounds.Bottom);
		}

		/// <summary>
		/// Starts from the parent chain's matrix, stopping where stop returns true, then adds this
		/// frame's text rotation and offset. It must apply the same steps as Render, or positions
		/// will not map back to the drawn text.
		/// </summary>
		public override Matrix GetRelativeMatrix(Predicate<FramesContainer> stop)
		{
			Matrix relativeMatrix;
			if (this.Parent == null || stop(this.Parent))
			{
				relativeMatrix = new Matrix();
			}
			else
			{
				relativeMatrix = this.Parent.GetRelativeMatrix(stop);
			}
			if (this.Parent != null)
			{
                switch (((TableCell)this.ParentElement).CellFormat.TextDirection)
                {
                    case TextDirection.TopToBottom:
                        // A 90-degree turn moves the content off the cell, so it is shifted back
                        // by the cell width; a -90-degree turn is shifted back by the cell height.
                        relativeMatrix.Rotate(90);
                        relativeMatrix.Translate(0, -this.Parent.Bounds.Width);
                        break;
                    case TextDirection.BottomToTop:
                        relativeMatrix.Rotate(-90);
                        relativeMatrix.Translate(-this.Parent.Bounds.Height, 0);
                        break;
                }
            }
			relativeMatrix.Translate(base.Bounds.Left, base.Bounds.Top);
			return relativeMatrix;
		}

		public override FormatResult Format(FormatState state)
		{
			double width;

			FormatState formatState = state.Clone();
			// For vertical text the bounds are laid on their side. Example for TopToBottom, with a
			// cell 100 wide and bounds at left 10, top 5, width 80, height 40: the new bounds are
			// left 5, top 100 - 90 = 10, width 40, height 80.
			switch ((this.Parent as TableCellFrame).CellFormat.TextDirection.Value)
			{
				case TextDirection.TopToBottom:
				{
					Rectangle bounds = this.Bounds;
					width = bounds.Top;
					bounds = this.Parent.Bounds;
					double width1 = bounds.Width;
					bounds = this.Bounds;
					double right = width1 - bounds.Right;
					bounds = this.Bounds;
					double height = bounds.Height;
					bounds = this.Bounds;
					this.Bounds = new Rectangle(width, right, height, bounds.Width);
					// While the text is sideways, lines may run past the rotated height and
					// floating objects are not placed.
					formatState.AllowVerticalOverflow = true;
					formatState.AllowFloatings = false;
					break;
				}
				case TextDirection.BottomToTop:
				{
					Rectangle bounds1 = this.Parent.Bounds;
					width = bounds1.Height;
					bounds1 = this.Bounds;
					double num = width - bounds1.Bottom;
					bounds1 = this.Bounds;
					double left = bounds1.Left;
					bounds1 = this.Bounds;
					double height1 = bounds1.Height;
					bounds1 = this.Bounds;
					this.Bounds = new Rectangle(num, left, height1, bounds1.Width);
					formatState.AllowVerticalOverflow = true;
					formatState.AllowFloatings = false;
					break;
				}
			}
			FormatResult formatResult = FormatResult.DoneAndContinue;
			TableCell parentElement = (TableCell)this.ParentElement;
			// Content is laid out again only when the cell has blocks and this is the first
			// fragment or follows a fragment that has more to come.
			if (parentElement.Blocks.Count > 0 && (this.PreviousFragment == null || this.PreviousFragment.HasFollowFragment))
			{
				this.Clear();
				formatState.CurrentCollection = parentElement.Blocks;
				// A non-root cell of a vertical merge is cleared but formats nothing on its first
				// fragment. On later fragments it takes the root cell's blocks.
				if (this.PreviousFragment != null || (this.Parent as TableCellFrame).VerticalMergeRootCell == null || (this.Parent as TableCellFrame).VerticalMergeRootCell == this.Parent)
				{
					if ((this.Parent as TableCellFrame).VerticalMergeRootCell != null && (this.Parent as TableCellFrame).VerticalMergeRootCell != this.Parent)
					{
						formatState.CurrentCollection = ((TableCell)(this.Parent as TableCellFrame).VerticalMergeRootCell.ParentElement).Blocks;
					}
					formatResult = base.Format(formatState);
					// A restart request is passed up unchanged, and having no child frames is
					// reported as OutOfBounds. A follow fragment means the content continues in
					// the next fragment, so the method returns Done here.
					if (formatResult == FormatResult.NeedRestart)
					{
						return formatResult;
					}
					if (!this.HasChildren)
					{
						return FormatResult.OutOfBounds;
					}
					if (this.HasFollowFragment)
					{
						this.FixBounds();
						return FormatResult.Done;
					}
				}
			}
			this.FixBounds();
			return formatResult;
		}

		public override void Render(IRenderer renderer, RenderState state, Matrix matrix)
		{
			// The matrix is cloned so the rotation doesn't reach the caller's matrix.
			matrix = matrix.Clone();
            switch (((TableCellFrame)this.Parent).CellFormat.TextDirection.Value)
            {
                case TextDirection.TopToBottom:
                    {
                        matrix.Rotate(90);
                        matrix.Translate(0, -this.Parent.Bounds.Width);
                        break;
                    }
                case TextDirection.BottomToTop:
                    {
                        matrix.Rotate(-90);
                        matrix.Translate(-this.Parent.Bounds.Height, 0);
                        break;
                    }
            }
			matrix.Translate(this.Bounds.Left, this.Bounds.Top);
			base.Render(renderer, state, matrix);
		}
	}
}
