using PrivovanSoft.Document.Drawing;
using PrivovanSoft.Document.GraphicsAux;
using System;

namespace PrivovanSoft.Document.Pagination
{
    /// <summary>
    /// Represents text column fragment that corresponds to a section.
    /// </summary>
    internal sealed class TextColumn : TextBlock
    {
        public TextColumn(SectionFrame a) : base(a)
        {
        }

        /// <summary>
        /// Returns a document element that is associated to the current frame.
        /// </summary>
        public override Element ParentElement
        {
            get
            {
                return Parent.ParentElement;
            }
        }

        /// <summary>
        /// Renders the frame.
        /// </summary>
        /// <param name="a"> Renderer.</param>
        /// <param name="b"> Object that contains rendering state.</param>
        /// <param name="c"> Transformation matrix.</param>
        public override void Render(IRenderer a, RenderState b, Matrix c)
        {
            c = c.Clone();
            c.Translate(Bounds.Left, Bounds.Top);
            base.Render(a, b, c);
            // The separator is drawn only between columns, so the last column gets none.
            if (((Section)ParentElement).PageSetup.TextColumns.LineBetween && NextSibling != null)
            {
                Pen pen = new Pen(Color.Black)
                {
                    Width = 0.5
                };
                // The line sits midway in the gap. For example, a right edge at 200 and a next
                // left edge at 220 put it at 210.
                double odX = (Bounds.Right + NextSibling.Bounds.Left) / 2 - Bounds.Left;
                Point[] points = { new Point(odX, 0), new Point(odX, Bounds.Height) };
                a.DrawPolygon(points, pen, null, c);
            }
        }
    }
}
