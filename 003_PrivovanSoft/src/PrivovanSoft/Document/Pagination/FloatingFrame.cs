/*
 * Places a floating shape, one that is positioned apart from the text flow, on the page during
 * pagination, and later draws it at that place. Format measures the shape's drawn geometry and
 * picks a reference rectangle from the page, the table cell or nearby frames. It then aligns or
 * offsets the shape against that rectangle on each axis and, for shapes that wrap text, keeps it
 * inside the page or cell. A wrapping shape is registered in the shared TextWrapping table and a
 * restart is requested until its bounds settle. Render only draws once Format has stored a
 * position.
 */
namespace PrivovanSoft.Document.Pagination
{
	#region Using Directives

	using System.Linq;
	using DrawingRectangle = PrivovanSoft.Document.Drawing.Rectangle;

	#endregion

	#region FloatingFrame

	internal sealed class FloatingFrame : GraphicsFrame
	{
		#region Propeties

		/// <summary>
		/// Always true; the frame itself takes no space in the line, and its content is placed
		/// separately.
		/// </summary>
		public override bool IsFloating
		{
			get { return true; }
		}

		/// <summary>
		/// Casts the shape's layout, so it expects every shape given to this frame to carry a
		/// FloatingLayout.
		/// </summary>
		public Drawing.FloatingLayout Layout
		{
			get { return (Drawing.FloatingLayout)_shape.Layout; }
		}

