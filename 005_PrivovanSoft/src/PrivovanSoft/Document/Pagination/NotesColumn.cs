/*
 * One column of a notes area. It renders its notes in its own coordinates and, when the section
 * asks for lines between text columns, draws a thin line in the gap toward the next column.
 */
using PrivovanSoft.Document.Drawing;
using System.Linq;

namespace PrivovanSoft.Document.Pagination
{
	internal sealed class NotesColumn : FramesContainer
	{
		public NotesColumn(FramesContainer parent) : base(parent)
		{
		}

		public override Element ParentElement
		{
			get { return Parent.ParentElement; }
		}

		public override void Render(IRenderer renderer, RenderState state, Matrix transform)
		{
			transform = transform.Clone();
			transform.Translate(Bounds.Left, Bounds.Top);
			base.Render(renderer, state, transform);

			// The line setting comes from the section of the first note in the whole container,
			// not from this column's own notes.
			var noteFrame = ((NotesContainer)Parent).GetNotes(false).FirstOrDefault();

            if (noteFrame != null && noteFrame.NoteEntry.ParentSection.PageSetup.TextColumns.LineBetween && NextSibling != null)
            {
                // The line sits midway across the gap, taken relative to this column's left edge
                // because the transform is already moved there.
                double between = (Bounds.Right + NextSibling.Bounds.Left) / 2 - Bounds.Left;
                // With this column spanning 0 to 100 and the next starting at 120, the line runs
                // at x 110 down this column's height.
                Point[] p = new Point[] { new Point(between, 0), new Point(between, Bounds.Height) };

                renderer.DrawPolygon(p, new Pen(Color.Black) { Width = 0.5 }, null, transform);
            }
		}
	}
}
