/*
 * Implements a drawable shape that pairs a geometry (preset or custom) with an outline pen, a fill
 * from ShapeBase, and a text body of blocks. CopyFrom and ImportFrom carry over outline, geometry,
 * adjust values and text-body settings; the blocks themselves are copied only by CloneElement or
 * Export when content is requested. Rendering places the shape inside its parent group's
 * coordinate space if nested, formats text first because that can change the size, draws the
 * geometry with a matrix scaled by the size, then renders text with an unflipped matrix.
 */
using System.Collections.Generic;

using PrivovanSoft.Document.Pagination;

namespace PrivovanSoft.Document.Drawing
{
    internal class Shape : ShapeBase, IContentElement
    {
        #region Private fields

        private Geometry geometry;
        private Pen outline;

        #endregion

        #region Constructors

        public Shape(DocumentCore document, Layout layout)
            : base(document, layout)
        {
            // Every new shape starts as a preset rectangle with a solid black outline of width 1
            // and an empty text body; subclasses such as Picture override these defaults
            // afterwards.
            this.geometry = new PresetGeometry(this, Figure.Rectangle);
            this.outline = new Pen();
            this.outline.Fill.SetSolid(Color.Black);
            this.outline.Width = 1;
            this.text = new ShapeText(this);
        }

        #endregion

        #region Public properties

        public override ElementType ElementType
        {
            get { return ElementType.Shape; }
        }

        public Geometry Geometry
        {
            get { return this.geometry; }
            internal set { this.geometry = value; }
        }

        public Pen Outline
        {
            get { return this.outline; }
            internal set { this.outline = value; }
        }

        private ShapeText text;
        public ShapeText Text
        {
            get { return this.text; }
        }

        #endregion

        #region Protected methods

        protected override void CopyFrom(ShapeBase source)
        {
            base.CopyFrom(source);

            Shape src = (Shape)source;
            this.Outline = src.Outline.Clone();

            // A preset is copied by its figure only. A custom geometry is switched on first and
            // then rebuilt path by path from clones, so the two shapes share no path objects.
            if (src.Geometry.IsPreset)
            {
                this.Geometry.SetPreset(((PresetGeometry)src.Geometry).Figure);
            }
            else
            {
                this.Geometry.SetCustom();
                CustomGeometry customSrc = src.Geometry as CustomGeometry;
                CustomGeometry customDst = this.Geometry as CustomGeometry;
                foreach (CustomPath path in customSrc)
                    customDst.AddPath(path.Clone());

                customDst.TextBoundingBox = customSrc.TextBoundingBox;
            }
            // Adjust values are written key by key, so keys the target already had but the source
            // lacks remain on the target.
            foreach (KeyValuePair<string, double> pair in src.Geometry.AdjustValues)
                this.Geometry.AdjustValues[pair.Key] = pair.Value;

            // Only text-body settings are copied here; the blocks are added by CloneElement or
            // Export when copyContent is true.
            this.Text.Anchoring = src.Text.Anchoring;
            this.Text.Margins = src.Text.Margins;
            this.Text.HorizontalOverflow = src.Text.HorizontalOverflow;
            this.Text.VerticalOverflow = src.Text.VerticalOverflow;
            this.Text.WrapText = src.Text.WrapText;
            this.Text.TextDirection = src.Text.TextDirection;
            this.Text.AutoFit = src.Text.AutoFit;
            this.Text.RotateWithShape = src.Text.RotateWithShape;
        }

