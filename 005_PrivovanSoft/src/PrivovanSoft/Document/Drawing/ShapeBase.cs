/*
 * Provides the shared base for shapes and shape groups: character formatting, layout, rotation,
 * flip, fill and description, plus rules on which layouts are legal. The wrap properties read from
 * a FloatingLayout, and inserting non-shape content into a nested shape is redirected to the
 * outermost group. Format resolution tries the format's style first, then, for top-level shapes
 * only, the nearest enclosing paragraph, and finally the document defaults. TransformMatrix
 * applies rotation about the centre and flips within the size, for use by each subclass's Render.
 */
using System;

using PrivovanSoft.Document.Pagination;

namespace PrivovanSoft.Document.Drawing
{
    internal abstract class ShapeBase : Inline, IFormatResolving, IBrushSetter, IWraping
    {
        #region Constructors

        protected ShapeBase(DocumentCore document, Layout layout)
            : base(document)
        {
            // The fill brush is created with this shape as its setter, which lets the brush
            // replace itself through IBrushSetter.SetBrush.
            this.fill = new Brush(this);
            this.Layout = layout;
            this.CharacterFormat = new CharacterFormat();
        }

        #endregion

        #region Private fields

        private CharacterFormat characterFormat;

        private Layout layout;
        private double rotation;
        private FlipOrientation flipOrientation;

        private Brush fill;

        private string description;

        #endregion

        #region Public properties

        public CharacterFormat CharacterFormat
        {
            get { return this.characterFormat; }
            set
            {
                // Null is rejected, and assigning the current instance does nothing. Otherwise the
                // old format is detached from this resolver before the new one is attached, so
                // only one format resolves through this shape.
                if (value == null)
                    throw new ArgumentNullException();
                if (value == this.characterFormat)
                    return;

                if (this.characterFormat != null)
                    this.characterFormat.Resolving = null;
                value.Resolving = this;
                this.characterFormat = value;
            }
        }

        public ShapeGroup ParentGroup
        {
            get { return this.Parent as ShapeGroup; }
        }

        public bool IsTopLevel
        {
            get { return this.ParentGroup == null; }
        }

        public Layout Layout
        {
            get { return this.layout; }
            set
            {
                if (value == null)
                    throw new ArgumentNullException();
                // A layout serves only one shape. Nested shapes need a GroupLayout, and a
                // top-level shape that already has a parent cannot use one.
                if (value.Shape != null)
                    throw new InvalidOperationException("Layout already contain a shape. It can be used in only one shape.");
                if (!this.IsTopLevel && !(value is GroupLayout))
                    throw new InvalidOperationException("Cannot use not group layout in group inner shape.");
                if (this.IsTopLevel && this.Parent != null && value is GroupLayout)
                    throw new InvalidOperationException("Cannot use group layout as top level shape.");

                this.layout = value;
                // The back link is set last, after all checks pass, so a rejected layout is never
                // marked as owned.
                value.Shape = this;
            }
        }

        public double Rotation
        {
            get { return this.rotation; }
            set
            {
                // Normalised into [0, 360), for example -90 becomes 270 and 725 becomes 5.
                while (value < 0)
                    value += 360;
                while (value >= 360)
                    value -= 360;

                this.rotation = value;
            }
        }

        public FlipOrientation FlipOrientation
        {
            get { return this.flipOrientation; }
            set { this.flipOrientation = value; }
        }

        public Brush Fill
        {
            get { return this.fill; }
            internal set { this.fill = value; }
        }

        public string Description
        {
            get { return this.description; }
            set { this.description = value; }
        }

        #endregion

        #region IWraping Members

        Padding IWraping.DistanceFromText
        {
            // These wrap members cast the layout to FloatingLayout, so any other layout type makes
            // the cast throw.
            get { return ((FloatingLayout)this.Layout).DistanceFromText; }
        }

        WrappingStyle IWraping.WrappingStyle
        {
            get { return ((FloatingLayout)this.Layout).WrappingStyle; }
        }

        WrapSide IWraping.WrapSide
        {
            get { return ((FloatingLayout)this.Layout).WrapSide; }
        }

        #endregion

        #region Public methods

        public ShapeBase Clone(bool copyContent)
        {
            ShapeBase copy = (ShapeBase)this.CloneElement(copyContent);
            // The revision is cloned separately, so the copy keeps an independent revision or
            // none.
            copy.Revision = this.Revision != null ? this.Revision.Clone() : null;
            return copy;
        }

        #endregion

        #region IBrushSetter Members

        void IBrushSetter.SetBrush(Brush brush)
        {
            // Lets the fill brush swap in a replacement brush for this shape.
            this.fill = brush;
        }

        #endregion

        #region Protected methods

