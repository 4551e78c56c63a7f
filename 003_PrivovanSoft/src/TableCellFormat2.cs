/*
 * Holds layout and formatting values tied to a text buffer: optional content, paddings, alignment,
 * shading, merge and wrap flags, sizes, margins, background, a layout point and spacing. Most
 * members are plain get/set pairs; the derived answers come from the content object or from the
 * buffer's characters. The constructor sets three paddings to 1.0 and clears the flags, and Clone
 * builds a detached copy with no content and a fresh empty buffer.
 */
using System;
using System.Linq;

internal sealed class TableCellFormat2 : Element2
{
	/// <summary>
	/// A shared separator array handed to the empty buffer that each clone creates.
	/// </summary>
	private static readonly char[] spaceSeparator = new char[1] { ' ' };

	/// <summary>
	/// The field is readonly, so the buffer is fixed at construction and GetParent always returns
	/// it.
	/// </summary>
	private readonly TextBuffer textBuffer;

	private YO content;

	private EmbeddedFont border;

	private double leftPadding;

	private double topPadding;

	private CellAlignment shading;

	private double rightPadding;

	private Alignment alignment;

	private bool isMerged;

	private bool isVerticallyMerged;

	private bool isWrapped;

	private double width;

	private double height;

	private double marginBottom;

	private double marginRight;

	private ca background;

	private Point2D layout;

	private double spacing;

	public TextBuffer GetParent()
	{
		return textBuffer;
	}

	public YO GetContent()
	{
		return content;
	}

	public void SetContent(YO value)
	{
		content = value;
	}

	public EmbeddedFont GetBorder()
	{
		return border;
	}

	public void SetBorder(EmbeddedFont value)
	{
		border = value;
	}

	public double GetLeftPadding()
	{
		return leftPadding;
	}

	public void SetLeftPadding(double value)
	{
		leftPadding = value;
	}

	public double GetTopPadding()
	{
		return topPadding;
	}

	public void SetTopPadding(double value)
	{
		topPadding = value;
	}

	/// <summary>
	/// Returns zero without content; otherwise returns the magnitude of the nested value, so -12.5
	/// gives 12.5.
	/// </summary>
	public double GetAbsoluteWidth()
	{
		if (GetContent() == null)
		{
			return 0.0;
		}
		return System.Math.Abs(GetContent().jwl().idc().lfj());
	}

	public CellAlignment GetShading()
	{
		return shading;
	}

	public void SetShading(CellAlignment value)
	{
		shading = value;
	}

	public double GetRightPadding()
	{
		return rightPadding;
	}

	public void SetRightPadding(double value)
	{
		rightPadding = value;
	}

	public Alignment GetAlignment()
	{
		return alignment;
	}

	public void SetAlignment(Alignment value)
	{
		alignment = value;
	}

	public bool GetIsMerged()
	{
		return isMerged;
	}

	public void SetIsMerged(bool value)
	{
		isMerged = value;
	}

	public bool GetIsVerticallyMerged()
	{
		return isVerticallyMerged;
	}

	public void SetIsVerticallyMerged(bool value)
	{
		isVerticallyMerged = value;
	}

	public bool GetIsWrapped()
	{
		return isWrapped;
	}

	public void SetIsWrapped(bool value)
	{
		isWrapped = value;
	}

	/// <summary>
	/// True only when content exists, the nested idc() object's u() returns true, and its lff()
	/// returns false.
	/// </summary>
	public bool HasVisibleBorder()
	{
		if (GetContent() != null && GetContent().jwl().idc().u())
		{
			return !GetContent().jwl().idc().lff();
		}
		return false;
	}

	public double GetWidth()
	{
		return width;
	}

	public void SetWidth(double value)
	{
		width = value;
	}

	public double GetHeight()
	{
		return height;
	}

	public void SetHeight(double value)
	{
		height = value;
	}

	public double GetMarginBottom()
	{
		return marginBottom;
	}

	public void SetMarginBottom(double value)
	{
		marginBottom = value;
	}

	public double GetMarginRight()
	{
		return marginRight;
	}

	public void SetMarginRight(double value)
	{
		marginRight = value;
	}

	public ca GetBackground()
	{
		return background;
	}

	public void SetBackground(ca value)
	{
		background = value;
	}

	public Point2D GetLayout()
	{
		return layout;
	}

	public void SetLayout(Point2D value)
	{
		layout = value;
	}

	public double GetSpacing()
	{
		return spacing;
	}

	public void SetSpacing(double value)
	{
		spacing = value;
	}

	public override double Width
	{
		get
		{
			return GetWidth();
		}
	}

	public override double Height
	{
		get
		{
			return GetMarginBottom();
		}
	}

	public bool IsContentEmpty()
	{
		return GetContent() == null;
	}

	/// <summary>
	/// True as soon as any buffer character satisfies CharClass.D, so an empty buffer gives false.
	/// </summary>
	public bool HasOnlySpaces()
	{
		return GetParent().krc().Any((char c) => CharClass.D(c));
	}

	/// <summary>
	/// Builds a new string from the buffer's character array on each call.
	/// </summary>
	public override string ToString()
	{
		return new string(GetParent().krc());
	}

	public static TableCellFormat2 Clone(TableCellFormat2 source)
	{
		// The clone gets null content and a new empty buffer, so IsContentEmpty is true,
		// GetAbsoluteWidth is 0 and HasVisibleBorder is false. isWrapped, layout and spacing keep
		// their constructor or field defaults.
		TableCellFormat2 clone = new TableCellFormat2(null, new TextBuffer(0, 0, 0, null, spaceSeparator, 0.0, 1.0));
		clone.SetBorder(source.GetBorder());
		clone.SetLeftPadding(source.GetLeftPadding());
		clone.SetTopPadding(source.GetTopPadding());
		clone.SetAlignment(source.GetAlignment());
		clone.SetShading(source.GetShading());
		clone.SetRightPadding(source.GetRightPadding());
		clone.SetIsVerticallyMerged(source.GetIsVerticallyMerged());
		clone.SetIsMerged(source.GetIsMerged());
		clone.SetHeight(source.GetHeight());
		clone.SetWidth(source.GetWidth());
		clone.SetMarginBottom(source.GetMarginBottom());
		clone.SetMarginRight(source.GetMarginRight());
		clone.u(source.u());
		clone.y(source.y());
		clone.SetBackground(source.GetBackground());
		return clone;
	}

	public TableCellFormat2(YO content, TextBuffer buffer)
	{
		SetContent(content);
		textBuffer = buffer;
		SetLeftPadding(1.0);
		SetTopPadding(1.0);
		SetAlignment(default(Alignment));
		SetRightPadding(1.0);
		SetIsMerged(false);
		SetIsVerticallyMerged(false);
		SetIsWrapped(false);
	}
}
