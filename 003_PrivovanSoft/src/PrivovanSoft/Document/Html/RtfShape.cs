using System;
using System.Text;
using System.Drawing;

namespace PrivovanSoft.Document.Html
{
	/// <summary>
	/// A single drawing shape. Position fields are written as \shp* keywords; everything else goes
	/// through the properties table.
	/// </summary>
	internal class RtfShape : RtfContent
	{
		private int _shpleft;
		private int _shptop;
		private int width;
		private int height;
		private uint _shpz;
		private RectangleF boundsf;
		private ShapeTextWrap shapewrap;

		protected RtfProperties properties;
		protected internal ShapeType type;
		protected internal RtfShapeGroup parent;
		protected RtfTextContent shapetext;

		/// <summary>
		/// Gets shape's type.
		/// </summary>
		public ShapeType Type
		{
			get { return type; }
		}
		/// <summary>
		/// Get or set left shape's edge position.
		/// </summary>
		public int Left
		{
			get { return _shpleft; }
			set { _shpleft = value; }
		}
		/// <summary>
		/// Get or set top shape's edge position.
		/// </summary>
		public int Top
		{
			get { return _shptop; }
			set { _shptop = value; }
		}
		/// <summary>
		/// Get or set bottom shape's edge position.
		/// </summary>
		public int Bottom
		{
			get { return Top + height; }
			// Height is derived from the current Top, so Top must be set first. A bottom above the
			// top is normalized by the Height setter.
			set { Height = value - Top; }
		}
		/// <summary>
		/// Get or set right shape's edge position.
		/// </summary>
		public int Right
		{
			get { return Left + Width; }
			// Same for Right: Left must already be set.
			set { Width = value - Left; }
		}
		/// <summary>
		/// Get or set width of the shape.
		/// </summary>
		public int Width
		{
			get { return width; }
			set
			{
				// A negative width moves the left edge instead. Left 100 with Width = -30 gives
				// Left 70 and width 30, keeping Right at 100.
				if (value < 0)
				{
					Left += value;
					width = -value;
				}
				else width = value;
			}
		}
		/// <summary>
		/// Get or set height of the shape.
		/// </summary>
		public int Height
		{
			get { return height; }
			set
			{
				// Same flip for height: Top 50 with Height = -20 gives Top 30 and height 20.
				if (value < 0)
				{
					Top += value;
					height = -value;
				}
				else height = value;
			}
		}
		/// <summary>
		/// z-order (the position in 3D space).
		/// </summary>
		public uint ZOrder
		{
			get { return _shpz; }
			set { _shpz = value; }
		}
		/// <summary>
		/// Bounds of the shape.
		/// </summary>
		public Rectangle Bounds
		{
			get { return new Rectangle(Left, Top, Width, Height); }
			set
			{
				// Left and Top are assigned before Width and Height, because a negative size
				// shifts them.
				Left = value.Left;
				Top = value.Top;
				Width = value.Width;
				Height = value.Height;
			}
		}
		internal RectangleF BoundsF
		{
			get { return boundsf; }
			set { boundsf = value; }
		}
		/// <summary>
		/// Returns true if the shape contained in group.
		/// </summary>
		public bool InGroup
		{
			get { return (parent != null); }
		}
		/// <summary>
		/// Returns a shape's parent group.
		/// </summary>
		public RtfShapeGroup Parent
		{
			get { return parent; }
		}
		/// <summary>
		/// Gets the shape's text.
		/// </summary>
		public RtfTextContent ShapeText
		{
			get { return shapetext; }
		}
		/// <summary>
		/// Relative horizontal position of the shape.
		/// </summary>
		public HorizontalPosition HRelPosition
		{
			get { return (HorizontalPosition)properties[RtfProperty.sp_posrelh].AsInt; }
			set { properties[RtfProperty.sp_posrelh].AsInt = (int)value; }
		}
		/// <summary>
		/// Relative vertical position of the shape.
		/// </summary>
		public VerticalPosition VRelPosition
		{
			get { return (VerticalPosition)properties[RtfProperty.sp_posrelv].AsInt; }
			set { properties[RtfProperty.sp_posrelv].AsInt = (int)value; }
		}
		/// <summary>
		/// Relative left position in group.
		/// </summary>
		public int RelLeft
		{
			get
			{
				// Inside a group the relative coordinates live in the properties. The setter still
				// updates Left so Bounds stays in step.
				if (InGroup) return properties[RtfProperty.sp_relLeft].AsInt;
				return Left;
			}
			set
			{
				if (InGroup) properties[RtfProperty.sp_relLeft].AsInt = value;
				Left = value;
			}
		}
		/// <summary>
		/// Relative right position in group.
		/// </summary>
		public int RelRight
		{
			get
			{
				if (InGroup) return properties[RtfProperty.sp_relRight].AsInt;
				return Right;
			}
			set
			{
				if (InGroup) properties[RtfProperty.sp_relRight].AsInt = value;
				Right = value;
			}
		}
		/// <summary>
		/// Relative top position in group.
		/// </summary>
		public int RelTop
		{
			get
			{
				if (InGroup) return properties[RtfProperty.sp_relTop].AsInt;
				return Top;
			}
			set
			{
				if (InGroup) properties[RtfProperty.sp_relTop].AsInt = value;
				Top = value;
			}
		}
		/// <summary>
		/// Relative bottom position in group.
		/// </summary>
		public int RelBottom
		{
			get
			{
				if (InGroup) return properties[RtfProperty.sp_relBottom].AsInt;
				return Bottom;
			}
			set
			{
				if (InGroup) properties[RtfProperty.sp_relBottom].AsInt = value;
				Bottom = value;
			}
		}
		/// <summary>
		/// Rotation angle in degrees in the clockwise direction.
		/// </summary>
		public float Rotation
		{
			get
			{
				// Brought into the range 0 to 360: -90 becomes 270 and 450 becomes 90. Exactly 360
				// is kept as 360.
				float temp = Properties[RtfProperty.sp_rotation].AsFixed;
				while (temp < 0f) temp += 360f;
				while (temp > 360f) temp -= 360f;
				return temp;
			}
		}
		/// <summary>
		/// Gets or sets shape's wrap.
		/// </summary>
		public ShapeTextWrap TextWrap
		{
			// Stored in the properties table and written with it. ShapeWrap below is a separate
			// field written as \shpwr.
			get { return (ShapeTextWrap)properties[RtfProperty.sp_WrapText].AsInt; }
			set { properties[RtfProperty.sp_WrapText].AsInt = (int)value; }
		}