        protected virtual void CopyFrom(ShapeBase source)
        {
            this.CharacterFormat = source.CharacterFormat.Clone();
            // The layout is cloned here before it is reassigned; the setter needs a layout with no
            // shape yet.
            this.Layout = this.Layout.Clone();
            this.Rotation = source.Rotation;
            this.FlipOrientation = source.FlipOrientation;
            // The fill is cloned with this shape as parent, so later brush replacements go to the
            // copy, not the source.
            this.Fill = source.Fill.Clone(this);
        }

        protected virtual void ImportFrom(ShapeBase source, ImportSession session)
        {
            this.CharacterFormat = (CharacterFormat)source.CharacterFormat.Export(session);
            this.Layout = this.Layout.Clone();
            this.Rotation = source.Rotation;
            this.FlipOrientation = source.FlipOrientation;
            this.Fill = source.Fill.Clone(this);
        }

        internal override ContentRange InsertElement(Element element, ContentPosition position)
        {
            // A nested shape accepts only other shapes directly. Any other element climbs to the
            // outermost group and is inserted there, keeping only the position's Type.
            if (!this.IsTopLevel)
            {
                if (element is ShapeBase)
                    return base.InsertElement(element, position);

                ShapeBase top = this.ParentGroup;
                while (top.ParentGroup != null)
                    top = top.ParentGroup;
                return top.InsertElement(element, new ContentPosition(top, position.Type));
            }
            else
            {
                return base.InsertElement(element, position);
            }
        }

        #endregion

        #region IResolveFormat members

        T IFormatResolving.TryResolve<T>(Format formatObj, ResolveMethod<T> method, params object[] parameters)
        {
            T resolved;
            // The format's style wins when it resolves the value. A nested shape skips the
            // paragraph search and falls straight to the document defaults.
            if ((formatObj as CharacterFormat).Style != null &&
                (formatObj as CharacterFormat).Style.InvokeMethod(formatObj, method, out resolved, parameters))
            {
                return resolved;
            }

            if (this.IsTopLevel)
            {
                Element parent = this.Parent;
                while (parent != null && !(parent is Paragraph))
                    parent = parent.Parent;

                if (parent is Paragraph)
                {
                    return ((IFormatResolving)parent).TryResolve(formatObj, method, parameters);
                }
            }
            return this.Document.DefaultTryResolve(formatObj, method, parameters);
        }

        bool? IFormatResolving.ToggleTryResolve(Format formatObj, ResolveMethod<bool?> method, params object[] parameters)
        {
            bool? docDefResolved;
            // A true document default returns true at once. Otherwise the style result is XORed
            // with the enclosing paragraph's toggle, so a style true under a paragraph true
            // resolves to false.
            if (method.Invoke(this.Document.DefaultCharacterFormat, out docDefResolved, parameters) && docDefResolved == true)
                return true;

            bool applied = false;
            bool? localResolved;
            if ((formatObj as CharacterFormat).Style != null &&
                (formatObj as CharacterFormat).Style.InvokeMethod(formatObj, method, out localResolved, parameters))
            {
                applied = localResolved == true;
            }

            if (this.IsTopLevel)
            {
                Element parent = this.Parent;
                while (parent != null && !(parent is Paragraph))
                    parent = parent.Parent;

                if (parent is Paragraph)
                    applied ^= ((Paragraph)parent).ToggleResolve(formatObj, method, parameters);
            }
            return applied;
        }

        #endregion

        internal abstract void Render(IRenderer renderer, RenderState state, Size size, Matrix matrix);

        internal override FrameBase CreateFrame(FramesContainer frames, FormatState state)
        {
            // A floating layout gets a FloatingFrame; any other layout gets an inline
            // GraphicsFrame.
            if (this.Layout is FloatingLayout)
                return new FloatingFrame(frames, this, state);
            return new GraphicsFrame(frames, this, state.InlineFlags, state);
        }

        internal void TransformMatrix(Matrix matrix, Size size, bool rotate, bool flip)
        {
            // Rotation pivots on the centre of the size; for 100x50 the pivot is (50,25).
            if (rotate && this.Rotation != 0)
                matrix.RotateAt(this.Rotation, new Point(size.Width / 2.0, size.Height / 2.0));

            if (!flip)
                return;

            if (this.FlipOrientation == Drawing.FlipOrientation.Both ||
                this.FlipOrientation == Drawing.FlipOrientation.Horizontal)
            {
                // Maps x to width minus x; with width 100, x 10 lands at 90. The vertical flip
                // mirrors y the same way using the height.
                matrix.Multiply(new Matrix(-1, 0, 0, 1, size.Width, 0), false);
            }
            if (this.FlipOrientation == Drawing.FlipOrientation.Both ||
                this.FlipOrientation == Drawing.FlipOrientation.Vertical)
            {
                matrix.Multiply(new Matrix(1, 0, 0, -1, 0, size.Height), false);
            }
        }
    }
}