		/// <summary>
		/// False only for BehindText and InFrontOfText; those shapes are neither clamped to the
		/// page nor registered for text wrapping.
		/// </summary>
		public bool HasWrapping
		{
			get
			{
				return
					Layout.WrappingStyle != Drawing.WrappingStyle.BehindText &&
					Layout.WrappingStyle != Drawing.WrappingStyle.InFrontOfText;
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Returns OutOfBounds for a rejected wrapping anchor, DoneAndContinue when the position is
		/// reused or stable, and NeedRestart when a wrap item is new or its bounds changed.
		/// </summary>
		public override FormatResult Format(FormatState state)
		{
			TextWrapItem item = null;
			bool hasWrapping = HasWrapping;

			// A wrap item whose anchor was rejected on an earlier pass stops this frame from being
			// placed here.
			if (hasWrapping && state.TextWrapping != null &&
				state.TextWrapping.TryGetValue((IWraping)_shape, out item) &&
				item.State == AnchorState.Rejected)
			{
				return FormatResult.OutOfBounds;
			}

			// Gives the frame a zero-size box at the next sibling's left edge, so it takes no room
			// in the line.
			DrawingRectangle nextBounds = NextSibling.Bounds;
			Bounds = new DrawingRectangle(nextBounds.Left, 0, 0, 0);

			// Unless the wrapping table asks for recalculation, a position stored on an earlier
			// pass is reused without measuring again.
			if (item != null && !state.TextWrapping.RestartWhenChangeFloatingBounds)
			{
				_floatingBounds = item.FloatingBounds;
				return FormatResult.DoneAndContinue;
			}

			Drawing.FloatingLayout floating = (Drawing.FloatingLayout)_shape.Layout;
			ShapeGeometryRenderer renderer = new ShapeGeometryRenderer();
			RenderState rstate = new RenderState()
			{
				Options = state.Options,
				Document = state.Document,
				Page = state.Page,
				Section = state.Section,
				AutoUpdateFields = state.AutoUpdateFields
			};
			// The shape is drawn into a geometry renderer only to learn its extent; GetBounds can
			// have a nonzero Left and Top, which the alignment below subtracts out.
			renderer.Render(_shape, rstate, new Drawing.Matrix());
			DrawingRectangle floatingBounds = renderer.GetBounds();

			// Horizontal position
			double floatingX = 0, floatingY = 0;
			HorizontalPosition h = floating.HorizontalPosition;
			DrawingRectangle fromBounds = new DrawingRectangle();
			// Picks the rectangle the horizontal setting is measured from; a shape inside a table
			// cell uses the cell in place of the page.
			switch (h.RelativeTo)
			{
				case HorizontalPositionAnchor.Character:
					{
						// Takes the first preceding sibling that is neither floating nor a list
						// frame, falling back to this frame, and keeps only its left edge.
						FrameBase frame = SiblingsBefore(false).FirstOrDefault(f => !(f is FloatingFrame) && !(f as InlineFrame).IsList);
						if (frame == null)
							frame = this;
						DrawingRectangle relBounds = frame.GetRelativeBounds(rt => rt is Page);
						fromBounds = new DrawingRectangle(relBounds.Left, 0, 0, 0);
						break;
					}
				case HorizontalPositionAnchor.Column:
					fromBounds = Ancestors(false).First(f => f is TextBlock).GetRelativeBounds(rt => rt is Page);
					break;
				// Inside a cell this is the cell's text area; otherwise it is the page's text
				// area.
				case HorizontalPositionAnchor.Margin:
					if (state.TableCell != null)
						fromBounds = state.TableCell.CellText.GetRelativeBounds(rt => rt is Page);
					else
						fromBounds = state.Page.TextBounds;
					break;
				// A strip as wide as the left margin, starting at the cell's left edge or at the
				// page's left edge, x = 0.
				case HorizontalPositionAnchor.LeftMargin:
				case HorizontalPositionAnchor.InsideMargin:
					if (state.TableCell != null)
					{
						DrawingRectangle b = state.TableCell.GetRelativeBounds(rt => rt is Page);
						fromBounds = new DrawingRectangle(b.Left, 0, state.TableCell.Margins.Left, 0);
					}
					else
						fromBounds = new DrawingRectangle(0, 0, state.Page.Margins.Left, 0);
					break;
				// A strip as wide as the right margin that starts where the text area or the
				// cell's content ends.
				case HorizontalPositionAnchor.RightMargin:
				case HorizontalPositionAnchor.OutsideMargin:
					if (state.TableCell != null)
					{
						DrawingRectangle b = state.TableCell.GetRelativeBounds(rt => rt is Page);
						fromBounds = new DrawingRectangle(b.Right - state.TableCell.Margins.Right, 0, state.TableCell.Margins.Right, 0);
					}
					else
					{
						DrawingRectangle b = state.Page.TextBounds;
						fromBounds = new DrawingRectangle(b.Right, 0, state.Page.Margins.Right, 0);
					}
					break;
				case HorizontalPositionAnchor.Page:
					if (state.TableCell != null)
						fromBounds = state.TableCell.CellText.GetRelativeBounds(rt => rt is Page);
					else
						fromBounds = state.Page.Bounds;
					break;
			}
			// Alignments subtract floatingBounds.Left so the visible geometry, not the shape
			// origin, lines up. Example: reference Left 72, Width 468, geometry Width 100, Left 0:
			// Center gives 72 + 184 = 256, and Right gives 440.
			switch (h.PositionType)
			{
				case HorizontalPositionType.Left:
					floatingX = fromBounds.Left - floatingBounds.Left;
					break;
				case HorizontalPositionType.Center:
					floatingX = fromBounds.Left + (fromBounds.Width - floatingBounds.Width) / 2 - floatingBounds.Left;
					break;
				case HorizontalPositionType.Right:
					floatingX = fromBounds.Left + fromBounds.Width - floatingBounds.Width - floatingBounds.Left;
					break;
				// A plain offset is added to the reference's left edge with no geometry
				// adjustment.
				default:
					floatingX = fromBounds.Left + h.Value;
					break;
			}

			// Vertical position
			VerticalPosition v = floating.VerticalPosition;
			DrawingRectangle fromVBounds = new DrawingRectangle();
			// Picks the rectangle the vertical setting is measured from; Line and Paragraph use
			// only the top of the parent or of the paragraph frame.
			switch (v.RelativeTo)
			{
				case VerticalPositionAnchor.Line:
					DrawingRectangle b1 = Parent.GetRelativeBounds(rt => rt is Page);
					fromVBounds = new DrawingRectangle(0, b1.Top, 0, 0);
					break;
				case VerticalPositionAnchor.Paragraph:
					DrawingRectangle b2 = Ancestors(false).First(f => f is ParagraphFrame).GetRelativeBounds(rt => rt is Page);
					fromVBounds = new DrawingRectangle(0, b2.Top, 0, 0);
					break;
				case VerticalPositionAnchor.Margin:
					if (state.TableCell != null)
						fromVBounds = state.TableCell.CellText.GetRelativeBounds(rt => rt is Page);
					else
						fromVBounds = state.Page.TextBounds;
					break;
				case VerticalPositionAnchor.TopMargin:
				case VerticalPositionAnchor.InsideMargin:
					if (state.TableCell != null)
					{
						DrawingRectangle b = state.TableCell.GetRelativeBounds(rt => rt is Page);
						fromVBounds = new DrawingRectangle(0, b.Top, 0, state.TableCell.Margins.Top);
					}
					else
						fromVBounds = new DrawingRectangle(0, 0, 0, state.Page.Margins.Top);
					break;
				// On a page the strip starts at page height minus the bottom margin; for a
				// 792-high page with a 72 margin it spans 720 to 792.
				case VerticalPositionAnchor.BottomMargin:
				case VerticalPositionAnchor.OutsideMargin:
					if (state.TableCell != null)
					{
						DrawingRectangle b = state.TableCell.GetRelativeBounds(rt => rt is Page);
						fromVBounds = new DrawingRectangle(0, b.Bottom - state.TableCell.Margins.Bottom, 0, state.TableCell.Margins.Bottom);
					}
					else
					{
						DrawingRectangle b = state.Page.Bounds;
						fromVBounds = new DrawingRectangle(0, b.Height - state.Page.Margins.Bottom, 0, state.Page.Margins.Bottom);
					}
					break;
				case VerticalPositionAnchor.Page:
					if (state.TableCell != null)
						fromVBounds = state.TableCell.CellText.GetRelativeBounds(rt => rt is Page);
					else
						fromVBounds = state.Page.Bounds;
					break;
			}
			// Inside is treated like Top and Outside like Bottom; the arithmetic mirrors the
			// horizontal case.
			switch (v.PositionType)
			{
				case VerticalPositionType.Top:
				case VerticalPositionType.Inside:
					floatingY = fromVBounds.Top - floatingBounds.Top;
					break;
				case VerticalPositionType.Center:
					floatingY = fromVBounds.Top + (fromVBounds.Height - floatingBounds.Height) / 2 - floatingBounds.Top;
					break;
				case VerticalPositionType.Bottom:
				case VerticalPositionType.Outside:
					floatingY = fromVBounds.Top + fromVBounds.Height - floatingBounds.Height - floatingBounds.Top;
					break;
				default:
					floatingY = fromVBounds.Top + v.Value;
					break;
			}

			// Pulls a wrapping shape back inside the cell or page. Right and bottom are checked
			// before left and top, so a shape larger than the area ends up flush with the left or
			// top edge. Example: page width 612, geometry width 100 at x 550 moves to 512.
			if (hasWrapping)
			{
				if (state.TableCell != null || state.Page != null)
				{
					DrawingRectangle fromBounds2 = state.TableCell != null ? state.TableCell.GetRelativeBounds(rt => rt is Page) : state.Page.Bounds;

					if (floatingX + floatingBounds.Left + floatingBounds.Width > fromBounds2.Right)
						floatingX = fromBounds2.Right - floatingBounds.Width - floatingBounds.Left;
					if (floatingX + floatingBounds.Left < fromBounds2.Left)
						floatingX = fromBounds2.Left - floatingBounds.Left;
					if (floatingY + floatingBounds.Top + floatingBounds.Height > fromBounds2.Bottom)
						floatingY = fromBounds2.Bottom - floatingBounds.Height - floatingBounds.Top;
					if (floatingY + floatingBounds.Top < fromBounds2.Top)
						floatingY = fromBounds2.Top - floatingBounds.Top;
				}
			}

			// Stores the shape origin together with the geometry's size; Render translates by this
			// origin.
			_floatingBounds = new DrawingRectangle(floatingX, floatingY, floatingBounds.Width, floatingBounds.Height);

			// With wrapping enabled but no TextWrapping table, the method ends through the else
			// branch below with DoneAndContinue.
			if (hasWrapping &&	state.TextWrapping != null)
			{
				// An item can only exist here when the table asked for recalculation; identical
				// bounds mean the layout has settled.
				if (item != null)
				{
					DrawingRectangle b = item.FloatingBounds;
					return _floatingBounds == b ? FormatResult.DoneAndContinue : FormatResult.NeedRestart;
				}
				else
				{
					item = new TextWrapItem();
					item.FloatingBounds = _floatingBounds.Value;
					// Unlike FloatingBounds, the wrap area adds the geometry offset, so it covers
					// where the shape actually appears on the page.
					item.WrapBounds = new DrawingRectangle(floatingX + floatingBounds.Left, floatingY + floatingBounds.Top, floatingBounds.Width, floatingBounds.Height);
					// Only Through and Tight wrapping get the shape's outline polygons, shifted to
					// the computed position; the other styles wrap around the rectangle.
					if (floating.WrappingStyle == Drawing.WrappingStyle.Through || floating.WrappingStyle == Drawing.WrappingStyle.Tight)
						item.WrapPolygons = renderer.GetPolygons(new Drawing.Matrix(floatingX, floatingY));
					state.TextWrapping.Add((IWraping)_shape, item);
					// A newly registered shape always asks for a restart, so text already laid out
					// can flow around it.
					return FormatResult.NeedRestart;
				}
			}
			else
				return FormatResult.DoneAndContinue;
		}

		/// <summary>
		/// Draws nothing until Format has computed a position.
		/// </summary>
		public override void Render(IRenderer renderer, RenderState state, Drawing.Matrix tm)
		{
			if (!_floatingBounds.HasValue)
				return;

			tm = tm.Clone();
			tm.Translate(_floatingBounds.Value.Left, _floatingBounds.Value.Top);
			_shape.Render(renderer, state, _shape.Layout.Size, tm);
		}

		#endregion

		#region Construction

		/// <summary>
		/// The frame starts with no position, so Render skips it until Format runs.
		/// </summary>
		public FloatingFrame(FramesContainer parent, Drawing.ShapeBase shape)
			: base(parent, shape, InlineFlags.None)
		{
			_floatingBounds = new DrawingRectangle?();
		}

		#endregion
	}

	#endregion
}
