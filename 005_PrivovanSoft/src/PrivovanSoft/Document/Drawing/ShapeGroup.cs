/*
 * Implements a group of shapes with its own child coordinate space, ChildSize, into which child
 * GroupLayouts are placed. When children are supplied at construction, ChildSize becomes the
 * furthest right and bottom edge of those children; otherwise it starts at the layout's size.
 * Rendering applies the group's own placement, rotation and flip, then hands each child the
 * group's size and matrix, and each child scales its position and size by this group's ChildSize.
 */
using System;
using System.Collections.Generic;
using PrivovanSoft.Document;
using PrivovanSoft.Document.Pagination;

namespace PrivovanSoft.Document.Drawing
{
    internal sealed class ShapeGroup : ShapeBase, IContentElement
    {
        #region Private fields and constructors
        private Size childSize;

        public ShapeGroup(DocumentCore document, Layout layout)
            : base(document, layout)
        {
            // Without children, the child space starts equal to the group's own layout size.
            this.childSize = layout.Size;
            this.childShapes = new ShapeCollection(this);
        }

        public ShapeGroup(DocumentCore document, Layout layout, IEnumerable<ShapeBase> childShapes)
            : this(document, layout)
        {
            foreach (ShapeBase childShape in childShapes)
                this.childShapes.Add(childShape);

            // Recomputed after the children are added, so the child space covers their extents.
            this.childSize = this.CalcChildSize();
        }

        public ShapeGroup(DocumentCore document, Layout layout, params ShapeBase[] childShapes)
            : this(document, layout)
        {
            foreach (ShapeBase childShape in childShapes)
                this.childShapes.Add(childShape);

            this.childSize = this.CalcChildSize();
        }

        #endregion

        #region Public specific properties

        public override ElementType ElementType
        {
            get { return ElementType.ShapeGroup; }
        }

        public Size ChildSize
        {
            get { return childSize; }
            set { childSize = value; }
        }

        private ShapeCollection childShapes;
        public ShapeCollection ChildShapes
        {
            get { return childShapes; }
        }

        #endregion

        #region Public methods

        protected override Element CloneElement(bool copyContent)
        {
            ShapeGroup copy = new ShapeGroup(this.Document, this.Layout.Clone());
            copy.CopyFrom(this);
            // Set after CopyFrom and before children are added, so the copy keeps the source's
            // child space instead of recomputing it.
            copy.childSize = this.childSize;
            if (copyContent)
            {
                foreach (ShapeBase shp in this.ChildShapes)
                    copy.ChildShapes.Add(shp.Clone(copyContent));
            }
            return copy;
        }

        public ShapeGroup Clone(bool copyContent)
        {
            return (ShapeGroup)CloneElement(copyContent);
        }

        #endregion

        #region IContentElement Members

        IEnumerable<ElementCollection> IContentElement.Content
        {
            get
            {
                return new ElementCollection[] { this.childShapes };
            }
        }

        #endregion

        internal override Element Export(ImportSession session, bool copyContent)
        {
            ShapeGroup copy = new ShapeGroup(session.DestinationDocument, this.Layout.Clone());
            copy.ImportFrom(this, session);
            copy.childSize = this.childSize;
            if (copyContent)
            {
                foreach (ShapeBase shp in this.ChildShapes)
                    copy.ChildShapes.Add((ShapeBase)shp.Export(session, true));
            }
            return copy;
        }

        #region Rendering
        internal Size CalcChildSize()
        {
            // The maximum right and bottom edges over all children: children at (0,0,100,50) and
            // (80,40,40,30) give 120x70. With no children, both sides stay double.MinValue. Every
            // child must have a GroupLayout or the cast throws.
            double maxWidth = double.MinValue;
            double maxHeight = double.MinValue;
            foreach (ShapeBase shape in this.childShapes)
            {
                maxWidth = Math.Max(maxWidth, ((GroupLayout)shape.Layout).Position.X + ((GroupLayout)shape.Layout).Size.Width);
                maxHeight = Math.Max(maxHeight, ((GroupLayout)shape.Layout).Position.Y + ((GroupLayout)shape.Layout).Size.Height);
            }
            return new Size(maxWidth, maxHeight);
        }

        internal override void Render(IRenderer renderer, RenderState state, Size size, Matrix matrix)
        {
            matrix = matrix.Clone();

            if (!IsTopLevel)
            {
                Size childSize =
                    this.ParentGroup.ChildSize.Width != 0 &&
                    this.ParentGroup.ChildSize.Height != 0
                        ? this.ParentGroup.ChildSize
                        : this.ParentGroup.CalcChildSize();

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

            // Rotation and flip are applied once to the group matrix, and every child inherits
            // them through the shared matrix.
            this.TransformMatrix(matrix, size, true, true);

            foreach (ShapeBase shape in this.ChildShapes)
                shape.Render(renderer, state, size, matrix);

            if (IsTopLevel)
                renderer.EndElement(new Rectangle(0, 0, size.Width, size.Height), matrix);
        }

        #endregion
    }
}
