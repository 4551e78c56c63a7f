/*
 * Lays out and draws a shape as an inline frame within a line of text. Format measures the shape
 * by rendering it through a ShapeGeometryRenderer, keeps the measured box in _floatingBounds and
 * places the frame after its preceding non-floating sibling. Render reads that box, so it must
 * follow Format.
 */
using System.Linq;
using PrivovanSoft.Document.Drawing;

namespace PrivovanSoft.Document.Pagination
{
    class GraphicsFrame : InlineFrame
    {
        protected ShapeBase _shape;
        protected Rectangle? _floatingBounds;

        #region InlineFrame members

        public override Element ParentElement
        {
            get { return _shape; }
        }

        public override FormatResult Format(FormatState state)
        {
            double penWidth = 0.0;

            var before = SiblingsBefore(false).FirstOrDefault(f => !(f is FloatingFrame));

            if (before != null)
            {
                // A neighbour with right edge 40 and border 1, with this border 0.5, gives 41.5;
                // equal borders add nothing.
                penWidth = before.Bounds.Right;

                if (CharacterFormat.Border != (before as InlineFrame).CharacterFormat.Border)
                    penWidth += (before as InlineFrame).CharacterFormat.Border.Value.RenderedWidth + CharacterFormat.Border.Value.RenderedWidth;
            }
            else
            {
                // With no non-floating sibling before it, only this frame's own border width is
                // left free at the start.
                penWidth = CharacterFormat.Border.Value.RenderedWidth;
            }

            ShapeGeometryRenderer renderer = new ShapeGeometryRenderer();
            RenderState subState = new RenderState()
            {
                Options = state.Options,
                Document = state.Document,
                Page = state.Page,
                Section = state.Section,
                AutoUpdateFields = state.AutoUpdateFields
            };

            renderer.Render(_shape, subState, new Matrix());
            _floatingBounds = renderer.GetBounds();

            Bounds = new Rectangle(penWidth, 0.0, _floatingBounds.Value.Width, _floatingBounds.Value.Height);

            // Right edge plus closing border must fit the parent width unless overflow is allowed:
            // 41.5 + 20 + 0.5 = 62 against width 60 returns OutOfBounds.
            if (!state.AllowHorizontalOverflow && Bounds.Right + CharacterFormat.Border.Value.RenderedWidth > Parent.Bounds.Width)
                return FormatResult.OutOfBounds;

            return FormatResult.DoneAndContinue;
        }

        public override void Render(IRenderer renderer, RenderState state, Matrix tm)
        {
            Color highlight = CharacterFormat.BackgroundColor.Value;
            // The background colour is used when set, otherwise the highlight colour; with neither
            // set nothing is filled.
            if (highlight.IsEmpty || highlight.IsAuto)
                highlight = CharacterFormat.HighlightColor.Value;

            if (!highlight.IsEmpty && !highlight.IsAuto)
            {
                Point[] rect = new Point[]
                {
                    new Point(Bounds.Left, 0.0),
                    new Point(Bounds.Right, 0.0),
                    new Point(Bounds.Right, Parent.Bounds.Height),
                    new Point(Bounds.Left, Parent.Bounds.Height)
                };
                renderer.DrawPolygon(rect, null, new Drawing.Brush().SetSolid(highlight), tm);
            }

            tm = tm.Clone();
            // Moves the measured left edge onto Bounds.Left and the shape's bottom to the baseline
            // offset by the character position; Left 41.5 and measured left -2 give an x shift of
            // 43.5.
            tm.Translate(Bounds.Left - _floatingBounds.Value.Left, (Parent as TextRegion).Baseline - CharacterFormat.Position.Value - _floatingBounds.Value.Bottom);
            _shape.Render(renderer, state, _shape.Layout.Size, tm);
        }
        #endregion

        public GraphicsFrame(FramesContainer parent, ShapeBase shape, InlineFlags flags)
            : base(parent, shape.CharacterFormat, flags)
        {
            _shape = shape;
        }
    }
}
