using Drawing = System.Drawing;
using System.Drawing.Drawing2D;

namespace PrivovanSoft.Document.Pdf.Reader
{
    /// <summary>
    /// An object representing a path or graphic (not text).
    /// Allows the content of a path or graphic to be stored without using
    /// too much memory. Text objects are not stored, because they can
    /// use a huge amount of memory (e.g. Chinese fonts)
    /// </summary>
    internal class GraphicsRenderInfo
    {
        /// <summary>
        /// Creates a new graphics render info.
        /// </summary>
        /// <param name="gs">the graphics state</param>
        /// <param name="op">the Operator to apply</param>
        /// <param name="args">The arguments to the operator (except for TJ)</param>
        internal GraphicsRenderInfo(GraphicsState gs,
            GraphicsRenderInfo.GraphicOperator op, float[] args)
        {
            // Nothing is copied: the record shares gs and args with the caller, so a state mutated
            // later shows through here. A caller that reuses one state object for later operators
            // needs to pass a copy, for example one made with the GraphicsState copy constructor.
            this.gs = gs;
            this.op = op;
            this.args = args;
        }

        /// <summary>
        /// Returns the stored state itself, not a copy, so changes made to it alter this record.
        /// </summary>
        public GraphicsState GetGraphicsState()
        {
            return gs;
        }

        /// <value>the Operator</value>
        public GraphicOperator Operator
        {
            get { return op; }
        }

        /// <value>the arguments (except for TJ)</value>
        public float[] Args
        {
            // Returns the stored array itself; writing to it changes this record. How many values
            // it holds and what they mean depends on Operator, for example a point for PathBegin
            // and a rectangle for PathAppendRectangle.
            get { return args; }
        }

        /// <summary>
        /// An enum for the various GraphicsRenderInfo operators.
        /// </summary>
        internal enum GraphicOperator
        {
            /// <summary>
            /// Begins a new subpath at (x,y).
            /// </summary>
            PathBegin,
            /// <summary>
            /// Appends a straight line from the current point to (x,y).
            /// </summary>
            PathAppendLine,
            /// <summary>
            /// Appends a cubic bezier curve to the current path.
            /// </summary>
            PathAppendCubicBezier123,
            /// <summary>
            /// Appends a cubic bezier curve to the current path.
            /// </summary>
            PathAppendCubicBezier23,
            /// <summary>
            /// Appends a cubic bezier curve to the current path.
            /// </summary>
            PathAppendCubicBezier13,
            /// <summary>
            /// Closes the path with a line.
            /// </summary>
            PathClose,
            /// <summary>
            /// Appends a rectangle to the path.
            /// </summary>
            PathAppendRectangle,
            /// <summary>
            /// Strokes the current path.
            /// </summary>
            PathStroke,
            /// <summary>
            /// Closes and strokes the current path.
            /// </summary>
            PathCloseStroke,
            /// <summary>
            /// Fills the current path using the non-zero winding
            /// number rule.
            /// </summary>
            PathFillNonZeroWinding,
            /// <summary>
            /// Fills the current path using the even-odd rule.
            /// </summary>
            PathFillEvenOdd,
            /// <summary>
            /// Closes, fills, and strokes the current path using
            /// the non-zero winding number rule.
            /// </summary>
            PathFillStrokeNonZeroWinding,
            /// <summary>
            /// Closes, fills, and strokes the current path using
            /// the even-odd rule.
            /// </summary>
            PathFillStrokeEvenOdd,
            /// <summary>
            /// Closes, fills, and strokes the current path using
            /// the non-zero winding number rule.
            /// </summary>
            PathCloseFillStrokeNonZeroWinding,
            /// <summary>
            /// Closes, fills, and strokes the current path using
            /// the even-odd rule.
            /// </summary>
            PathCloseFillStrokeEvenOdd,
            /// <summary>
            /// Ends the current path using the PDF operator "n",
            /// which is inconsequential for rendering.
            /// </summary>
            PathEndPath,
            /// <summary>
            /// Modifies the clipping path using the non-zero winding number rule.
            /// </summary>
            ClippingPathModifyNonZeroWinding,
            /// <summary>
            /// Modifies the clipping path using the even-odd rule.
            /// </summary>
            ClippingPathModifyEvenOdd
        }

        /// <summary>
        /// The graphics state.
        /// </summary>
        private GraphicsState gs;
        /// <summary>
        /// The operator to apply.
        /// </summary>
        private GraphicOperator op;
        /// <summary>
        /// The args to apply (except for TJ)
        /// </summary>
        private float[] args;
    }
}
