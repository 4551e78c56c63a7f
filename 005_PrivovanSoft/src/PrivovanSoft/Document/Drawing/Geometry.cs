using System.Collections.Generic;
using PrivovanSoft.Document.Pagination;

namespace PrivovanSoft.Document.Drawing
{
    /// <summary>
    /// Outline of a shape: a named figure (PresetGeometry) or a list of paths (CustomGeometry),
    /// with the adjust values that parameterise it. SetPreset and SetCustom replace the geometry of
    /// the owning shape with a new one.
    /// </summary>
    internal abstract class Geometry
    {
        protected Shape _shape;
        protected Dictionary<string, double> _adjustValues;

        protected Geometry(Shape shape)
            : this(shape, new Dictionary<string, double>())
        {
        }

        protected Geometry(Shape shape, Dictionary<string, double> adjusters)
        {
            this._shape = shape;
            this._adjustValues = adjusters ?? new Dictionary<string, double>();
        }

        public Shape Shape
        {
            get { return this._shape; }
        }

        public Dictionary<string, double> AdjustValues
        {
            get { return this._adjustValues; }
        }

        public bool IsPreset
        {
            get { return this is PresetGeometry; }
        }

        public PresetGeometry SetPreset(Figure figure)
        {
            PresetGeometry geometry = new PresetGeometry(this._shape, figure);
            this._shape.Geometry = geometry;
            return geometry;
        }

        public CustomGeometry SetCustom()
        {
            CustomGeometry geometry = new CustomGeometry(this._shape);
            this._shape.Geometry = geometry;
            return geometry;
        }

        internal abstract void Render(IRenderer renderer, Matrix matrix, bool drawOutline);
    }
}
