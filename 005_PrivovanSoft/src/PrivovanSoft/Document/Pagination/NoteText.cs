/*
 * Lays out one note's text as a block stacked below its previous sibling inside its parent, then
 * shrinks to the height its content used; rendering shifts to the block's own origin.
 */
using PrivovanSoft.Document.Drawing;

namespace PrivovanSoft.Document.Pagination
{
	internal sealed class NoteText : TextBlock
	{
		private NoteEntry _entry;

		public NoteText(FramesContainer parent, NoteEntry entry) : base(parent)
		{
			_entry = entry;
		}

		public override Element ParentElement
		{
			get { return _entry.Note; }
		}

		public NoteEntry NoteEntry
		{
			get { return _entry; }
		}

		public override FormatResult Format(FormatState state)
		{
            // The block starts at the previous sibling's bottom and takes the rest of the parent's
            // height; with a parent 100 high and a sibling ending at 30, it spans 30 to 100.
            Bounds = new Rectangle(
                0,
                this.PreviousSibling == null ? 0 : PreviousSibling.Bounds.Bottom,
                Parent.Bounds.Width,
                this.PreviousSibling == null ? Parent.Bounds.Height : Parent.Bounds.Height - PreviousSibling.Bounds.Bottom);

			FormatResult result = base.Format(state);
			Rectangle bounds = Bounds;

            // Children use coordinates relative to this block, so the last child's bottom is the
            // height actually used; with no children the height is zero.
            if (HasChildren == true)
            {
                Bounds = new Rectangle(bounds.Left, bounds.Top, bounds.Width, this.LastChild.Bounds.Bottom);
            }
            else
            {
                Bounds = new Rectangle(bounds.Left, bounds.Top, bounds.Width, 0d);
            }
			return result;
		}

		public override void Render(IRenderer renderer, RenderState state, Matrix transform)
		{
			transform = transform.Clone();
			transform.Translate(Bounds.Left, Bounds.Top);
			base.Render(renderer, state, transform);
		}
	}
}