		public ShapeTextWrap ShapeWrap
		{
			get { return shapewrap; }
			set { shapewrap = value; }
		}
		/// <summary>
		/// Gets a shape's properties.
		/// </summary>
		public RtfProperties Properties
		{
			get { return properties; }
		}

		/// <summary>
		/// Render parameter.
		/// </summary>
		/// <param name="sb">Resulting render text.</param>
		protected void RenderParameters(StringBuilder sb)
		{
			RtfKeyword.kw_shpleft.Render(sb, this.Left);
			RtfKeyword.kw_shptop.Render(sb, this.Top);
			RtfKeyword.kw_shpright.Render(sb, this.Right);
			RtfKeyword.kw_shpbottom.Render(sb, this.Bottom);
			RtfKeyword.kw_shpz.Render(sb, (int)this.ZOrder);
			switch (this.HRelPosition)
			{
				case HorizontalPosition.Column: RtfKeyword.kw_shpbxcolumn.Render(sb); break;
				case HorizontalPosition.Margin: RtfKeyword.kw_shpbxmargin.Render(sb); break;
				case HorizontalPosition.Page: RtfKeyword.kw_shpbxpage.Render(sb); break;
				// Any other value is written as the ignore variant rather than omitted.
				default: RtfKeyword.kw_shpbxignore.Render(sb); break;
			}
			switch (this.VRelPosition)
			{
				case VerticalPosition.Paragraph: RtfKeyword.kw_shpbypara.Render(sb); break;
				case VerticalPosition.Margin: RtfKeyword.kw_shpbymargin.Render(sb); break;
				case VerticalPosition.Page: RtfKeyword.kw_shpbypage.Render(sb); break;
				default: RtfKeyword.kw_shpbyignore.Render(sb); break;
			}
			switch (this.ShapeWrap)
			{
				// Inline writes no \shpwr. Dispatch never produces Inline.
				case ShapeTextWrap.Inline: break;
				case ShapeTextWrap.TopBottom: RtfKeyword.kw_shpwr.Render(sb, 1); break;
				case ShapeTextWrap.Square: RtfKeyword.kw_shpwr.Render(sb, 2); break;
				case ShapeTextWrap.None: RtfKeyword.kw_shpwr.Render(sb, 3); break;
				case ShapeTextWrap.Tight: RtfKeyword.kw_shpwr.Render(sb, 4); break;
				case ShapeTextWrap.Through: RtfKeyword.kw_shpwr.Render(sb, 5); break;
			}
		}
		/// <summary>
		/// Dispatch a control word (reading mode).
		/// </summary>
		/// <param name="keyword">RTF control word.</param>
		/// <param name="value">Control word parameter.</param>
		internal void Dispatch(RtfKeyword keyword, int value)
		{
			// Right and Bottom are turned into width and height against the current Left and Top.
			// They must arrive after \shpleft/\shptop, the order RenderParameters writes.
			if (keyword == RtfKeyword.kw_shpleft) { Left = value; return; }
			if (keyword == RtfKeyword.kw_shptop) { Top = value; return; }
			if (keyword == RtfKeyword.kw_shpright) { Right = value; return; }
			if (keyword == RtfKeyword.kw_shpbottom) { Bottom = value; return; }
			if (keyword == RtfKeyword.kw_shpz) { ZOrder = (uint)value; return; }
			// The parameter is cast directly to the enum; which of the three keywords arrived is
			// not used.
			if (keyword == RtfKeyword.kw_shpbxpage ||
				keyword == RtfKeyword.kw_shpbxmargin ||
				keyword == RtfKeyword.kw_shpbxcolumn) { HRelPosition = (HorizontalPosition)value; return; }
			if (keyword == RtfKeyword.kw_shpbypage ||
				keyword == RtfKeyword.kw_shpbymargin ||
				keyword == RtfKeyword.kw_shpbypara) { VRelPosition = (VerticalPosition)value; return; }
			if (keyword == RtfKeyword.kw_shpwr)
			{
				// Values outside 1..5 leave ShapeWrap unchanged.
				switch (value)
				{
					case 1: ShapeWrap = ShapeTextWrap.TopBottom; break;
					case 2: ShapeWrap = ShapeTextWrap.Square; break;
					case 3: ShapeWrap = ShapeTextWrap.None; break;
					case 4: ShapeWrap = ShapeTextWrap.Tight; break;
					case 5: ShapeWrap = ShapeTextWrap.Through; break;
				}
			}
		}

