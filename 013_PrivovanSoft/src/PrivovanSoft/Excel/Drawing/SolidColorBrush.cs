/*
 * Brush that paints a single SKColor and is never reported as empty.
 */
using SkiaSharp;

namespace PrivovanSoft.Excel.Drawing
{
    public sealed class SolidColorBrush : Brush
    {
        /// <summary>
        /// Stays default(SKColor) until Color is set.
        /// </summary>
        private SKColor _color;

        internal SolidColorBrush(IBrushTarget instance) : base(instance)
        {
        }
        
        public override bool IsEmpty
        {
            get { return false; }
        }

        public SKColor Color
        {
            get { return _color; }
            set { _color = value; }
        }

        /// <summary>
        /// Copies only the colour into a new brush bound to the given owner.
        /// </summary>
        internal override Brush CreateForOwner(IBrushTarget instance)
        {
            return new SolidColorBrush(instance)
            {
                Color = Color
            };
        }
    }
}
