/*
 * Lays out a header or footer's blocks as one text block and draws them at the frame's position.
 * Format sets layout flags on the supplied state, then reruns the base layout from the first block
 * for as long as it answers NeedRestart. Afterwards the height becomes the bottom of the laid-out
 * children. Render adds the frame offset and marks the state as header or footer content.
 */
using PrivovanSoft.Document.Drawing;

namespace PrivovanSoft.Document.Pagination
{
	internal class HeaderFooterFrame : TextBlock
	{
		private HeaderFooter header;

		public HeaderFooterFrame(FramesContainer parent, HeaderFooter header) :
			base(parent)
		{
			this.header = header;
		}

		public override Element ParentElement
		{
			get { return this.header; }
		}

		public override bool HasFollowFragment
		{
			get { return false; }
		}

		public override FormatResult Format(FormatState state)
		{
			// Vertical overflow is allowed, while page or column breaks and notes are not. These
			// assignments go onto the state object passed in.
			state.AllowSingleParagraphMode = true;
			state.AllowVerticalOverflow = true;
			state.AllowPageAndColumnBreak = false;
			state.AllowNotes = false;

			// With no blocks, the method returns before clearing children or changing Bounds.
			if (this.header.Blocks.Count == 0)
				return FormatResult.Done;
			// Each attempt clears the children laid out so far and restarts from the first block.
			do
			{
				Clear();

				state.CurrentCollection = this.header.Blocks;
				state.CurrentElement = this.header.Blocks[0];
			} while (base.Format(state) == FormatResult.NeedRestart);

            // Only the height changes, to the children's bottom edge; position and width stay.
            Rectangle childBounds = GetChildBounds();
            Bounds = new Rectangle(
                Bounds.Left,
                Bounds.Top,
                Bounds.Width,
                childBounds.Bottom);

			return FormatResult.Done;
		}

		public override void Render(IRenderer renderer, RenderState state, Matrix transform)
		{
			// Children are drawn relative to the frame's top-left corner.
			transform = transform.Clone();
			transform.Translate(Bounds.Left, Bounds.Top);
			state = state.Clone();
			state.IsHeaderOrFooter = true;
			base.Render(renderer, state, transform);
		}
	}
}
