/*
 * One column of a section's text area: it renders its content offset by its position and, when the
 * section asks for lines between columns, draws a 0.5-wide black vertical line in the gap to the
 * next column.
 */
using PrivovanSoft.Document.Drawing;

namespace PrivovanSoft.Document.Pagination
{
    internal sealed class TextColumn : TextBlock
    {
        public override Element ParentElement
        {
            get { return Parent.ParentElement; }
        }

        public override void Render(IRenderer renderer, RenderState state, Matrix tm)
        {
            tm = tm.Clone();
            tm.Translate(Bounds.Left, Bounds.Top);
            base.Render(renderer, state, tm);

            if ((ParentElement as Section).PageSetup.TextColumns.LineBetween && NextSibling != null)
            {
                // Midpoint of the gap, relative to this column. Example: right 200, next left 220
                // and left 0 give 210.
                double x = (Bounds.Right + NextSibling.Bounds.Left) / 2 - Bounds.Left;
                Drawing.Point[] points = { new Point(x, 0), new Point(x, Bounds.Height) };
                renderer.DrawPolygon(points, new Pen(Color.Black) { Width = 0.5 }, null, tm);
            }
        }

        public TextColumn(SectionFrame section) : base(section) { }
    }
}
