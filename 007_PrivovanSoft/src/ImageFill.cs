    /// <summary>
    /// Fill that draws an image.
    /// </summary>
    internal sealed class ImageFill : ChainBuilder
    {
        private Image image;

        internal ImageFill(IShapeContext context, Image source)
                : base(context)
        {
            image = source;
        }

        /// <summary>
        /// Returns true only when the image format is `ImageFormat.Unknown`.
        /// </summary>
        public override bool Accepts() => image.GetFormat() == ImageFormat.Unknown;

        public Image Fork() => image;

       /// <summary>
       /// The child fill is built for the new context from `Fork().Copy()`, not from the stored
       /// image itself.
       /// </summary>
       internal override ChainBuilder CreateChild(IShapeContext context) =>
            new ImageFill(context, Fork().Copy());
    }
