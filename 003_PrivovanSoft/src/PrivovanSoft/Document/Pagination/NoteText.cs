/*
 * Formats one note's blocks as a text block stacked inside a notes column, directly below its
 * previous sibling note. It then shrinks to the bottom of its last line so the next note starts
 * right under it; a note with no lines gets zero height.
 */
using PrivovanSoft.Document.Drawing;

namespace PrivovanSoft.Document.Pagination
{
	internal sealed class NoteText : TextBlock
	{
		private NoteEntry _noteEntry;

		public override Element ParentElement
		{
			get
			{
				return _noteEntry.Note;
			}
		}

		public NoteEntry NoteEntry
		{
			get
			{
				return _noteEntry;
			}
		}

		public override FormatResult Format(FormatState state)
		{
			// The first note gets the whole column, and later ones get what remains below the
			// previous note; e.g. a 300-high column with a previous bottom of 120 leaves 180.
			if (PreviousSibling == null)
			{
				Bounds = new Rectangle(0.0, 0.0, Parent.Bounds.Width, Parent.Bounds.Height);
			}
			else
			{
				Bounds = new Rectangle(0.0, PreviousSibling.Bounds.Bottom, Parent.Bounds.Width, Parent.Bounds.Height - PreviousSibling.Bounds.Bottom);
			}
			FormatResult result = base.Format(state);
			Rectangle bounds = Bounds;
			if (HasChildren)
			{
				Bounds = new Rectangle(bounds.Left, bounds.Top, bounds.Width, LastChild.Bounds.Bottom);
				return result;
			}
			Bounds = new Rectangle(bounds.Left, bounds.Top, bounds.Width, 0.0);
			return result;
		}

		public override void Render(IRenderer renderer, RenderState state, Matrix tm)
		{
			tm = tm.Clone();
			tm.Translate(Bounds.Left, Bounds.Top);
			base.Render(renderer, state, tm);
		}

		public NoteText(FramesContainer parent, NoteEntry noteEntry)
			: base(parent)
		{
			_noteEntry = noteEntry;
		}
	}
}
