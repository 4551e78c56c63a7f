namespace PrivovanSoft.Document.Drawing
{
    /// <summary>
    /// How a shape is placed: inline in the text (InlineLayout), anchored to the page, margin or
    /// paragraph (FloatingLayout), or inside a group (GroupLayout). A layout belongs to one shape
    /// at a time; Clone gives one that belongs to none.
    /// </summary>
    internal abstract class Layout
    {
        private Size size;

        protected Layout(Size size)
        {
            this.size = size;
        }

        public Size Size
        {
            get { return this.size; }
            set { this.size = value; }
        }

        /// <summary>
        /// The shape this layout is set on; the shape's Layout setter fills it in.
        /// </summary>
        internal ShapeBase Shape { get; set; }

        public static InlineLayout Inline(Size size)
        {
            return new InlineLayout(size);
        }

        public static FloatingLayout Floating(HorizontalPosition horizontalPosition, VerticalPosition verticalPosition, Size size)
        {
            return new FloatingLayout(horizontalPosition, verticalPosition, size);
        }

        public virtual Layout Clone()
        {
            Layout copy = (Layout)this.MemberwiseClone();
            copy.Shape = null;
            return copy;
        }
    }
}
