/// <summary>
/// Keeps drawing settings (fill, line, transparency, arrows and shadow) together with a FormatNode2
/// that is created with this object. The constructor creates the node, hands it the color and then
/// sets every setting to a fixed default. Clone builds a fresh instance and then fills it from the
/// source. The node can be replaced through the explicit NodeContext.qkFgZ member.
/// </summary>
internal sealed class DrawingOptions : NodeContext
{
	private FormatNode2 formatNode;

	private TextAlignment2 fillMode;

	private VerticalAlignment lineStyle;

	private FontFormat lineWidthKind;

	private double transparency;

	private TextEffect fillColor;

	private LineFormat startArrow;

	private LineFormat endArrow;

	private TextEffect shadowColor;

	private LineFormat shadowSize;

	private LineFormat shadowOffset;

	internal DrawingOptions(ArgbColor color)
	{
		// The node is created before any other step, so GetOptionsState is already non-null when
		// the color is passed to its Z method.
		formatNode = new FormatNode2(this);
		GetOptionsState().Z(color);
		SetFillMode((TextAlignment2)0);
		SetLineStyle((VerticalAlignment)0);
		SetLineWidthKind((FontFormat)1);
		// Transparency starts at 0.5, and the arrows, shadow size and shadow offset all start at
		// value 1.
		SetTransparency(0.5);
		SetFillColor((TextEffect)0);
		SetStartArrow((LineFormat)1);
		SetEndArrow((LineFormat)1);
		SetShadowColor((TextEffect)0);
		SetShadowSize((LineFormat)1);
		SetShadowOffset((LineFormat)1);
	}

	internal DrawingOptions()
		: this(ArgbColor.bwd)
	{
	}

	public FormatNode2 GetOptionsState()
	{
		return formatNode;
	}

	void NodeContext.qkFgZ(FormatNode2 value)
	{
		formatNode = value;
	}

	public TextAlignment2 GetFillMode()
	{
		return fillMode;
	}

	public void SetFillMode(TextAlignment2 value)
	{
		fillMode = value;
	}

	public VerticalAlignment GetLineStyle()
	{
		return lineStyle;
	}

	public void SetLineStyle(VerticalAlignment value)
	{
		lineStyle = value;
	}

	public FontFormat GetLineWidthKind()
	{
		return lineWidthKind;
	}

	public void SetLineWidthKind(FontFormat value)
	{
		lineWidthKind = value;
	}

	public double GetTransparency()
	{
		return transparency;
	}

	public void SetTransparency(double value)
	{
		transparency = value;
	}

	public TextEffect GetFillColor()
	{
		return fillColor;
	}

	public void SetFillColor(TextEffect value)
	{
		fillColor = value;
	}

	public LineFormat GetStartArrow()
	{
		return startArrow;
	}

	public void SetStartArrow(LineFormat value)
	{
		startArrow = value;
	}

	public LineFormat GetEndArrow()
	{
		return endArrow;
	}

	public void SetEndArrow(LineFormat value)
	{
		endArrow = value;
	}

	public TextEffect GetShadowColor()
	{
		return shadowColor;
	}

	public void SetShadowColor(TextEffect value)
	{
		shadowColor = value;
	}

	public LineFormat GetShadowSize()
	{
		return shadowSize;
	}

	public void SetShadowSize(LineFormat value)
	{
		shadowSize = value;
	}

	public LineFormat GetShadowOffset()
	{
		return shadowOffset;
	}

	public void SetShadowOffset(LineFormat value)
	{
		shadowOffset = value;
	}

	internal DrawingOptions Clone()
	{
		DrawingOptions clone = new DrawingOptions();
		// The clone's constructor first makes a node from ArgbColor.bwd. That node is then
		// replaced with what mkFgZ returns for the source node when given the clone, so the
		// default-color node is not kept.
		clone.formatNode = GetOptionsState().mkFgZ(clone);
		clone.SetFillMode(GetFillMode());
		clone.SetLineStyle(GetLineStyle());
		clone.SetLineWidthKind(GetLineWidthKind());
		clone.SetTransparency(GetTransparency());
		clone.SetFillColor(GetFillColor());
		clone.SetStartArrow(GetStartArrow());
		clone.SetEndArrow(GetEndArrow());
		clone.SetShadowColor(GetShadowColor());
		clone.SetShadowSize(GetShadowSize());
		clone.SetShadowOffset(GetShadowOffset());
		return clone;
	}
}
