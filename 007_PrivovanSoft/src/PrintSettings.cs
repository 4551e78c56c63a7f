/// <summary>Specifies page options.</summary>
internal sealed class PrintSettings
{
	private PaperSize paperSize;

	private ZoomSetting zoom;

	private PageOrientation orientation;

	private LengthValue marginLeft;

	private LengthValue marginRight;

	private LengthValue marginTop;

	private LengthValue marginBottom;

	private TextStyle textStyle;

	/// <summary>Construction.</summary>
	public PrintSettings()
	{
		// Defaults are margins of 20 mm left and right and 30 mm top and bottom, with custom paper
		// size and no set zoom.
		SetTextStyle(new TextStyle());
		orientation = new PageOrientation();
		paperSize = new PaperSize();
		marginLeft = new LengthValue();
		marginLeft.SetMillimeters(20f);
		marginRight = new LengthValue();
		marginRight.SetMillimeters(20f);
		marginTop = new LengthValue();
		marginTop.SetMillimeters(30f);
		// Each margin setter below replaces the stored object, so a caller holding the old one no
		// longer affects these settings.
		this.marginBottom = new LengthValue();
		this.marginBottom.SetMillimeters(30f);
		zoom = new ZoomSetting();
	}

	/// <summary>Gets page size.</summary>
	public PaperSize GetPaperSize()
	{
		return paperSize;
	}

	/// <summary>Sets page size.</summary>
	public void SetPaperSize(PaperSize value)
	{
		paperSize = value;
	}

	/// <summary>Get zoom of the page.</summary>
	public ZoomSetting GetZoom()
	{
		return zoom;
	}

	/// <summary>Sets zoom of the page.</summary>
	public void SetZoom(ZoomSetting value)
	{
		zoom = value;
	}

	/// <summary>Gets page orientation.</summary>
	public PageOrientation GetOrientation()
	{
		return orientation;
	}

	/// <summary>Sets page orientation.</summary>
	public void SetOrientation(PageOrientation value)
	{
		orientation = value;
	}

	/// <summary>Gets left page margin.</summary>
	public LengthValue GetMarginLeft()
	{
		return marginLeft;
	}

	/// <summary>Sets left page margin.</summary>
	public void SetMarginLeft(LengthValue value)
	{
		marginLeft = value;
	}

	/// <summary>Gets right page margin.</summary>
	public LengthValue GetMarginRight()
	{
		return marginRight;
	}

	/// <summary>Sets right page margin.</summary>
	public void SetMarginRight(LengthValue value)
	{
		marginRight = value;
	}

	/// <summary>Gets top page margin.</summary>
	public LengthValue GetMarginTop()
	{
		return marginTop;
	}

	/// <summary>Sets top page margin.</summary>
	public void SetMarginTop(LengthValue value)
	{
		marginTop = value;
	}

	/// <summary>Gets bottom page margin.</summary>
	public LengthValue GetMarginBottom()
	{
		return marginBottom;
	}

	/// <summary>Sets bottom page margin.</summary>
	public void SetMarginBottom(LengthValue value)
	{
		marginBottom = value;
	}

	/// <summary>Gets the text style.</summary>
	public TextStyle GetTextStyle()
	{
		return textStyle;
	}

	/// <summary>Sets the text style.</summary>
	public void SetTextStyle(TextStyle value)
	{
		textStyle = value;
	}

	/// <summary>Represents the zoom of the page.</summary>
	public sealed class ZoomSetting
	{
		/// <summary>
		/// Positive values are a zoom factor where 1 means 100 percent; zero and the negative
		/// values from -1 to -6 mark modes.
		/// </summary>
		internal float scale;

		/// <summary>Construction.</summary>
		internal ZoomSetting()
		{
			scale = -1f;
		}

		/// <summary>Sets custom zoom in percent.</summary>
		public void SetScalePercent(int percent)
		{
			// Percent is accepted from 1 to 10000, so 150 gives a scale of 1.5; anything outside
			// that range falls back to unset (-1).
			if (percent is > 0 and < 10001)
			{
				scale = percent / 100f;
			}
			else
			{
				scale = -1f;
			}
		}