		/// <summary>
		/// Writes {\shp{\*\shpinst ...} followed by an optional {\shptxt ...} group and a closing
		/// brace.
		/// </summary>
		internal override void Render(RtfState state, StringBuilder sb)
		{
			RtfKeyword.kw_groupbegin.Render(sb);
			RtfKeyword.kw_shp.Render(sb);
			RtfKeyword.kw_groupbegin.Render(sb);
			RtfKeyword.kw_star.Render(sb);
			RtfKeyword.kw_shpinst.Render(sb);
			// Shapes inside a group skip the absolute \shp* position. Their placement comes from
			// the relative coordinates in the properties.
			if (!this.InGroup) RenderParameters(sb);
			// The type is written into the properties on every render so Properties.Render always
			// emits the current type.
			Properties[RtfProperty.sp_shapeType].AsInt = (int)Type;
			if (this.Type == ShapeType.TextPlainText && ShapeText.ItemCount > 0)
			{
				StringBuilder stemp = new StringBuilder();
				// The text is rendered into a temporary builder and stored as a property. Saving
				// and restoring the state keeps its formatting changes out of the surrounding
				// output.
				state.Save();
				ShapeText.Render(state, stemp);
				Properties[RtfProperty.sp_gtextUNICODE].AsString = stemp.ToString();
				state.Restore();
			}
			this.Properties.Render(sb);
			RtfKeyword.kw_groupend.Render(sb);
			// Text-box content goes in its own \shptxt group after the \shpinst group closes. The
			// character format is reset first so the text does not inherit the surrounding
			// formatting.
			if (this.Type == ShapeType.TextBox && ShapeText.ItemCount > 0)
			{
				sb.Append('\n');
				RtfKeyword.kw_groupbegin.Render(sb);
				RtfKeyword.kw_shptxt.Render(sb);
				sb.Append(' ');
				state.Save();
				state.CharFormat.Reset();
				ShapeText.Render(state, sb);
				state.Restore();
				RtfKeyword.kw_groupend.Render(sb);
			}
			RtfKeyword.kw_groupend.Render(sb);
			sb.Append('\n');
		}

		internal RtfShape(ShapeType type)
		{
			this.objectType = RtfObjectType.Shape;
			this.type = type;
			this.parent = null;
			this.properties = new RtfProperties();
			this.shapetext = new RtfTextContent();
			// Every new shape writes \shpwr3 until ShapeWrap is changed.
			ShapeWrap = ShapeTextWrap.None;
			if (type == ShapeType.TextBox)
			{
				// Text boxes start with zero inner margins, no fill and no outline; other types
				// start with square wrapping.
				TextWrap = ShapeTextWrap.None;
				Properties[RtfProperty.sp_dxTextLeft].AsInt = 0;
				Properties[RtfProperty.sp_dxTextRight].AsInt = 0;
				Properties[RtfProperty.sp_dyTextTop].AsInt = 0;
				Properties[RtfProperty.sp_dyTextBottom].AsInt = 0;
				Properties[RtfProperty.sp_fFilled].AsBool = false;
				Properties[RtfProperty.sp_fLine].AsBool = false;
			}
			else
				TextWrap = ShapeTextWrap.Square;
		}
	}
}
