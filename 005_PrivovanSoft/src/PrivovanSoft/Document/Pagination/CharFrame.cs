/*
 * Measures, places and draws a single character of a run as one inline frame. The constructor
 * picks the character at the format state's current index, joins a surrogate pair into one code
 * point, applies all caps or small caps and fetches font metrics. Format places the frame just
 * after the nearest visible character before it, adding kerning and border widths. It reports
 * OutOfBounds when the frame would cross the parent's width. Render fills the background or
 * highlight and draws the glyph on the parent region's baseline.
 */
using System;
using System.Linq;
using PrivovanSoft.Document;
using PrivovanSoft.Document.Drawing;

namespace PrivovanSoft.Document.Pagination
{
	internal sealed class CharFrame : InlineFrame
	{
		private Run parent;

		private int startIndex;

		/// <summary>
		/// Code point that is shown. It may be a combined surrogate pair or an upper-cased
		/// character rather than the raw char in the run.
		/// </summary>
		private int charStorage;

		/// <summary>
		/// Advance width in layout units after scaling, set by Format.
		/// </summary>
		private double width;

		public override Element ParentElement
		{
			get
			{
				return this.parent;
			}
		}

		public int CharIndex
		{
			get
			{
				return this.startIndex;
			}
		}

		public override bool IsSpace
		{
			get
			{
				return CharUtils.IsSpace(this.Char);
			}
		}

		public override bool IsWhiteSpace
		{
			get
			{
				return CharUtils.IsWhiteSpace(this.Char);
			}
		}

		public override bool IsZeroWidth
		{
			get
			{
				if (!this.IsVisible)
				{
					return true;
				}
				if (CharUtils.IsSoftHyphen(this.Char) && this.NextSibling == null)
				{
					return false;
				}
				return CharUtils.IsZeroWidth(this.Char);
			}
		}

		public bool IsDecimal
		{
			get
			{
				if (this.charStorage < 48)
				{
					return false;
				}
				return this.charStorage <= 57;
			}
		}

		public bool IsSymbolic
		{
			get
			{
				return false;
			}
		}

		public override bool IsRTL
		{
			get
			{
				// True only for code points 1424 through 1535 inclusive.
				if (this.charStorage < 1424)
				{
					return false;
				}
				return this.charStorage <= 1535;
			}
		}

		public char Char
		{
			get
			{
				return (char)this.charStorage;
			}
		}

		public double CharWidth
		{
			get
			{
				return this.width;
			}
		}

		public CharFrame(FramesContainer parent, Run element, FormatState state) : base(parent, element.CharacterFormat, state.InlineFlags, state)
		{
			this.parent = element;
			this.startIndex = state.CurrentChar;
			if (state.Options.ShowRevision)
			{
				this.ApplyTextRevisionAppearance();
			}
			char chr = this.parent.Chars[this.startIndex];
			// A low surrogate whose previous char is a high surrogate is stored as the combined
			// code point, and the case rules below are skipped for it.
			if (char.IsLowSurrogate(chr) && this.startIndex > 0 && char.IsHighSurrogate(this.parent.Chars[this.startIndex - 1]))
			{
				this.charStorage = CharUtils.Chars2Surrogate(this.parent.Chars[this.startIndex - 1], chr);
			}
			else
			{
				if (this.CharacterFormat.AllCaps.Value)
				{
					chr = char.ToUpper(chr);
				}
				else if (this.CharacterFormat.SmallCaps.Value && char.IsLower(chr))
				{
					this.charStorage = char.ToUpper(chr);
					this._metrics = this.CharacterFormat.GetMetrics(this.charStorage).Clone();
					this._metrics.Scale(0.8);
					return;
				}
				this.charStorage = chr;
			}
			this._metrics = this.CharacterFormat.GetMetrics(this.charStorage);
		}

		private void SetCharWidth(double value)
		{
			this.width = value;
		}

