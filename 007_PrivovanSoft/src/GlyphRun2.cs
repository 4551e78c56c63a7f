/*
 * Pairs a style with a rectangle and derives a location text. A target from GetColor, or else from
 * the first ActionDictionary element, is resolved, and its node's width and height are joined with
 * two embedded strings. Without a target, the first NameValue text or else the first ContentItem2
 * text is returned.
 */
using System.Linq;
class GlyphRun2
{
	private readonly ColorStyle2 style;
	private readonly Rectangle bounds;
	public GlyphRun2(ColorStyle2 style, Rectangle bounds)
	{
		this.style = style;
		this.bounds = bounds;
	}

	public Rectangle GetSource()
	{
		return this.bounds;
	}

	public bool HasLocation()
	{
		return style.GetColor() != null || style.Elements().OfType<ActionDictionary>().Any<ActionDictionary>();
	}

	public string DescribeLocation()
	{
		ActionTarget target = style.GetColor();

		if (target == null)
		{
			ActionDictionary action = style.Elements().OfType<ActionDictionary>().FirstOrDefault<ActionDictionary>();
			if (action != null)
			{
				target = action.GetTarget();
			}
		}
		if (target != null)
		{
			RotatedElement page = target.ResolveValue();
			LazyNode node = page == null ? null : ((ClonableNode)ElementExtensions2.AsYhElement(page)).GetEmpty();
			// Null when the target resolves to nothing or yields no node; this path does not fall
			// back to the name or content text.
			if (node == null)
			{
				return null;
			}
			Size2 size = node.Info();
			return EmbeddedStrings.GetString(-1351780789) + size.GetWidth() + EmbeddedStrings.GetString(-1352135955) + size.GetHeight();
		}
		else
		{
			NameValue name = style.Elements().OfType<NameValue>().FirstOrDefault<NameValue>();
			if (name != null)
			{
				return name.GetText();
			}
			ContentItem2 item = style.Elements().OfType<ContentItem2>().FirstOrDefault<ContentItem2>();
			if (item != null)
			{
				return item.GetText();
			}
		}
		return null;
	}
}
