/*
 * Places a shape inline on a text line, measuring it first and then drawing it with optional
 * revision marks. Format measures the shape by running a ShapeGeometryRenderer over it and stores
 * the measured extent in _floatingBounds. It then sets Bounds just after the preceding sibling and
 * reports whether the frame fits the parent's width. Render reads _floatingBounds.Value, so Format
 * must have run first. Render paints any background or highlight, draws the shape aligned to the
 * parent's baseline, then draws red or green revision lines when revisions were enabled at
 * construction.
 */
using PrivovanSoft.Document.Drawing;
using System.Linq;
using DWG = PrivovanSoft.Document.Drawing;


namespace PrivovanSoft.Document.Pagination
{
	internal class GraphicsFrame : InlineFrame
	{
		protected ShapeBase _shape;
		/// <summary>
		/// Extent of the shape as measured by the geometry renderer in Format. It is null until
		/// then, and Render dereferences it.
		/// </summary>
		protected internal Rectangle? _floatingBounds;
		/// <summary>
		/// Taken from the options at construction, so Render follows that value rather than the
		/// options in its own render state.
		/// </summary>
		private bool showRevisions;

		public GraphicsFrame(FramesContainer paragraph, ShapeBase shape, InlineFlags flags, FormatState state) :
			base(paragraph, shape.CharacterFormat, flags, state)
		{
			this._shape = shape;
			showRevisions = state.Options.ShowRevision;
		}

		public override Element ParentElement
		{
			get { return this._shape; }
		}
		public override FormatResult Format(FormatState state)
		{
			double left = 0.0;
			// Skips termination special characters, so a frame after such a marker is placed as if
			// the marker were absent.
			FrameBase previous = SiblingsBefore(false).FirstOrDefault(f => !(f is SpecialCharacterFrame && ((SpecialCharacterFrame)f).IsTermination));

			// With no qualifying previous sibling, the frame starts at its own border width from
			// the line start.
			if (previous != null)
			{
				Rectangle bounds = previous.Bounds;
				left = bounds.Right;
				// Adjacent frames with equal borders share them and get no gap, while different
				// borders put both widths between the frames. Example: previous right 50, previous
				// border 1, own border 0.5 give left 51.5.
				if (CharacterFormat.Border != (((InlineFrame)previous).CharacterFormat).Border)
					left = left + (((InlineFrame)previous).CharacterFormat.Border.GetValueOrDefault(SingleBorder.None).RenderedWidth + CharacterFormat.Border.GetValueOrDefault(SingleBorder.None).RenderedWidth);
			}
			else
				left = CharacterFormat.Border.GetValueOrDefault(SingleBorder.None).RenderedWidth;
			ShapeGeometryRenderer geometryRenderer = new ShapeGeometryRenderer();
			RenderState renderState = new RenderState
			{
				Options = state.Options,
				Document = state.Document,
				Page = state.Page,
				Section = state.Section,
				AutoUpdateFields = state.AutoUpdateFields
			};
			// Rendering through the geometry renderer with an identity matrix only measures the
			// shape; GetBounds returns the extent it saw.
			geometryRenderer.Render(this._shape, renderState, new Matrix());
			this._floatingBounds = geometryRenderer.GetBounds();
			Bounds = new Rectangle(left, 0.0, _floatingBounds.Value.Width, _floatingBounds.Value.Height);


			// Lines that may overflow horizontally accept the frame whatever its width.
			if (state.AllowHorizontalOverflow)
				return FormatResult.DoneAndContinue;

			// The frame fits if its right edge plus border exceeds the parent width by less than
			// 0.05. Example: right 100 in a parent 100.03 wide gives -0.03 and fits, while a
			// parent 99.9 wide gives 0.1 and yields OutOfBounds.
			if (Bounds.Right + this.CharacterFormat.Border.GetValueOrDefault(SingleBorder.None).RenderedWidth - this.Parent.Bounds.Width < 0.05)
				return FormatResult.DoneAndContinue;

			return FormatResult.OutOfBounds;
		}