		/// <summary>Sets the scale to zero.</summary>
		public void ResetScaleToZero()
		{
			scale = 0f;
		}

		/// <summary>Clears the scale.</summary>
		public void ClearScale()
		{
			scale = -1f;
		}

		/// <summary>Sets zoom mode 2.</summary>
		public void SetScaleMode2()
		{
			scale = -2f;
		}

		/// <summary>Sets zoom mode 3.</summary>
		public void SetScaleMode3()
		{
			scale = -3f;
		}

		/// <summary>Sets zoom mode 4.</summary>
		public void SetScaleMode4()
		{
			scale = -4f;
		}

		/// <summary>Sets zoom mode 5.</summary>
		public void SetScaleMode5()
		{
			scale = -5f;
		}

		/// <summary>Sets zoom mode 6.</summary>
		public void SetScaleMode6()
		{
			scale = -6f;
		}
	}

	/// <summary>Represents a text style.</summary>
	public sealed class TextStyle
	{
		private string text;

		private int number;

		private int alignment;

		private PrintLength leftIndent;

		private PrintLength rightIndent;

		private string fontName;

		private float fontSize;

		private SkiaSharp.SKColor color;

		/// <summary>Construction.</summary>
		public TextStyle()
		{
			SetText(string.Empty);
			SetNumber(0);
			SetAlignment(0);
			SetLeftIndent(new PrintLength());
			SetRightIndent(new PrintLength());
			SetFontName(EmbeddedStrings.GetString(-1351905885));
			SetFontSize(10f);
			SetColor(new SkiaSharp.SKColor(0, 0, 0));
		}

		/// <summary>Sets the text.</summary>
		public void SetText(string value)
		{
			text = value;
		}

		/// <summary>Gets the text.</summary>
		public string GetText()
		{
			return text;
		}

		/// <summary>Sets the number.</summary>
		public void SetNumber(int value)
		{
			number = value;
		}

		/// <summary>Gets the number.</summary>
		public int GetNumber()
		{
			return number;
		}

		/// <summary>Sets the alignment.</summary>
		public void SetAlignment(int value)
		{
			alignment = value;
		}

		/// <summary>Gets the alignment.</summary>
		public int GetAlignment()
		{
			return alignment;
		}

		/// <summary>Sets the left indent.</summary>
		public void SetLeftIndent(PrintLength value)
		{
			leftIndent = value;
		}

		/// <summary>Gets the left indent.</summary>
		public PrintLength GetLeftIndent()
		{
			return leftIndent;
		}

		/// <summary>Sets the right indent.</summary>
		public void SetRightIndent(PrintLength value)
		{
			rightIndent = value;
		}

		/// <summary>Gets the right indent.</summary>
		public PrintLength GetRightIndent()
		{
			return rightIndent;
		}

		/// <summary>Sets the font name.</summary>
		public void SetFontName(string value)
		{
			fontName = value;
		}

		/// <summary>Gets the font name.</summary>
		public string GetFontName()
		{
			return fontName;
		}

		/// <summary>Sets the font size.</summary>
		public void SetFontSize(float value)
		{
			fontSize = value;
		}

		/// <summary>Gets the font size.</summary>
		public float GetFontSize()
		{
			return fontSize;
		}

		/// <summary>Sets the font color.</summary>
		public void SetColor(SkiaSharp.SKColor value)
		{
			color = value;
		}

		/// <summary>Gets the font color.</summary>
		public SkiaSharp.SKColor GetColor()
		{
			return color;
		}
	}

	/// <summary>Represents a length such as a page margin.</summary>
	public sealed class LengthValue
	{
		/// <summary>
		/// Lengths are kept in points at 2.835 points per millimetre, so 20 mm is stored as 56.7.
		/// </summary>
		private readonly float pointsPerMillimeter;