		public override FormatResult Format(FormatState state)
		{
			double right = 0;
			// Nearest earlier visible character frame; this frame is placed after its right edge.
			FrameBase frameBase = this.SiblingsBefore(false).FirstOrDefault<FrameBase>((FrameBase f) => {
				if (f is CharFrame)
				{
					return ((CharFrame)f).IsVisible;
				}
				return false;
			});
			// An invisible character takes no width. It sits at the right edge of the previous
			// visible character, or at the origin when there is none.
			if (!this.IsVisible)
			{
				this.SetCharWidth(0);
				if (frameBase == null)
				{
					base.Bounds = new PrivovanSoft.Document.Drawing.Rectangle();
				}
				else
				{
					Rectangle bounds = frameBase.Bounds;
					base.Bounds = new Rectangle(bounds.Right, 0, 0, 0);
				}
				return FormatResult.DoneAndContinue;
			}
			// Widths here are thousandths of the font size. En, em and quarter-em spaces use fixed
			// widths of 500, 1000 and 250, and a glyph the font reports as zero wide gets 500.
			if (CharUtils.IsSpace(this.Char))
			{
				this.SetCharWidth(base.Metrics.Font.GetWidth(32));
			}
			else if (CharUtils.IsEnSpace(this.Char))
			{
				this.SetCharWidth(500);
			}
			else if (CharUtils.IsEmSpace(this.Char))
			{
				this.SetCharWidth(1000);
			}
			else if (CharUtils.IsEmQuarterSpace(this.Char))
			{
				this.SetCharWidth(250);
			}
			else
			{
				this.SetCharWidth(base.Metrics.Font.GetWidth(this.charStorage));
			}
			if (this.CharWidth == 0)
			{
				this.SetCharWidth(500);
			}
			// Converts to layout units: a glyph width of 600 with HScale 12 becomes 600 / 1000 *
			// 12 = 7.2.
			this.SetCharWidth(this.CharWidth / 1000 * base.Metrics.HScale);
			double width = 0;
			if (frameBase != null)
			{
				// A soft hyphen before this character collapses to zero width. Its old width is
				// kept in width so it can be restored if this character overflows, letting the
				// line break show the hyphen.
				if (frameBase is CharFrame && CharUtils.IsSoftHyphen(((CharFrame)frameBase).Char))
				{
					width = frameBase.Bounds.Width;
					Rectangle left = frameBase.Bounds;
					double top = frameBase.Bounds.Left;
					Rectangle rectangle = frameBase.Bounds;
					frameBase.Bounds = new Rectangle(top, rectangle.Top, 0, left.Height);
				}
				Rectangle bounds1 = frameBase.Bounds;
				right = bounds1.Right;
				// Kerning applies only when both frames allow it and share font and horizontal
				// scale. The pair value is scaled the same way as widths.
				if (this.AllowKerning && frameBase is CharFrame && ((CharFrame)frameBase).AllowKerning && base.Metrics.Font == ((CharFrame)frameBase).Metrics.Font && base.Metrics.HScale == ((CharFrame)frameBase).Metrics.HScale)
				{
					right = right + base.Metrics.Font.GetKerning(((CharFrame)frameBase).charStorage, this.charStorage) / 1000.0 * base.Metrics.HScale;
				}
				SingleBorder? border = this.CharacterFormat.Border;
				SingleBorder? previousBorder = ((CharFrame)frameBase).CharacterFormat.Border;
				// Where the border changes between the two characters, both the previous border's
				// width and this one's are added, leaving room to draw each.
				if ((border.HasValue != previousBorder.HasValue ? true : (!border.HasValue ? false : border.GetValueOrDefault() != previousBorder.GetValueOrDefault())))
				{
					right = (right + previousBorder.GetValueOrDefault(SingleBorder.None).RenderedWidth) + border.GetValueOrDefault(SingleBorder.None).RenderedWidth;
				}
			}
			else
			{
				// A character with nothing before it starts after its own border width. A character
				// with no border starts at zero.
				right = this.CharacterFormat.Border.GetValueOrDefault(SingleBorder.None).RenderedWidth;
			}
			// Top is minus the ascender, so the baseline sits at y 0. The width includes extra
			// character spacing.
			base.Bounds = new Rectangle(right, -base.Metrics.Ascender, this.CharWidth + this.CharacterFormat.Spacing.Value, base.Metrics.Linespacing);
            if (state.AllowHorizontalOverflow)
            {
                return FormatResult.DoneAndContinue;
            }
			Rectangle bounds2 = base.Bounds;
			var a = bounds2.Right + this.CharacterFormat.Border.GetValueOrDefault(SingleBorder.None).RenderedWidth;
			bounds2 = this.Parent.Bounds;
			// A character overflows only if its right edge plus border passes the parent's width
			// by at least 0.05, so smaller overshoots still fit.
			if (a - bounds2.Width >= 0.05)
			{
				if (width > 0)
				{
					Rectangle bounds3 = frameBase.Bounds;
					double left1 = bounds3.Left;
					bounds3 = frameBase.Bounds;
					double top1 = bounds3.Top;
					double width1 = width;
					Rectangle rectangle1 = frameBase.Bounds;
					frameBase.Bounds = new Rectangle(left1, top1, width1, rectangle1.Height);
				}
				return FormatResult.OutOfBounds;
			}
			return FormatResult.DoneAndContinue;
		}

