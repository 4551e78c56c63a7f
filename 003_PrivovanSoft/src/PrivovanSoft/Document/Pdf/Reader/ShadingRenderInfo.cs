/*
 * Pairs a shading with the graphics state current when it is painted; both are set once at
 * construction and returned as given.
 */
namespace PrivovanSoft.Document.Pdf.Reader {
    internal class ShadingRenderInfo {
        private GraphicsState gs;

        private BaseShading shading;

        internal ShadingRenderInfo(GraphicsState gs, BaseShading shading) {
            this.gs = gs;
            this.shading = shading;
        }

        /// <returns>the gs</returns>
        public GraphicsState GetGraphicsState() {
            return gs;
        }

        public BaseShading GetShading() {
            return shading;
        }
    }
}