		private readonly float millimetersPerInch;

		internal float value;

		/// <summary>Construction.</summary>
		public LengthValue()
		{
			pointsPerMillimeter = 2.835f;
			millimetersPerInch = 25.4f;
			SetMillimeters(20f);
		}

		/// <summary>Sets the length in inches.</summary>
		public void SetInches(float inches)
		{
			// Inches are converted through millimetres: 1 inch becomes 25.4 times 2.835, about 72
			// points.
			value = inches * pointsPerMillimeter * millimetersPerInch;
		}

		/// <summary>Sets the length in millimeters.</summary>
		public void SetMillimeters(float millimeters)
		{
			value = millimeters * pointsPerMillimeter;
		}

		internal void ResetLength()
		{
			// The -1 marker is overwritten at once by the 20 mm default, so IsUnset is false right
			// after this call.
			value = -1f;
			SetMillimeters(20f);
		}

		internal bool IsUnset()
		{
			// Only an exact -1 counts as unset.
			if (value == -1.0)
			{
				return true;
			}
			return false;
		}
	}

	/// <summary>Represents a length in points.</summary>
	public sealed class PrintLength
	{
		/// <summary>
		/// Stored in points with the same 2.835 points per millimetre factor as the other length
		/// types, so values convert between them without loss of meaning.
		/// </summary>
		internal float points;

		public PrintLength()
		{
		}

		/// <summary>Creates from millimeters.</summary>
		public static PrintLength FromMillimeters(float millimeters)
		{
			PrintLength length = new PrintLength();
			length.SetMillimeters(millimeters);
			return length;
		}

		/// <summary>Creates from inches.</summary>
		public static PrintLength FromInches(float inches)
		{
			PrintLength length = new PrintLength();
			length.SetInches(inches);
			return length;
		}

		/// <summary>Creates from points.</summary>
		public static PrintLength FromPoints(float value)
		{
			return new PrintLength
			{
				points = value
			};
		}

		/// <summary>Sum of two distances.</summary>
		public static PrintLength operator +(PrintLength left, PrintLength right)
		{
			// The sum is a new object; both operands are unchanged.
			return new PrintLength
			{
				points = left.points + right.points
			};
		}

		/// <summary>Sets a size in points.</summary>
		public void SetPoints(float value)
		{
			points = value;
		}

		/// <summary>Gets a size in points.</summary>
		public float GetPoints()
		{
			return points;
		}

		/// <summary>Sets a size in millimeters.</summary>
		public void SetMillimeters(float millimeters)
		{
			points = millimeters * 2.835f;
		}

		/// <summary>Gets a size in millimeters.</summary>
		public float GetMillimeters()
		{
			return points / 2.835f;
		}

		/// <summary>Sets a size in inches.</summary>
		public void SetInches(float inches)
		{
			points = inches * 2.835f * 25.4f;
		}

		/// <summary>Gets a size in inches.</summary>
		public float GetInches()
		{
			return points / 2.835f / 25.4f;
		}
	}

	/// <summary>Represents a page orientation: portrait or landscape.</summary>
	public sealed class PageOrientation
	{
		/// <summary>
		/// Takes 1 for portrait, -1 for landscape and 0 when no orientation is chosen.
		/// </summary>
		internal int value;

		/// <summary>Construction.</summary>
		public PageOrientation()
		{
			value = 0;
		}

		/// <summary>Sets a portrait orientation.</summary>
		public void SetPositive()
		{
			value = 1;
		}

		/// <summary>Sets a landscape orientation.</summary>
		public void SetNegative()
		{
			value = -1;
		}

		public void SetNeutral()
		{
			value = 0;
		}
	}

	/// <summary> Represents a size of the page: width and height.</summary>
	public sealed class PaperSize
	{
		/// <summary>
		/// Width and height are in points; -1 on both means custom, so the page size is left
		/// unchanged.
		/// </summary>
		internal float width;

		internal float height;

