/*
 * A column frame holding note text for a notes container. It renders its children in its own
 * coordinates and, when the section's text columns ask for a line between them, draws a black rule
 * 0.5 wide.
 */
using System.Linq;
using PrivovanSoft.Document.Drawing;

namespace PrivovanSoft.Document.Pagination
{
	internal sealed class NotesColumn : FramesContainer
	{
		public override Element ParentElement
		{
			get
			{
				return Parent.ParentElement;
			}
		}

		public override void Render(IRenderer renderer, RenderState state, Matrix tm)
		{
			tm = tm.Clone();
			tm.Translate(Bounds.Left, Bounds.Top);
			base.Render(renderer, state, tm);
			NoteText noteText = (Parent as NotesContainer).GetNotes(false).FirstOrDefault();
			if (noteText != null && noteText.NoteEntry.ParentSection.PageSetup.TextColumns.LineBetween && NextSibling != null)
			{
				// This is the midpoint of the gap to the next column, in local x; e.g. right edge
				// 200, next left 220 and left 0 give 210.
				double num = (Bounds.Right + NextSibling.Bounds.Left) / 2.0 - Bounds.Left;
				renderer.DrawPolygon(new Point[2]
				{
					new Point(num, 0.0),
					new Point(num, Bounds.Height)
				}, new Pen(Color.Black)
				{
					Width = 0.5
				}, null, tm);
			}
		}

		public NotesColumn(FramesContainer parent)
			: base(parent)
		{
		}
	}
}
