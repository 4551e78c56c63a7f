/*
 * A brush that paints with one color. It reports itself as never empty, and Clone copies the color
 * onto a new brush bound to the given setter.
 */
namespace PrivovanSoft.Document.Drawing
{
    internal sealed class SolidColorBrush : Brush
    {
        private Color color;

        internal SolidColorBrush(IBrushSetter setter) : base(setter)
        {
        }

        public override bool IsEmpty
        {
            get { return false; }
        }

        public Color Color
        {
            get { return this.color; }
            set
            {
                this.color = value;
            }
        }

        internal override Brush Clone(IBrushSetter setter)
        {
            return new SolidColorBrush(setter) { Color = this.Color };
        }
    }
}