		private readonly float pointsPerMillimeter;

		private readonly float millimetersPerInch;

		public PaperSize()
		{
			pointsPerMillimeter = 2.835f;
			millimetersPerInch = 25.4f;
			SetCustom();
		}

		/// <summary>Sets a page width in millimeters.</summary>
		public void SetWidthMillimeters(float millimeters)
		{
			width = millimeters * pointsPerMillimeter;
		}

		/// <summary>Sets a page width in inches.</summary>
		public void SetWidthInches(float inches)
		{
			width = inches * pointsPerMillimeter * millimetersPerInch;
		}

		/// <summary>Sets a page height in millimeters.</summary>
		public void SetHeightMillimeters(float millimeters)
		{
			height = millimeters * pointsPerMillimeter;
		}

		/// <summary>Sets page height in inches.</summary>
		public void SetHeightInches(float inches)
		{
			height = inches * pointsPerMillimeter * millimetersPerInch;
		}

		/// <summary>The user sets width and height: no changes.</summary>
		public void SetCustom()
		{
			width = -1f;
			height = -1f;
		}

		/// <summary>ISO 216 A3</summary>
		public void SetA3()
		{
			width = 297f * pointsPerMillimeter;
			height = 420f * pointsPerMillimeter;
		}

		/// <summary>ISO 216 A4</summary>
		public void SetA4()
		{
			width = 210f * pointsPerMillimeter;
			height = 297f * pointsPerMillimeter;
		}

		/// <summary>ISO 216 A5</summary>
		public void SetA5()
		{
			width = 148f * pointsPerMillimeter;
			height = 210f * pointsPerMillimeter;
		}

		/// <summary>ISO 216 A6</summary>
		public void SetA6()
		{
			width = 105f * pointsPerMillimeter;
			height = 148f * pointsPerMillimeter;
		}

		/// <summary>B5 size, 182 x 257 mm.</summary>
		public void SetB5()
		{
			width = 182f * pointsPerMillimeter;
			height = 257f * pointsPerMillimeter;
		}

		/// <summary>B4 size, 250 x 353 mm.</summary>
		public void SetB4()
		{
			width = 250f * pointsPerMillimeter;
			height = 353f * pointsPerMillimeter;
		}

		/// <summary>B6 size, 128 x 182 mm.</summary>
		public void SetB6()
		{
			width = 128f * pointsPerMillimeter;
			height = 182f * pointsPerMillimeter;
		}

		/// <summary>Folio size, 210 x 330 mm.</summary>
		public void SetFolio()
		{
			width = 210f * pointsPerMillimeter;
			height = 330f * pointsPerMillimeter;
		}

		/// <summary>ANSI A Letter size</summary>
		public void SetLetter()
		{
			// Letter is 8.5 by 11 inches, about 612 by 792 points with this factor.
			width = 8.5f * pointsPerMillimeter * millimetersPerInch;
			height = 11f * pointsPerMillimeter * millimetersPerInch;
		}

		/// <summary>Legal size.</summary>
		public void SetLegal()
		{
			width = 8.5f * pointsPerMillimeter * millimetersPerInch;
			height = 14f * pointsPerMillimeter * millimetersPerInch;
		}

		/// <summary>Half-Letter size</summary>
		public void SetHalfLetter()
		{
			width = 5.5f * pointsPerMillimeter * millimetersPerInch;
			height = 8.5f * pointsPerMillimeter * millimetersPerInch;
		}

		/// <summary>Executive size</summary>
		public void SetExecutive()
		{
			width = 7.25f * pointsPerMillimeter * millimetersPerInch;
			height = 10.5f * pointsPerMillimeter * millimetersPerInch;
		}

		/// <summary>Foolscap (folio) size, 8.5 x 13 inches.</summary>
		public void SetLetterFolio()
		{
			width = 8.5f * pointsPerMillimeter * millimetersPerInch;
			height = 13f * pointsPerMillimeter * millimetersPerInch;
		}
	}
}
