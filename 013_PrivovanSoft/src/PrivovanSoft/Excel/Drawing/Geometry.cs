/*
 * Base for a shape's outline description, holding the owning ShapeProperty and a dictionary of
 * named adjust values. SetPreset and SetCustom switch the shape between preset and custom kinds.
 * Each returns this instance when it already is the requested kind; otherwise it builds a new one
 * and registers it through ShapeProperty.SetGeometry.
 */
using System.Collections.Generic;

namespace PrivovanSoft.Excel.Drawing
{
    public abstract class Geometry
    {
        protected ShapeProperty _shapeProperty;
        protected Dictionary<string, double> _adjustValues;

        internal Geometry(ShapeProperty shapeProperty, Dictionary<string, double> adjustValues)
        {
            _shapeProperty = shapeProperty;
            _adjustValues = adjustValues;
        }

        internal Geometry(ShapeProperty shapeProperty) : this(shapeProperty, new Dictionary<string, double>())
        {
        }

        public ShapeProperty ShapeProperty
        {
            get { return _shapeProperty; }
        }

        public IDictionary<string, double> AdjustValues
        {
            get { return _adjustValues; }
        }

        public bool IsPreset
        {
            get { return this is PresetGeometry; }
        }

        /// <summary>
        /// The preset is reused only when the figure also matches. A new PresetGeometry starts with
        /// an empty adjust-value dictionary, so callers should keep working with the returned
        /// object.
        /// </summary>
        public PresetGeometry SetPreset(Figure figure)
        {
            if ((this is PresetGeometry) && (this as PresetGeometry).Figure == figure)
            {
                return (this as PresetGeometry);
            }

            PresetGeometry geometry = new PresetGeometry(_shapeProperty, figure);
            _shapeProperty.SetGeometry(geometry);

            return geometry;
        }

        public CustomGeometry SetCustom()
        {
            if (this is CustomGeometry)
            {
                return (this as CustomGeometry);
            }

            CustomGeometry geometry = new CustomGeometry(_shapeProperty);
            _shapeProperty.SetGeometry(geometry);

            return geometry;
        }
    }
}