		public override void Render(IRenderer renderer, RenderState state, Matrix matrix)
		{
			// Zero-width characters, including invisible ones, draw nothing.
			if (this.IsZeroWidth)
			{
				return;
            }
			Point[] pointArray;
			Rectangle bounds;
			Brush brush = new Brush();
			// The background color takes priority, and highlight is used only when the background
			// is empty or auto.
			Color value = this.CharacterFormat.BackgroundColor.Value;
			if (value.IsEmpty || value.IsAuto)
			{
				value = this.CharacterFormat.HighlightColor.Value;
			}
			if (!value.IsEmpty && !value.IsAuto)
			{
				// The fill spans the character's width and the full height of the parent region
				// from its top, not just the glyph.
				Point[] point = new Point[4];
				bounds = this.Bounds;
				point[0] = new Point(bounds.Left, 0);
				bounds = this.Bounds;
				point[1] = new Point(bounds.Right, 0);
				bounds = this.Bounds;
				double right = bounds.Right;
				bounds = this.Parent.Bounds;
				point[2] = new Point(right, bounds.Height);
				bounds = this.Bounds;
				double left = bounds.Left;
				bounds = this.Parent.Bounds;
				point[3] = new Point(left, bounds.Height);
				pointArray = point;
				brush.SetSolid(value);
				renderer.DrawPolygon(pointArray, null, brush, matrix);
			}
			bounds = this.Bounds;
			// The glyph origin is the region's baseline, raised by the character's position offset
			// and its metric offset.
			Rectangle rectangle = new Rectangle(bounds.Left, ((TextRegion)this.Parent).Baseline - this.CharacterFormat.Position.Value - base.Metrics.VOffset, this.CharWidth, 0);
			if (state.TableCell != null)
			{
				Color fontColor = this.CharacterFormat.FontColor.Value;
				if (fontColor.IsAuto || fontColor.IsEmpty)
				{
					Color color = state.TableCell.CellFormat.BackgroundColor.GetValueOrDefault();
					if (!color.IsEmpty)
					{
						// An auto font color over a colored cell is chosen from the cell's
						// brightness, weighting red, green and blue by 0.299, 0.587 and 0.114.
						// Luma of 166 or less gives white text; anything above gives dark gray.
						// Example: a background of (0, 0, 128) has luma 14.6, so the text is
						// white.
						double luma = (color.R * 0.299 + color.G * 0.587 + color.B * 0.114);
						if (luma <= 166)
						{
							this.CharacterFormat.FontColor = new Color("#FFFFFF");
						}
						else
						{
							this.CharacterFormat.FontColor = new Color("#333333");
						}
					}
				}
			}
			renderer.DrawChar(this.charStorage, this.CharacterFormat, base.Metrics, rectangle, matrix);
		}
	}
}
