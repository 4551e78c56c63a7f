/*
 * Represents a picture shape that holds image data, starts with no fill and no outline, and draws
 * its image clipped to the shape geometry, then the geometry outline, then any text on top. All
 * constructors end in the one that takes a layout and an ImageData. Those without a layout wrap
 * the image in an InlineLayout sized by the image's physical size, and those taking a stream or
 * path load the data through ImageData.Load. Cloning and export build a new picture with a cloned
 * layout and cloned image, copy shape settings, and copy text blocks only when content is
 * requested.
 */
using PrivovanSoft.Document.Pagination;
namespace PrivovanSoft.Document.Drawing
{
    internal sealed class Picture : Shape
    {
        #region Private fields

        private ImageData imageData;

        #endregion

        #region Constructors

        internal Picture(DocumentCore document, Layout layout, ImageData image)
            : base(document, layout)
        {
            this.imageData = image;
            // The base Shape constructor gives every shape a solid black outline, so both the fill
            // and the outline fill are cleared here; a new picture shows only its image until a
            // fill or outline is set.
            this.Fill.SetEmpty();
            this.Outline.Fill.SetEmpty();
        }

        internal Picture(DocumentCore document, ImageData image)
            : this(document, new InlineLayout(image.GetPhysicalSize()), image)
        { }

        /// <summary>
        /// The image starts as zero bytes with PictureFormat.Unknown, the same format
        /// PictureFillBrush reports as empty.
        /// </summary>
        internal Picture(DocumentCore document, Layout layout)
            : this(document, layout, new ImageData(new byte[0], PictureFormat.Unknown))
        { }

        public Picture(DocumentCore document, Layout layout, System.IO.Stream image, PictureFormat format)
            : this(document, layout, ImageData.Load(image, format))
        { }

        public Picture(DocumentCore document, Layout layout, System.IO.Stream image)
            : this(document, layout, ImageData.Load(image))
        { }

        public Picture(DocumentCore document, Layout layout, string image)
            : this(document, layout, ImageData.Load(image, false))
        { }

        public Picture(DocumentCore document, System.IO.Stream image)
            : this(document, ImageData.Load(image))
        { }

        public Picture(DocumentCore document, System.IO.Stream image, PictureFormat format)
            : this(document, ImageData.Load(image, format))
        { }

        public Picture(DocumentCore document, string image)
            : this(document, ImageData.Load(image, false))
        { }

        #endregion

        #region Public properties

        public override ElementType ElementType
        {
            get { return ElementType.Picture; }
        }

        public ImageData ImageData
        {
            get { return this.imageData; }
            internal set { this.imageData = value; }
        }

        #endregion

        #region Public methods

        protected override Element CloneElement(bool copyContent)
        {
            // The image data is cloned rather than shared, so the copy and the source each own
            // their own ImageData.
            Picture copy = new Picture(this.Document, this.Layout.Clone(), this.ImageData.Clone());
            copy.CopyFrom(this);
            if (copyContent)
            {
                foreach (Block b in this.Text.Blocks)
                    copy.Text.Blocks.Add(b.Clone(true));
            }
            return copy;
        }

        public Picture Clone(bool copyContent)
        {
            return (Picture)CloneElement(copyContent);
        }

        internal override Element Export(ImportSession session, bool copyContent)
        {
            // Built in the destination document so the copy belongs there; ImportFrom then brings
            // formatting across through the session instead of CopyFrom.
            Picture copy = new Picture(session.DestinationDocument, this.Layout.Clone(), this.ImageData.Clone());
            copy.ImportFrom(this, session);
            if (copyContent)
            {
                foreach (Block b in this.Text.Blocks)
                    copy.Text.Blocks.Add((Block)b.Export(session, true));
            }
            return copy;
        }

        #endregion

        #region Rendering

        internal override void Render(IRenderer renderer, RenderState state, Size size, Matrix matrix)
        {
            // The matrix is cloned because the translate and transform steps below mutate it, and
            // the caller's matrix must stay untouched for sibling shapes.
            matrix = matrix.Clone();

            if (!this.IsTopLevel)
            {
                // Inside a group, the layout is in the parent group's child coordinate space. When
                // the stored ChildSize has a zero side, the extent is computed from the children
                // instead.
                Size childSize =
                    ParentGroup.ChildSize.Width != 0 &&
                    ParentGroup.ChildSize.Height != 0
                        ? ParentGroup.ChildSize
                        : ParentGroup.CalcChildSize();

                GroupLayout layout = (GroupLayout)this.Layout;

                // The position is scaled from child space to the rendered size. For example, with
                // ChildSize 200x100, a rendered group of 400x300 and a child at (50,25) sized
                // 100x50, the shift is (100,75) and the new size is 200x150. A zero child extent
                // yields 0 instead of dividing.
                matrix.Translate(
                    childSize.Width == 0 ? 0 : size.Width * layout.Position.X / childSize.Width,
                    childSize.Height == 0 ? 0 : size.Height * layout.Position.Y / childSize.Height);

                size = new Size(
                    childSize.Width == 0 ? 0 : size.Width * layout.Size.Width / childSize.Width,
                    childSize.Height == 0 ? 0 : size.Height * layout.Size.Height / childSize.Height);
            }
            else
            {
                // Only top-level shapes open and close a renderer element; nested shapes draw
                // inside their outermost group's element.
                renderer.BeginElement(this);
            }

            TextBlock text = null;
            if (Text.Blocks.Count > 0)
                text = Text.Format(state, ref size);

            // This matrix is captured before rotation and flip, so text stays upright unless
            // RotateWithShape asks for rotation below.
            Matrix rotedMatrix = matrix.Clone();
            this.TransformMatrix(matrix, size, true, true);

            Matrix clipMatrix = matrix.Clone();
            // The geometry receives a matrix scaled by the shape's width and height, while the
            // image is drawn into a rectangle of that size with the unscaled matrix.
            clipMatrix.Scale(size.Width, size.Height);

            // The image draw sits between this geometry call with true and PopClip, so it is
            // bounded by the shape outline.
            Geometry.Render(renderer, clipMatrix, true);
            renderer.DrawImage(this.ImageData, new Rectangle(0, 0, size.Width, size.Height), matrix);
            renderer.PopClip();

            // For the outline pass the fill is emptied and the previous brush object is put back
            // afterwards, so a set fill never paints over the image.
            if (!Fill.IsEmpty)
            {
                Brush oldBrush = Fill;
                this.Fill.SetEmpty();
                Geometry.Render(renderer, clipMatrix, false);
                this.Fill = oldBrush;
            }
            else
            {
                this.Geometry.Render(renderer, clipMatrix, false);
            }

            if (text != null)
            {
                if (this.Text.RotateWithShape)
                    this.TransformMatrix(rotedMatrix, size, true, false);
                this.Text.Render(renderer, state, text, size, rotedMatrix);
            }

            if (this.IsTopLevel)
                renderer.EndElement(new Rectangle(0, 0, size.Width, size.Height), matrix);
        }

        #endregion
    }
}
