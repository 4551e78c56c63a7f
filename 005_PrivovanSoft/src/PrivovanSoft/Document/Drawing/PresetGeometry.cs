/*
 * Implements a geometry defined by a named Figure. Nothing is stored but the figure; each render
 * builds a fresh CustomGeometry from the preset library, using the shape's current adjust values,
 * and draws that.
 */
using PrivovanSoft.Document.Pagination;

namespace PrivovanSoft.Document.Drawing
{
    internal sealed class PresetGeometry : Geometry
    {
        #region Private fields

        private Figure figure;

        #endregion

        #region Constructors

        internal PresetGeometry(Shape parent, Figure figure)
            : base(parent)
        {
            this.figure = figure;
        }

        #endregion

        #region Public properties

        public Figure Figure
        {
            get { return this.figure; }
        }

        #endregion

        internal override void Render(IRenderer renderer, Matrix matrix, bool drawOutline)
        {
            // The custom geometry is rebuilt on every render, so changes to the adjust values show
            // up at the next draw.
            CustomGeometry geometry = new CustomGeometry(this._shape, _adjustValues);
            // If the library cannot read the figure, the method returns without drawing anything.
            if (!PresetGeometryLibrary.TryReadGeometry(this.figure, geometry))
                return;
            geometry.Render(renderer, matrix, drawOutline);
        }
    }
}
