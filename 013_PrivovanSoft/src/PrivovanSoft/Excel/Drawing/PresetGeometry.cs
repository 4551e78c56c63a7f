/*
 * Geometry variant naming one built-in Figure, fixed at construction and read-only afterwards.
 */
namespace PrivovanSoft.Excel.Drawing
{
    public sealed class PresetGeometry : Geometry
    {
        private Figure _figure;

        internal PresetGeometry(ShapeProperty shapeProperty, Figure figure) : base(shapeProperty)
        {
            _figure = figure;
        }

        public Figure Figure
        {
            get { return _figure; }
        }
    }
}