		public override void Render(IRenderer renderer, RenderState state, Matrix transform)
		{
			// An empty or auto background falls back to the highlight colour. If that is also
			// empty or auto, no fill is drawn.
			Color backColor = CharacterFormat.BackgroundColor.Value;

			if (backColor.IsEmpty || backColor.IsAuto)
				backColor = CharacterFormat.HighlightColor.Value;
			if (backColor.IsEmpty == false && backColor.IsAuto == false)
			{
				// The fill covers the parent's full height, not just the shape's height.
				Point[] rect = new Point[]
				{
					new Point(this.Bounds.Left, 0.0),
					new Point(this.Bounds.Right, 0.0),
					new Point(this.Bounds.Right, this.Parent.Bounds.Height),
					new Point(this.Bounds.Left, this.Parent.Bounds.Height)
				};
				renderer.DrawPolygon(rect, null, new Brush().SetSolid(backColor), transform);
			}
			
			state = state.Clone();
			state.IsShape = true;
            transform = transform.Clone();
            // X moves the shape's measured left edge onto the frame's left. Y puts the shape's
            // bottom on the baseline, shifted by the character position. Example: baseline 12,
            // position 0 and bottom 10 give a translation of 2.
            transform.Translate( this.Bounds.Left - this._floatingBounds.Value.Left, ((TextRegion)Parent).Baseline - CharacterFormat.Position.Value - this._floatingBounds.Value.Bottom);
            _shape.Render(renderer, state, _shape.Layout.Size, transform);

			if (showRevisions && this._shape.Revision != null)
			{
				switch (this._shape.Revision.RevisionType)
				{
					case RevisionType.Insertion:
						Point[] linesIns = new Point[] { new Point(0d, 0d), new Point(this.Bounds.Width, 0d) };
						// Translations accumulate on top of the shape translation. The insertion
						// underline goes at the shape bottom less the scaled font underline
						// position.
						transform.Translate(0d, this._floatingBounds.Value.Bottom - Metrics.Font.UnderlinePosition * Metrics.VScale);
						renderer.DrawPolygon(linesIns, new Pen(Color.Red) { Width = Metrics.Font.UnderlineThickness * Metrics.VScale }, null, transform);
						break;
					case RevisionType.Deletion:
						Point[] linesDel = new Point[] { new Point(0d, 0d), new Point(this.Bounds.Width, 0d) };
                        // A deletion is marked by a single red line at half the shape height.
                        transform.Translate(0d, this._floatingBounds.Value.Height / 2d);
						renderer.DrawPolygon(linesDel, new Pen(Color.Red) { Width = Metrics.Font.StrikeoutThickness * Metrics.VScale }, null, transform);
						break;
					case RevisionType.MovedFrom:
						Point[] linesMovFrom = new Point[] { new Point(0d, 0d), new Point(this.Bounds.Width, 0d) };
						// MovedFrom draws a double strike. The first line sits 1.5 strikeout
						// thicknesses above mid-height, and the second lands exactly at mid-height
						// after the next translation.
						transform.Translate(0d, this._floatingBounds.Value.Height / 2d - this.Metrics.Font.StrikeoutThickness * Metrics.VScale * 1.5);
						renderer.DrawPolygon(linesMovFrom, new Pen(Color.DarkGreen) { Width = Metrics.Font.StrikeoutThickness * Metrics.VScale }, null, transform);
						transform.Translate(0d, this.Metrics.Font.StrikeoutThickness * Metrics.VScale * 1.5);
						renderer.DrawPolygon(linesMovFrom, new Pen(Color.DarkGreen) { Width = Metrics.Font.StrikeoutThickness * Metrics.VScale }, null, transform);
						break;
					case RevisionType.MovedTo:
						Point[] linesMovTo = new Point[] { new Point(0d, 0d), new Point(this.Bounds.Width, 0d) };
						// MovedTo draws a double underline. The second line is drawn two underline
						// thicknesses above the first.
						transform.Translate(0d, this._floatingBounds.Value.Bottom - Metrics.Font.UnderlinePosition * Metrics.VScale);
						renderer.DrawPolygon(linesMovTo, new Pen(Color.DarkGreen) { Width = Metrics.Font.UnderlineThickness * Metrics.VScale }, null, transform);
						transform.Translate(0d, -Metrics.Font.UnderlineThickness * Metrics.VScale*2);
						renderer.DrawPolygon(linesMovTo, new Pen(Color.DarkGreen) { Width = Metrics.Font.UnderlineThickness * Metrics.VScale }, null, transform);
						break;
				}
			}
		}
	}
}
