namespace PrivovanSoft.Document.Drawing
{
	/// <summary>
	/// Brush class is used to fill your Shape or Line with desired color or picture.
	/// </summary>
	/// <code lang="cs">
	/// // Firstly need define brush type.
	/// var shape = section.Content.End.Insert(new Shape(DocumentModel, ShapeType.Rectangle));
	/// 
	/// // Create a SolidColorBrush.
	/// SolidColorBrush mySolidColorBrush = shape.Fill.SetSolid(PrivovanSoft.Document.Color.Blue);
	/// 
	/// // Create an PictureFillBrush.           
	/// PictureFillBrush myPictureFillBrush = shape.Fill.SetPicture("path to picture");
	/// </code>
	internal class Brush
	{
        /// <summary>
        /// Null when the brush is attached to nothing; then the Set methods build and return the
        /// new brush without attaching it.
        /// </summary>
        IBrushSetter brushSetter;

        internal Brush(IBrushSetter b)
        {
            this.brushSetter = b;
        }

        internal Brush() : this(null)
        {

        }

        /// <summary>
        /// Gets a boolean value indicating whether this brush is empty.
        /// </summary>
        public virtual bool IsEmpty
        {
            // The base brush is the empty brush; subclasses that fill override this.
            get { return true; }
        }

        /// <summary>
        /// Method that will make your color transparent.
        /// </summary>
        public Brush SetEmpty()
        {
            // Each Set method returns a new brush bound to the same setter and hands it to the
            // setter, which replaces the owner's brush. The old instance is not changed.
            var b = new Brush(this.brushSetter);
            if (this.brushSetter != null)
                this.brushSetter.SetBrush(b);
            return b;
        }
		
		/// <summary>
		/// Method that will make your color solid.
		/// </summary>
		/// <param name="color">Color</param>
		public SolidColorBrush SetSolid(Color color)
		{
            var b = new SolidColorBrush(this.brushSetter);
            b.Color = color;
            if (this.brushSetter != null)
                this.brushSetter.SetBrush(b);
            return b;
        }

        internal PictureFillBrush SetPicture(ImageData imageData)
        {
            var b = new PictureFillBrush(this.brushSetter, imageData);
            if (this.brushSetter != null)
                this.brushSetter.SetBrush(b);
            return b;
        }

        /// <summary>
        /// Method that will create new brush to color a picture.
        /// </summary>
        /// <param name="stream">Stream with picture.</param>
        /// <param name="format">Stream picture format.</param>
        public PictureFillBrush SetPicture(System.IO.Stream stream, PictureFormat format)
        {
            var imageData = ImageData.Load(stream, format);
            var b = new PictureFillBrush(this.brushSetter, imageData);
            if (this.brushSetter != null)
                this.brushSetter.SetBrush(b);
            return b;
        }

        /// <summary>
        /// Method that will create new brush to color a picture.
        /// </summary>
        /// <param name="path">Picture path.</param>
        public PictureFillBrush SetPicture(string path)
        {
            // The false argument goes to ImageData.Load; its meaning is set there.
            ImageData imageData = ImageData.Load(path, false);
            PictureFillBrush result = new PictureFillBrush(this.brushSetter, imageData);
            if (this.brushSetter != null)
                this.brushSetter.SetBrush(result);
            return result;
        }

        internal virtual Brush Clone(IBrushSetter setter)
        {
            // The base brush has no state, so cloning only binds it to the new setter.
            return new Brush(setter);
        }
    }
}
