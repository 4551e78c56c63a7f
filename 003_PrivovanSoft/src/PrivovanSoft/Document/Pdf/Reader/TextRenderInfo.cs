/*
 * Holds the geometry of one piece of shown text. The baseline, ascent and descent getters all
 * build a horizontal segment in unscaled text space, raise it by the text rise plus an offset, and
 * map it through the matrix fixed in the constructor.
 */
using Drawing = System.Drawing;


namespace PrivovanSoft.Document.Pdf.Reader {
    internal class TextRenderInfo {
        private int chunk;
        private bool firstinword;
        private bool lastinword;
        private Matrix tm;

        private GraphicsState gs;
        private float charWidth;

        public bool FirstInWord {
            get {
                return firstinword;
            }
        }
        public bool LastInWord {
            get {
                return lastinword;
            }
        }

        internal TextRenderInfo(int chunk, bool firstinword, bool lastinword, float charWidth, GraphicsState gs, Matrix textMatrix) {
            this.chunk = chunk;
            this.firstinword = firstinword;
            this.lastinword = lastinword;
            this.gs = gs;
            // Combines the text matrix with the current transformation matrix, so each getter maps
            // straight to device space with a single transform.
            tm = textMatrix.Multiply(gs.ctm);
            this.charWidth = charWidth;
        }

        public int GetChunk() {
            return chunk;
        }

        public float GetUnscaledWidth() {
            return charWidth;
        }

        private LineSegment GetUnscaledBaselineWithOffset(float yOffset) {
            float y = yOffset + gs.rise;
            // The third coordinate of 1 lets the matrix translation apply; for example, charWidth
            // 0.5, font size 12 and rise 2 give a segment from (0,2) to (6,2).
            return new LineSegment(new Vector(0, y, 1), new Vector(charWidth * gs.fontSize, y, 1));
        }

        public LineSegment GetBaseline() {
            return GetUnscaledBaselineWithOffset(0).TransformBy(tm);
        }

        public LineSegment GetBaselineWithOffset(float yOffset) {
            // The caller's offset is in unscaled units, so it is multiplied by font size here.
            return GetUnscaledBaselineWithOffset(yOffset * gs.fontSize).TransformBy(tm);
        }

        public LineSegment GetAscentLine() {
            // The descriptor value is fetched for gs.fontSize and used directly as the offset,
            // without the font-size multiplication that GetBaselineWithOffset applies.
            float ascent = gs.font.GetFontDescriptor(1, gs.fontSize);
            return GetUnscaledBaselineWithOffset(ascent).TransformBy(tm);
        }

        public LineSegment GetDescentLine() {
            float descent = gs.font.GetFontDescriptor(3, gs.fontSize);
            return GetUnscaledBaselineWithOffset(descent).TransformBy(tm);
        }

        public GraphicsState GetGraphicsState() {
            return gs;
        }

        public Matrix GetTextMatrix() {
            return tm;
        }
    }
}
