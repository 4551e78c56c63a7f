using System.Linq;
using PrivovanSoft.Document.Drawing;

namespace PrivovanSoft.Document;

internal sealed class ColumnSeparatorElement : ElementGroup {
    public ColumnSeparatorElement(ElementGroup group) : base(group) {
    }

    public override Element GetPadding() {
        return ((LayoutNode) Group()).GetPadding();
    }

    public override void Render(Canvas canvas, RenderOptions options, Matrix matrix) {
        // Works on the matrix returned by hxw so that the offset below stays local to this
        // element.
        matrix = matrix.hxw();

        // The element is offset to its own top-left corner, so the line coordinates further down
        // are local to it.
        matrix.Z(((LayoutNode) this).Bounds().Left, ((LayoutNode) this).Bounds().Top);


        base.Render(canvas, options, matrix);

        //Show vertical line between columns
        FootnoteBlock lr = (Group() as ContainerLayout).EnumerateNext(false).FirstOrDefault();
        if (lr != null && lr.Z().Z.PageSetup.TextColumns.LineBetween) {
            // Only a column with a following sibling draws a line, so no line is drawn after the
            // last column.
            if (NextInGroup() != null) {
                // The line sits midway through the gap. For example, a right edge of 200 and a
                // next left edge of 220 give x = 210 in the parent, less this element's left edge.
                double GetX = (((LayoutNode) this).Bounds().Right + NextInGroup().Bounds().Left) / 2 - ((LayoutNode) this).Bounds().Left;

                Point pointStart = new Point(GetX, 0);
                Point pointEnd = new Point(GetX, ((LayoutNode) this).Bounds().Height);
                Point[] points = new Point[2] {pointStart, pointEnd};

                canvas.xYFgZ(points, new global::PrivovanSoft.Document.Drawing.Pen(Color.Black) {Width = 0.5d}, null,
                    matrix);
            }
        }
    }
}