        protected override void ImportFrom(ShapeBase source, ImportSession session)
        {
            // Same steps as CopyFrom, except the base call exports the character format through
            // the session.
            base.ImportFrom(source, session);

            Shape src = (Shape)source;
            this.Outline = src.Outline.Clone();

            if (src.Geometry.IsPreset)
            {
                this.Geometry.SetPreset(((PresetGeometry)src.Geometry).Figure);
            }
            else
            {
                this.Geometry.SetCustom();
                CustomGeometry customSrc = src.Geometry as CustomGeometry;
                CustomGeometry customDst = this.Geometry as CustomGeometry;
                foreach (CustomPath path in customSrc)
                    customDst.AddPath(path.Clone());

                customDst.TextBoundingBox = customSrc.TextBoundingBox;
            }
            foreach (KeyValuePair<string, double> pair in src.Geometry.AdjustValues)
                this.Geometry.AdjustValues[pair.Key] = pair.Value;

            this.Text.Anchoring = src.Text.Anchoring;
            this.Text.Margins = src.Text.Margins;
            this.Text.HorizontalOverflow = src.Text.HorizontalOverflow;
            this.Text.VerticalOverflow = src.Text.VerticalOverflow;
            this.Text.WrapText = src.Text.WrapText;
            this.Text.TextDirection = src.Text.TextDirection;
            this.Text.AutoFit = src.Text.AutoFit;
            this.Text.RotateWithShape = src.Text.RotateWithShape;
        }

        protected override Element CloneElement(bool copyContent)
        {
            Shape copy = new Shape(this.Document, this.Layout.Clone());
            // CopyFrom must run after construction because it replaces the default rectangle
            // geometry and outline that the constructor set.
            copy.CopyFrom(this);
            if (copyContent)
            {
                foreach (Block b in this.Text.Blocks)
                    copy.Text.Blocks.Add(b.Clone(true));
            }
            return copy;
        }

        public Shape Clone(bool copyContent)
        {
            return (Shape)CloneElement(copyContent);
        }

        #endregion

        #region IContentElement Members

        IEnumerable<ElementCollection> IContentElement.Content
        {
            get
            {
                // The text blocks are the shape's only content collection.
                return new ElementCollection[] { this.text.Blocks };
            }
        }

        #endregion

        internal override Element Export(ImportSession session, bool copyContent)
        {
            Shape copy = new Shape(session.DestinationDocument, this.Layout.Clone());
            copy.ImportFrom(this, session);
            if (copyContent)
            {
                foreach (Block b in this.Text.Blocks)
                    copy.Text.Blocks.Add((Block)b.Export(session, true));
            }
            return copy;
        }

        #region Rendering

        internal override void Render(IRenderer renderer, RenderState state, Size size, Matrix matrix)
        {
            matrix = matrix.Clone();

            if (!this.IsTopLevel)
            {
                Size childSize =
                    ParentGroup.ChildSize.Width != 0 &&
                    ParentGroup.ChildSize.Height != 0
                        ? ParentGroup.ChildSize
                        : ParentGroup.CalcChildSize();

                GroupLayout layout = (GroupLayout)this.Layout;

                matrix.Translate(
                    childSize.Width == 0 ? 0 : size.Width * layout.Position.X / childSize.Width,
                    childSize.Height == 0 ? 0 : size.Height * layout.Position.Y / childSize.Height);

                size = new Size(
                    childSize.Width == 0 ? 0 : size.Width * layout.Size.Width / childSize.Width,
                    childSize.Height == 0 ? 0 : size.Height * layout.Size.Height / childSize.Height);
            }
            else
            {
                renderer.BeginElement(this);
            }

            TextBlock text = null;
            // Formatting may change size through ref, so it runs before the matrix is built from
            // size.
            if (Text.Blocks.Count > 0)
                text = Text.Format(state, ref size);

            // Taken before rotation and flip; the text uses it and is rotated only when
            // RotateWithShape is set, and never flipped.
            Matrix rotedMatrix = matrix.Clone();

            this.TransformMatrix(matrix, size, true, true);

            Matrix clipMatrix = matrix.Clone();
            // The geometry receives the transformed matrix scaled by the final width and height.
            clipMatrix.Scale(size.Width, size.Height);

            Geometry.Render(renderer, clipMatrix, false);

            if (text != null)
            {
                if (this.Text.RotateWithShape)
                    this.TransformMatrix(rotedMatrix, size, true, false);
                this.Text.Render(renderer, state, text, size, rotedMatrix);
            }

            // Closes the element opened by BeginElement, giving the shape box and its transformed
            // matrix.
            if (IsTopLevel)
                renderer.EndElement(new Rectangle(0, 0, size.Width, size.Height), matrix);
        }

        #endregion
    }
}
