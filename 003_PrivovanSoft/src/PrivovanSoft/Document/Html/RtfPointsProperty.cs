/*
 * Shape property that holds an array of points. RenderValue writes a fixed leading number, then
 * the count, then each point, and ApplyOffset moves all points together.
 */
using System.Drawing;
using System.Text;
namespace PrivovanSoft.Document.Html
{
    internal class RtfPointsProperty : RtfProperty
    {
        private Point[] points;

        /// <summary>
        /// Gets array of Point;
        /// </summary>
        protected override Point[] GetPoints()
        {
            return points;
        }

        /// <summary>
        /// Sets array of Point;
        /// </summary>
        protected override void SetPoints(Point[] points)
        {
            this.points = points;
        }
        protected internal override void RenderValue(StringBuilder sb)
        {
            // Example: the points (1,2) and (3,4) render as 8;2;(1,2);(3,4).
            sb.Append(8);

            sb.Append(';');
            sb.Append(points.Length);

            for (int i = 0; i < points.Length; i++)
            {
                sb.Append(";(");
                sb.Append(points[i].X);
                sb.Append(',');
                sb.Append(points[i].Y);
                sb.Append(')');
            }
        }
        /// <summary>
        /// Point is a struct, but indexing the array changes each element in place, so the array
        /// passed to SetPoints is shifted as well; points must be set before this or RenderValue is
        /// called.
        /// </summary>
        public void ApplyOffset(int offsx, int offsy)
        {
            for (int i = 0; i < points.Length; i++)
            {
                points[i].X += offsx;
                points[i].Y += offsy;
            }
        }

        public RtfPointsProperty(string name)
            : base(name)
        {
            type = RtfPropertyType.Points;
        }
    }
}
